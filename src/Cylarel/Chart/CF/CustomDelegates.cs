/*
 * Declares the drill-down callback signature, which receives the chart, a category and a series.
 */
namespace Cylarel.Chart.CF
{
	public delegate void DrillDownDelegate(ChartControl chart, Layout.Category aoCategory, Layout.Series aoSeries);
}
