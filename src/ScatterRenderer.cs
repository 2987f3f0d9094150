using Cylarel.Chart.CF.Layout;
using System.Drawing;

/// <summary>
/// The scatter renderer.
/// </summary>
class ScatterRenderer : CategoryRenderer
{
	/// <summary>
	/// All drawing comes from CategoryRenderer.
	/// </summary>
	public ScatterRenderer(ChartSettings oChart, Size NewSize, ChartDataModel CategoryAxis, ChartLayoutContext ValueAxis)
		: base(oChart, NewSize, CategoryAxis, ValueAxis)
	{
	}
}
