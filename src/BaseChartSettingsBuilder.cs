using System;
using System.Drawing;
using System.Drawing.Imaging;

using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Regions;

/// <summary>
/// Category label area that carries an inner radius, which stays 0 unless it is set.
/// </summary>
internal class DoughnutLayout : CategoryLabelArea
{
	private double innerRadius = 0.0;
	
	public DoughnutLayout ( ChartSettings aoChartSettings , Size aoSize , ChartDataModel aoFigure , Category aoCategory ) : base(aoChartSettings, aoSize, aoFigure, aoCategory)
	{
	}

	internal double InnerRadius
	{
		get { return innerRadius; }
		set { innerRadius = value; }
	}
	
	private static Comparison<FunnelSlice> valueComparison = new Comparison<FunnelSlice>(CompareByValue);
	
	/// <summary>
	/// Orders slices by ascending Value. Equal values return 0, so their relative order is left to
	/// the sort.
	/// </summary>
	private static int CompareByValue ( FunnelSlice aoDataPoint , FunnelSlice aoDataPoint2 )
	{
		if (aoDataPoint.Value < aoDataPoint2.Value)
			return -1;
		else if (aoDataPoint.Value == aoDataPoint2.Value)
			return 0;
		else
			return 1;
	}
}


internal class SortedSeriesLayout : CategoryLabelArea
{
	private static Comparison<FunnelSlice> valueComparison = new Comparison<FunnelSlice>(CompareByValue);
	
	public SortedSeriesLayout ( ChartSettings aoChartSettings , Size aoSize , ChartDataModel aoFigure , Category aoCategory ) : base(aoChartSettings, aoSize, aoFigure, aoCategory)
	{
	}

	/// <summary>
	/// Same ascending-by-Value comparison as in DoughnutLayout.
	/// </summary>
	private static int CompareByValue ( FunnelSlice aoDataPoint , FunnelSlice aoDataPoint2 )
	{
		if (aoDataPoint.Value < aoDataPoint2.Value)
			return -1;
		else if (aoDataPoint.Value == aoDataPoint2.Value)
			return 0;
		else
			return 1;
	}
}
