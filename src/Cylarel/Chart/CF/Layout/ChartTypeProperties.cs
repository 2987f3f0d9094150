namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Gives properties of the specified chart type.
	/// </summary>
	public class ChartTypeProperties
	{
		private ChartType m_eChartType = ChartType.Column;


		/// <summary>
		/// Initializes a new instance of this class with the specified parameters.
		/// </summary>
		/// <param name="chartType"></param>
		public ChartTypeProperties( ChartType chartType )
		{
			m_eChartType = chartType;
		}


		/// <summary>
		/// Gets the number of values that form a single series item.
		/// </summary>
		/// <remarks>
		/// <para>This value is equal 2 for charts with areas between two values;</para>
		/// <para>it is equal 4 for charts with 4 values for every series item (such as financial charts);</para>
		/// <para>it is equal 1 for all other charts.</para>
		/// </remarks>
		public int SeriesPerElement
		{
			// Callers can use this to group raw values into items; a count of 4 means every item
			// spans four consecutive values.
			get
			{
				switch( m_eChartType )
				{
					case ChartType.FinancialBar:
					case ChartType.JapaneseCandlestick:
						return 4;
					case ChartType.RangeArea:
					case ChartType.RangeColumn:
					// ScatterXY is counted as a pair of values per item, even though it has no
					// range between them.
					case ChartType.ScatterXY:
						return 2;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// Gets the indicator of charts with vertical values.
		/// </summary>
		public bool IsVerticalValue
		{
			get
			{
				// Bar-type charts are left out on purpose, so their values run horizontally;
				// ZeroAxisColumn counts as vertical.
				if( m_eChartType == ChartType.Area
					|| m_eChartType == ChartType.Area100
					|| m_eChartType == ChartType.AreaStacked
					|| m_eChartType == ChartType.Bubble
					|| m_eChartType == ChartType.Column
					|| m_eChartType == ChartType.Column100
					|| m_eChartType == ChartType.ColumnStacked
					|| m_eChartType == ChartType.FinancialBar
					|| m_eChartType == ChartType.JapaneseCandlestick
					|| m_eChartType == ChartType.Kagi
					|| m_eChartType == ChartType.Line
					|| m_eChartType == ChartType.ScatterXY
					|| m_eChartType == ChartType.RangeArea
					|| m_eChartType == ChartType.RangeColumn
					|| m_eChartType == ChartType.Renko
					|| m_eChartType == ChartType.StepLine
					|| m_eChartType == ChartType.ZeroAxisColumn 
					)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets the indicator of stacked charts.
		/// </summary>
		public bool IsStackedChart
		{
			get
			{
				// Every 100-percent chart is also counted as stacked, so anything that applies to
				// stacked charts applies to IsChart100 charts too.
				if( m_eChartType == ChartType.Area100
					|| m_eChartType == ChartType.AreaStacked 
					|| m_eChartType == ChartType.Bar100
					|| m_eChartType == ChartType.BarStacked
					|| m_eChartType == ChartType.Column100
					|| m_eChartType == ChartType.ColumnStacked
					)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets the indicator of Area100, Bar100, and Column100 charts.
		/// </summary>
		public bool IsChart100
		{
			get
			{
				if( m_eChartType == ChartType.Area100
					|| m_eChartType == ChartType.Bar100
					|| m_eChartType == ChartType.Column100
					)
					return true;
				return false;
			}
		}
	}
}
