/*
 * Turns a chart's series into plot regions and their data layers. GetGraphRegions groups series by
 * the layout subclass their chart type maps to, creating each subclass once, so there is one
 * region per kind that has series. Prepare then splits a region's series into ChartDataModel
 * layers by chart type and value axis, and orders and loads them. It writes computed limits back
 * onto axes whose min or max is not fixed. Initiate must run before Prepare, since the layer work
 * reads the chart it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

class PlotAreaLayout : SizedArea
{
    protected ChartSettings m_oChart;
    protected ChartDataModel m_oDefaultLayer;

    /// <summary>
    /// Filled by GetGraphRegions with this region's series.
    /// </summary>
    protected SeriesList m_oSeriesList = new SeriesList(null);
    /// <summary>
    /// Cleared and rebuilt on each PrepareLayerList call.
    /// </summary>
    protected List<ChartDataModel> m_oLayerList = new List<ChartDataModel>();

    protected PlotAreaLayout()
        : base(null, new Size(0,0))
    {
    }

    /// <summary>
    /// The parameterless constructor leaves fill, size and chart unset, so this is what makes a
    /// region usable.
    /// </summary>
    public void Initiate(ChartSettings chart, Size size)
    {
        m_oFill = chart.PlotArea;
        SetSize(size);
        m_oChart = chart;
    }

    public static List<PlotAreaLayout> GetGraphRegions(ChartSettings aoChart, Size aoSize)
    {
        Dictionary<Type, PlotAreaLayout> layoutsByType = new Dictionary<Type, PlotAreaLayout>();

        Type layoutType = null;
        PlotAreaLayout layout = null;
        foreach (Series series in aoChart.SeriesList)
        {
            // Series whose type maps to no layout end up in no region.
            layoutType = GetLayoutType(aoChart, series.ChartType);

            if (layoutType != null)
            {
                layout = null;

                if (!layoutsByType.ContainsKey(layoutType))
                {
                    // Activator.CreateInstance(Type) needs a public parameterless constructor on
                    // each subclass; the region is initiated before it is cached.
                    layout = (PlotAreaLayout)Activator.CreateInstance(layoutType);

                    layout.Initiate(aoChart, aoSize);

                    layoutsByType[layoutType] = layout;
                }
                else
                {
                    layout = layoutsByType[layoutType];
                }

                if (layout != null)
                    layout.m_oSeriesList.Add(series);
            }
        }

        return new List<PlotAreaLayout>(layoutsByType.Values);
    }


    private static Type GetLayoutType(ChartSettings aoChart, ChartType aeType)
    {
        // A series with type Default takes the chart's own type.
        aeType = aeType == ChartType.Default ? aoChart.ChartType : aeType;
        Type layoutType = null;

        // A type listed in neither group, including a chart type of Default, yields null.
        switch (aeType)
        {
            case ChartType.Area:
            case ChartType.Area100:
            case ChartType.AreaStacked:
            case ChartType.Bar:
            case ChartType.Bar100:
            case ChartType.BarStacked:
            case ChartType.Bubble:
            case ChartType.Column:
            case ChartType.Column100:
            case ChartType.ColumnStacked:
            case ChartType.FinancialBar:
            case ChartType.JapaneseCandlestick:
            case ChartType.Kagi:
            case ChartType.Line:
            case ChartType.RangeArea:
            case ChartType.RangeColumn:
            case ChartType.Renko:
            case ChartType.ScatterXY:
            case ChartType.StepLine:
            case ChartType.ZeroAxisBar:
            case ChartType.ZeroAxisColumn:
                layoutType = typeof(ValueChartLayout);
                break;

            case ChartType.Doughnut:
            case ChartType.Funnel:
            case ChartType.Pie:
            case ChartType.PieStacked:
            case ChartType.Pyramid:
                layoutType = typeof(CategoryChartLayout);
                break;
        }

        return layoutType;
    }

    /// <summary>
    /// Set by ChartArea before drawing; while null, PrepareLayerList does nothing.
    /// </summary>
    internal LicenseEnforcer Decorator { get; set; }

    #region Overrides

    public override void Prepare()
    {
        base.Prepare();

        PrepareLayerList();
    }

    protected void PrepareLayerList()
    {
        if (Decorator != null)
        {
            Dictionary<string, ChartDataModel> layersByKey = new Dictionary<string, ChartDataModel>();

            // Takes the axis under ResourceStrings.hb, else the first axis; with no axes, no
            // layers are built.
            ValueAxis defaultAxis = m_oChart.ValueAxisList[ResourceStrings.hb];
            if (defaultAxis == null && m_oChart.ValueAxisList.Count > 0)
                defaultAxis = m_oChart.ValueAxisList[0];

            m_oLayerList.Clear();

            if (defaultAxis != null)
            {
                foreach (Series series in m_oSeriesList)
                {
                    // An unnamed series, or one naming an unknown axis, falls back to the default
                    // axis.
                    ValueAxis valueAxis = series.AxisName == null ? defaultAxis : m_oChart.ValueAxisList[series.AxisName];

                    if (valueAxis == null)
                        valueAxis = defaultAxis;

                    // Series with the same ChartType and the same axis hash code share one layer.
                    // The key uses the series' own ChartType, so Default stays separate from the
                    // chart's type here.
                    string key = series.ChartType.ToString() + ResourceStrings.hc + valueAxis.GetHashCode().ToString();

                    if (!layersByKey.ContainsKey(key))
                        layersByKey[key] = new ChartDataModel(m_oChart, series.ChartType, valueAxis);

                    ChartDataModel layer = layersByKey[key];

                    layer.AddSeries(series);
                }

                m_oLayerList.AddRange(layersByKey.Values);

                // List.Sort is not stable, so layers of equal rank may come out in any order.
                m_oLayerList.Sort(delegate(ChartDataModel layer1, ChartDataModel layer2)
                    {
                        // Default-axis layers of the chart's type first, then other default-axis
                        // layers, then the rest; layers of the same rank compare equal.
                        if ((layer1.ValueAxis.Name == ResourceStrings.hd) == (layer2.ValueAxis.Name == ResourceStrings.he)
                            && (layer1.ValueAxis.Name != ResourceStrings.hd
                            || (layer1.ChartType == m_oChart.ChartType) == (layer2.ChartType == m_oChart.ChartType)))
                            return 0;
                        else if ((layer1.ValueAxis.Name == ResourceStrings.hf && layer2.ValueAxis.Name != ResourceStrings.hg) ||
                            (layer1.ValueAxis.Name == ResourceStrings.hh && layer2.ValueAxis.Name == ResourceStrings.hi
                            && layer1.ChartType == m_oChart.ChartType))
                            return -1;
                        else
                            return 1;
                    });

                // For each axis, holds the lowest LowScale and the highest HighScale over all its
                // layers. The values start at plus and minus infinity so the first layer sets
                // both.
                Dictionary<ValueAxis, double[]> axisBounds = new Dictionary<ValueAxis, double[]>();

                foreach (ChartDataModel layer in m_oLayerList)
                {
                    Decorator.Preprocess(layer);

                    layer.ApplyDataSource(m_oChart.Data);

                    // Two layers on one axis with scales 0..50 and -10..30 give CalcMin -10 and
                    // CalcMax 50.
                    if (!layer.ValueAxis.IsMinSet || !layer.ValueAxis.IsMaxSet)
                    {
                        if (!axisBounds.ContainsKey(layer.ValueAxis))
                            axisBounds[layer.ValueAxis] = new double[] { double.PositiveInfinity, double.NegativeInfinity };

                        double[] bounds = axisBounds[layer.ValueAxis];
                        bounds[0] = Math.Min(bounds[0], layer.LowScale);
                        bounds[1] = Math.Max(bounds[1], layer.HighScale);
                    }

                    if (layer.ChartType == ChartType.ScatterXY)
                    {
                        // Each scatter layer overwrites the chart-wide X range, so the last one
                        // processed wins. XScale is the span, e.g. 2..12 gives 10.
                        if (!m_oChart.ChartSpecific.ScatterXY.IsMaxSet)
                            m_oChart.ChartSpecific.ScatterXY.CalcMax = layer.HighXScale;
                        if (!m_oChart.ChartSpecific.ScatterXY.IsMinSet)
                            m_oChart.ChartSpecific.ScatterXY.CalcMin = layer.LowXScale;
                        m_oChart.ChartSpecific.ScatterXY.XScale = m_oChart.ChartSpecific.ScatterXY.CalcMax - m_oChart.ChartSpecific.ScatterXY.CalcMin;
                    }
                }

                foreach (ValueAxis valueAxis in axisBounds.Keys)
                {
                    double[] bounds = axisBounds[valueAxis];

                    // A fixed limit is never overwritten, even when only the other one was
                    // computed.
                    if (!valueAxis.IsMinSet) valueAxis.CalcMin = bounds[0];
                    if (!valueAxis.IsMaxSet) valueAxis.CalcMax = bounds[1];
                }
            }
        }
    }
    #endregion
}
