using Cylarel.Chart.CF.Layout;
using System.Drawing;

/// <summary>
/// The column renderer.
/// </summary>
class ColumnRenderer : CategoryRenderer
{
	/// <summary>
	/// All drawing comes from CategoryRenderer.
	/// </summary>
	public ColumnRenderer(ChartSettings oChart, Size NewSize, ChartDataModel CategoryAxis, ChartLayoutContext ValueAxis)
		: base(oChart, NewSize, CategoryAxis, ValueAxis)
	{
	}
}
