using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Draws Column, Column100 and ColumnStacked charts.
/// </summary>
class ColumnChartBuilder : CategoryRenderer
{
	/// <summary>
	/// Adds no drawing of its own; everything comes from the base renderer.
	/// </summary>
	public ColumnChartBuilder( ChartSettings chart, Size size, ChartDataModel layer, ChartLayoutContext axis )
		: base( chart, size, layer, axis )
	{
	}
}
