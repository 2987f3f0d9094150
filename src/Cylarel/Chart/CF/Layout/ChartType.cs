/*
 * Lists the chart kinds. Default is fixed at 0, and each later member takes the next number in
 * order.
 */
using System.Drawing;

using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Layout
{
	public enum ChartType
	{
		Default = 0,
		Area,
		Area100,
		AreaStacked,
		Bar,
		Bar100,
		BarStacked,
		Bubble,
		Column,
		Column100,
		ColumnStacked,
		Doughnut,
		FinancialBar,
		Funnel,
		JapaneseCandlestick,
		Kagi,
		Line,
		Pie,
		PieStacked,
		Pyramid,
		RangeArea,
		RangeColumn,
		Renko,
		ScatterXY,
		StepLine,
		ZeroAxisBar,
		ZeroAxisColumn
	}
}
