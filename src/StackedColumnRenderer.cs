using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// The stacked column renderer.
/// </summary>
class StackedColumnRenderer : CategoryRenderer
{
	/// <summary>
	/// All drawing comes from CategoryRenderer.
	/// </summary>
	public StackedColumnRenderer(ChartSettings oChart, Size NewSize, ChartDataModel CategoryAxis, ChartLayoutContext ValueAxis)
		: base(oChart, NewSize, CategoryAxis, ValueAxis)
	{
	}
}
