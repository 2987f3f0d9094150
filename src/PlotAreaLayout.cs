using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// One plot area per graph kind; it collects its series, groups them into layers and derives the
/// axis scales.
/// </summary>
class PlotAreaLayout : SizedArea
{
    protected ChartSettings m_oChart;
    protected ChartDataModel m_oDefaultLayer;

    protected SeriesList m_oSeriesList = new SeriesList(null);
    protected List<ChartDataModel> m_oLayerList = new List<ChartDataModel>();

    /// <summary>
    /// Instances come from Activator.CreateInstance, which needs this parameterless constructor;
    /// Initiate then supplies the chart and size.
    /// </summary>
    protected PlotAreaLayout()
        : base(null, new Size(0,0))
    {
    }

    public void Initiate(ChartSettings chart, Size size)
    {
        m_oFill = chart.PlotArea;
        SetSize(size);
        m_oChart = chart;
    }

    /// <summary>
    /// Groups series by decorator type, one region per type; a series whose type maps to no
    /// decorator is dropped.
    /// </summary>
    public static List<PlotAreaLayout> GetGraphRegions(ChartSettings aoChart, Size m_Size)
    {
        Dictionary<Type, PlotAreaLayout> dstable = new Dictionary<Type, PlotAreaLayout>();

        Type dsType = null;
        PlotAreaLayout ds = null;
        foreach (Series serie in aoChart.SeriesList)
        {
            dsType = GetGraphDecoratorType(aoChart, serie.ChartType);

            if (dsType != null)
            {
                ds = null;

                if (!dstable.ContainsKey(dsType))
                {
                    ds = (PlotAreaLayout)Activator.CreateInstance(dsType);

                    ds.Initiate(aoChart, m_Size);

                    dstable[dsType] = ds;
                }
                else
                {
                    ds = dstable[dsType];
                }

                if (ds != null)
                    ds.m_oSeriesList.Add(serie);
            }
        }

        return new List<PlotAreaLayout>(dstable.Values);
    }


    private static Type GetGraphDecoratorType(ChartSettings aoChart, ChartType aeType)
    {
        // A series with type Default takes the chart's own type.
        aeType = aeType == ChartType.Default ? aoChart.ChartType : aeType;
        Type dsType = null;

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
                dsType = typeof(ValueChartLayout);
                break;

            case ChartType.Doughnut:
            case ChartType.Funnel:
            case ChartType.Pie:
            case ChartType.PieStacked:
            case ChartType.Pyramid:
                dsType = typeof(CategoryChartLayout);
                break;
        }

        return dsType;
    }

    internal LicenseEnforcer Decorator { get; set; }

    #region Overrides

    public override void Prepare()
    {
        base.Prepare();

        PrepareLayerList();
    }

    /// <summary>
    /// Layers are built only once a Decorator is set; without one the list is left untouched.
    /// </summary>
    protected void PrepareLayerList()
    {
        if (Decorator != null)
        {
            Dictionary<string, ChartDataModel> laList = new Dictionary<string, ChartDataModel>();

            // The default axis is looked up by name, falling back to the first axis; with no axes
            // no layers are built.
            ValueAxis defaultAxis = m_oChart.ValueAxisList[ResourceStrings.hb];
            if (defaultAxis == null && m_oChart.ValueAxisList.Count > 0)
                defaultAxis = m_oChart.ValueAxisList[0];

            m_oLayerList.Clear();

            if (defaultAxis != null)
            {
                foreach (Series serie in m_oSeriesList)
                {
                    // A series whose axis name is not found falls back to the default axis.
                    ValueAxis va = serie.AxisName == null ? defaultAxis : m_oChart.ValueAxisList[serie.AxisName];

                    if (va == null)
                        va = defaultAxis;

                    // Series that share a chart type and an axis share one layer.
                    string key = serie.ChartType.ToString() + ResourceStrings.hc + va.GetHashCode().ToString();

                    if (!laList.ContainsKey(key))
                        laList[key] = new ChartDataModel(m_oChart, serie.ChartType, va);

                    ChartDataModel la = laList[key];

                    la.AddSeries(serie);
                }

                m_oLayerList.AddRange(new List<ChartDataModel>(laList.Values));

                m_oLayerList.Sort(delegate(ChartDataModel l1, ChartDataModel l2)
                    {
                        // Default-axis layers of the chart's type first, then other default-axis
                        // layers, then the rest; layers of the same rank compare equal.
                        if ((l1.ValueAxis.Name == ResourceStrings.hd) == (l2.ValueAxis.Name == ResourceStrings.he)
                            && (l1.ValueAxis.Name != ResourceStrings.hd
                            || (l1.ChartType == m_oChart.ChartType) == (l2.ChartType == m_oChart.ChartType)))
                            return 0;
                        else if ((l1.ValueAxis.Name == ResourceStrings.hf && l2.ValueAxis.Name != ResourceStrings.hg) ||
                            (l1.ValueAxis.Name == ResourceStrings.hh && l2.ValueAxis.Name == ResourceStrings.hi
                            && l1.ChartType == m_oChart.ChartType))
                            return -1;
                        else
                            return 1;
                    });

                Dictionary<ValueAxis, double[]> axisCalc = new Dictionary<ValueAxis, double[]>();

                foreach (ChartDataModel layer in m_oLayerList)
                {
                    // Preprocess runs on each layer before its data is applied.
                    Decorator.Preprocess(layer);

                    layer.ApplyDataSource(m_oChart.Data);

                    // Bounds are gathered only for axes missing a min or max, pooled over every
                    // layer on that axis; the infinite start values let the first layer set both.
                    if (!layer.ValueAxis.IsMinSet || !layer.ValueAxis.IsMaxSet)
                    {
                        if (!axisCalc.ContainsKey(layer.ValueAxis))
                            axisCalc[layer.ValueAxis] = new double[] { double.PositiveInfinity, double.NegativeInfinity };

                        double[] calc = axisCalc[layer.ValueAxis];
                        calc[0] = Math.Min(calc[0], layer.LowScale);
                        calc[1] = Math.Max(calc[1], layer.HighScale);
                    }

                    // For ScatterXY the X range comes from the layer; each scatter layer
                    // overwrites the previous values. CalcMax 10 and CalcMin 2 give XScale 8.
                    if (layer.ChartType == ChartType.ScatterXY)
                    {
                        if (!m_oChart.ChartSpecific.ScatterXY.IsMaxSet)
                            m_oChart.ChartSpecific.ScatterXY.CalcMax = layer.HighXScale;
                        if (!m_oChart.ChartSpecific.ScatterXY.IsMinSet)
                            m_oChart.ChartSpecific.ScatterXY.CalcMin = layer.LowXScale;
                        m_oChart.ChartSpecific.ScatterXY.XScale = m_oChart.ChartSpecific.ScatterXY.CalcMax - m_oChart.ChartSpecific.ScatterXY.CalcMin;
                    }
                }

                // Only the unset side of each axis is filled in; an explicit bound is kept.
                foreach (ValueAxis va in axisCalc.Keys)
                {
                    double[] calc = axisCalc[va];

                    if (!va.IsMinSet) va.CalcMin = calc[0];
                    if (!va.IsMaxSet) va.CalcMax = calc[1];
                }
            }
        }
    }
    #endregion
}
