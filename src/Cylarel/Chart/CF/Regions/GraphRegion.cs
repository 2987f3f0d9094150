/*
 * Groups a chart's series into graph regions and, inside a region, into layers that share a chart
 * type and a value axis. GetGraphRegions maps each series' chart type, falling back to the
 * chart-wide type, to a region class. It creates one instance per class and adds the series to
 * that instance. Prepare then builds and sorts the layer list. It lets the decorator preprocess
 * each layer, prepares the layer's data, and fills in the automatic minimum and maximum of each
 * value axis and of the ScatterXY X scale. Initiate must run before Prepare, because
 * PrepareLayerList reads m_oChart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Regions
{
    /// <summary>
    /// Base class for different types of graphic area layout.
    /// </summary>
    internal class GraphRegion : RectangularRegion
    {
        #region Instance fields and properties
        /// <summary>
        /// Set by Initiate; PrepareLayerList reads the value axes, data and chart-specific settings
        /// from it.
        /// </summary>
        protected ChartSettings m_oChart;
        /// <summary>
        /// Filled by GetGraphRegions with the series mapped to this region; PrepareLayerList splits
        /// them into layers.
        /// </summary>
        protected Cylarel.Chart.CF.Layout.SeriesList m_oSeriesList = new SeriesList(null);
        /// <summary>
        /// Cleared and rebuilt in sorted order by each PrepareLayerList call that finds a
        /// decorator.
        /// </summary>
        protected List<Layer> m_oLayerList = new List<Layer>();
        protected Layer m_oDefaultLayer;
        /// <summary>
        /// While this stays null, PrepareLayerList does nothing and the layer list keeps whatever
        /// it already held.
        /// </summary>
        private DecoratorRegion m_oDecorator = null;
        #endregion

        #region Constructor
        /// <summary>
        /// A region starts with no fill and a zero size until Initiate supplies them.
        /// </summary>
        protected GraphRegion() : base(null, new Size(0, 0)) { }
        #endregion

        #region Instance methods

        /// <summary>
        /// Setup the graph regions
        /// </summary>
        /// <param name="aoChart">Chart definition</param>
        /// <param name="aoSize">Size of the graph area</param>
        public void Initiate(ChartSettings aoChart, Size aoSize)
        {
            // The chart's plot-area settings become this region's fill.
            m_oFill = aoChart.PlotArea;
            this.SetSize(aoSize);
            m_oChart = aoChart;
        }


        /// <summary>
        /// Gather all graph regions
        /// </summary>
        /// <param name="aoChart">Chart definition</param>
        /// <param name="aoSize">Size of the graph area</param>
        /// <returns>A list of graph regions; one for each chart type</returns>
        public static List<GraphRegion> GetGraphRegions(ChartSettings aoChart, Size aoSize)
        {
            // Keyed by region class, so all series whose types map to the same class share one
            // region instance.
            Dictionary<Type, GraphRegion> oGraphRegions = new Dictionary<Type, GraphRegion>();
            
            foreach (Series oSeries in aoChart.SeriesList)
            {
                // Chart types that GetLayoutType does not list return null, and those series are
                // placed in no region.
                Type oType = GetLayoutType(aoChart, oSeries.ChartType);

                if (oType != null)
                {
                    GraphRegion oGraphRegion = null;
                    if (!oGraphRegions.ContainsKey(oType))
                    {
                        // Created by reflection, so each region class needs a public parameterless
                        // constructor.
                        oGraphRegion = (GraphRegion)Activator.CreateInstance(oType);
                        oGraphRegion.Initiate(aoChart, aoSize);
                        oGraphRegions[oType] = oGraphRegion;
                    }
                    else
                    {
                        oGraphRegion = oGraphRegions[oType];
                    }
                    if (oGraphRegion != null)
                    {
                        oGraphRegion.m_oSeriesList.Add(oSeries);
                    }
                }
            }
            List<GraphRegion> loGraphRegions = new List<GraphRegion>();
            foreach (GraphRegion loGraph in oGraphRegions.Values)
            {
                loGraphRegions.Add(loGraph);
            }
            return loGraphRegions;
        }

        /// <summary>
        /// Return the most appropriate graph region based on the chart type.
        /// </summary>
        /// <param name="aoChart">Chart definition</param>
        /// <param name="aeChartType">Chart type</param>
        /// <returns></returns>
        private static Type GetLayoutType(ChartSettings aoChart, ChartType aeChartType)
        {
            //Use chart's default chart type if chart element doesn't specify a chart type
            aeChartType = aeChartType == ChartType.Default ? aoChart.ChartType : aeChartType;

            // Stays null for any chart type not listed below.
            Type oType = null;
            switch (aeChartType)
            {
                // All of these axis-based types fall through to AxisGraphRegion.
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
                    oType = typeof(AxisGraphRegion);
                    break;
                
                // Pie, doughnut, funnel and pyramid types map to MultiCategoryGraphRegion.
                case ChartType.Doughnut:
                case ChartType.Funnel:
                case ChartType.Pie:
                case ChartType.PieStacked:
                case ChartType.Pyramid:
                    oType = typeof(MultiCategoryGraphRegion);
                    break;
            }
            return oType;
        }

        /// <summary>
        /// Get the plot-area decorator
        /// </summary>
        internal DecoratorRegion Decorator
        {
            get { return m_oDecorator; }
            // A decorator must be assigned before Prepare for any layers to be built.
            set { m_oDecorator = value; }
        }

        /// <summary>
        /// Prepare all regions that need to be drawn
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            // Layers are built only after the base region preparation has run.
            PrepareLayerList();
        }

        /// <summary>
        /// Prepare the list of layers in the graph area for later processing
        /// </summary>
        protected void PrepareLayerList()
        {
            if (Decorator != null)
            {
                Dictionary<string, Layer> oLayers = new Dictionary<string, Layer>();
                // The default axis is the one named DEFAULT, or the first axis when that lookup
                // gives null; with no axes at all, no layers are built.
                ValueAxis oDefaultAxis = m_oChart.ValueAxisList["DEFAULT"];
                if(oDefaultAxis == null && m_oChart.ValueAxisList.Count > 0)
                {
                    oDefaultAxis = m_oChart.ValueAxisList[0];
                }
                // The list is cleared before rebuilding, so repeated Prepare calls replace the
                // layers rather than add to them.
                m_oLayerList.Clear();
                if (oDefaultAxis != null)
                {
                    foreach (Series oSeries in m_oSeriesList)
                    {
                        // A series with no axis name, or with a name the lookup does not resolve,
                        // falls back to the default axis.
                        ValueAxis oAxis = oSeries.AxisName == null ? oDefaultAxis : m_oChart.ValueAxisList[oSeries.AxisName];
                        if (oAxis == null)
                        {
                            oAxis = oDefaultAxis;
                        }
                        // Series share a layer when their own chart type and their axis's hash
                        // code both match. For example, two Line series on one axis join a single
                        // layer, while a Column series on that axis gets another.
                        string sLayerKey = "" + oSeries.ChartType.ToString() + "," + oAxis.GetHashCode().ToString();
                        if (!oLayers.ContainsKey(sLayerKey))
                        {
                            oLayers[sLayerKey] = new Layer(m_oChart, oSeries.ChartType, oAxis);
                        }
                        Layer oLayer = oLayers[sLayerKey];
                        oLayer.AddSeries(oSeries);
                    }

                    List<Layer> oList = new List<Layer>();
                    foreach (Layer oLayer in oLayers.Values)
                    {
                        oList.Add(oLayer);
                    }

                    m_oLayerList.AddRange(oList);
                    // Orders DEFAULT-axis layers of the chart's main type first, then other
                    // DEFAULT-axis layers, then layers on any other axis. Layers within each group
                    // compare equal, and List.Sort is not stable, so their relative order is not
                    // kept.
                    m_oLayerList.Sort(delegate(Layer aLayer, Layer bLayer)
                    {
                        if ((aLayer.ValueAxis.Name == "DEFAULT") == (bLayer.ValueAxis.Name == "DEFAULT") && (aLayer.ValueAxis.Name != "DEFAULT" || (aLayer.ChartType == m_oChart.ChartType) == (bLayer.ChartType == m_oChart.ChartType)))
                        {
                            return 0;
                        }
                        else if (aLayer.ValueAxis.Name == "DEFAULT" && bLayer.ValueAxis.Name != "DEFAULT" || aLayer.ValueAxis.Name == "DEFAULT" && bLayer.ValueAxis.Name == "DEFAULT" && aLayer.ChartType == m_oChart.ChartType)
                        {
                            return -1;
                        }
                        return 1;
                    });

                    // For each axis, holds the lowest LowScale and highest HighScale among its
                    // layers, starting at positive and negative infinity so the first layer sets
                    // both.
                    Dictionary<ValueAxis, double[]> oRanges = new Dictionary<ValueAxis, double[]>();
                    foreach (Layer oLayer in m_oLayerList)
                    {
                        // Each layer is preprocessed, then has its data prepared, and only then
                        // are its scales read.
                        Decorator.Preprocess(oLayer);
                        oLayer.PrepareData(m_oChart.Data);
                        // Only axes missing a fixed minimum or maximum collect a range; for
                        // example, layers spanning 0 to 50 and -10 to 30 on one axis give -10 and
                        // 50.
                        if (!oLayer.ValueAxis.IsMinSet || !oLayer.ValueAxis.IsMaxSet)
                        {
                            if (!oRanges.ContainsKey(oLayer.ValueAxis))
                            {
                                oRanges[oLayer.ValueAxis] = new double[2] { Double.PositiveInfinity, Double.NegativeInfinity };
                            }
                            double[] oRange = oRanges[oLayer.ValueAxis];
                            oRange[0] = Math.Min(oRange[0], oLayer.LowScale);
                            oRange[1] = Math.Max(oRange[1], oLayer.HighScale);
                        }
                        // Each ScatterXY layer overwrites the unset X limits, so the last one in
                        // sorted order wins. XScale is then recomputed as the span; for example,
                        // CalcMin 2 and CalcMax 12 give 10.
                        if (oLayer.ChartType == ChartType.ScatterXY)
                        {
                            if (!m_oChart.ChartSpecific.ScatterXY.IsMaxSet)
                            {
                                m_oChart.ChartSpecific.ScatterXY.CalcMax = oLayer.HighXScale;
                            }
                            if (!m_oChart.ChartSpecific.ScatterXY.IsMinSet)
                            {
                                m_oChart.ChartSpecific.ScatterXY.CalcMin =  oLayer.LowXScale;
                            }
                            m_oChart.ChartSpecific.ScatterXY.XScale = m_oChart.ChartSpecific.ScatterXY.CalcMax - m_oChart.ChartSpecific.ScatterXY.CalcMin;
                        }
                    }
                    // Only the unset end of each axis is replaced, so a fixed maximum with an
                    // automatic minimum keeps its fixed maximum.
                    foreach (ValueAxis oAxis in oRanges.Keys)
                    {
                        double[] oRange = oRanges[oAxis];
                        if (!oAxis.IsMinSet)
                        {
                            oAxis.CalcMin = oRange[0];
                        }
                        if (!oAxis.IsMaxSet)
                        {
                            oAxis.CalcMax = oRange[1];
                        }
                    }
                }
            }
        }
        #endregion

    }
}
