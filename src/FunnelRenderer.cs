using System.Drawing;
using System.Xml.XPath;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

internal class FunnelRenderer : CategoryLabelArea
{
    public FunnelRenderer(ChartSettings oChart, Size oSizeOfLayer, ChartDataModel oDataSource, Category oAxisCrossesCategory) : base(oChart, oSizeOfLayer, oDataSource, oAxisCrossesCategory)
    {
    }

    /// <summary>
    /// Orders slices by ascending value.
    /// </summary>
    private static int SliceComparison(FunnelSlice p1, FunnelSlice p2)
    {
		// Any comparison with NaN falls through to 1.
		return (p1.Value < p2.Value) ? -1 : ((p1.Value == p2.Value) ? 0 : 1);
	}
}
