/*
 * Lays out an axis-based graph: one axis region per value axis, a category axis, a reference grid
 * and one chart-type region per layer. Prepare clears and refills four side lists (left, right,
 * top, bottom) and shrinks the plot rectangle by every axis's size. It then draws the axes stacked
 * around the plot, and finally the grid and each layer inside that rectangle. The chart type
 * decides whether values run vertically, and that choice decides which side carries the category
 * axis. Every region is appended as a child before it is drawn, and layers find their value-axis
 * region through a map built in the first pass.
 */
using System;

using System.Collections.Generic;


using System.Drawing;

using Cylarel.Chart.CF.Data;

using Cylarel.Chart.CF.Layout;

using Cylarel.Chart.CF.ChartTypes;


namespace Cylarel.Chart.CF.Regions
{
    /// <summary>
    /// Represents the graph region that has an axis.
    /// </summary>
    /// <remarks>
    /// This class represents line, area, bar and column charts etc.
    /// Generally, this region is the container for categories and series.
    /// </remarks>
    internal class AxisGraphRegion : GraphRegion
    {
        /// <summary>
        /// These lists hold axis regions by side, in drawing order. Left and right hold vertical
        /// axes, top and bottom hold horizontal ones, and all four are refilled on each Prepare.
        /// </summary>
        private System.Collections.Generic.List<VerticalAxisRegion> m_lstLeftAxis = new System.Collections.Generic.List<VerticalAxisRegion>();
        private System.Collections.Generic.List<VerticalAxisRegion> m_lstRightAxis = new System.Collections.Generic.List<VerticalAxisRegion>();
        private System.Collections.Generic.List<HorizontalAxisRegion> m_lstTopAxis = new System.Collections.Generic.List<HorizontalAxisRegion>(); 
        private System.Collections.Generic.List<HorizontalAxisRegion> m_lstBottomAxis = new System.Collections.Generic.List<HorizontalAxisRegion>();

        #region ' Constructors '

        /// <summary>
        /// Prepares a new instance of <see cref="AxisGraphRegion"/>.
        /// </summary>
        public AxisGraphRegion()
        {

        }
        #endregion

        #region ' Public Methods '
        public override void Prepare()
        {
            
            base.Prepare();
            // A second Prepare (after a resize) builds the axes again, so the old ones go first.
            m_lstLeftAxis.Clear();
            m_lstRightAxis.Clear();
            m_lstTopAxis.Clear();
            m_lstBottomAxis.Clear();

            // These properties are derived from the chart's overall type. IsVerticalValue is read
            // three times below, and all three reads must agree.
            Cylarel.Chart.CF.Layout.ChartTypeProperties oChartTypeProperties = new Cylarel.Chart.CF.Layout.ChartTypeProperties(m_oChart.ChartType);

            VerticalAxisRegion oVerticalAxis = null;

            HorizontalAxisRegion oHorizontalAxis = null;

            Dictionary<ValueAxis, IAxisRegion> dctAxes = new Dictionary<ValueAxis,IAxisRegion>();
            
            // We need to create all value axes defined in the chart because 
            // different layers might use different value axes.
            foreach (ValueAxis oValueAxis in m_oChart.ValueAxisList)
            {
                // Only the axis named DEFAULT has its orientation forced to match the chart type;
                // every other axis keeps the orientation it was given.
                if (oValueAxis.Name == "DEFAULT") // actually almost all charts use this only one axis
                {
                    if (oChartTypeProperties.IsVerticalValue)
                    {
                        oValueAxis.SetValue("Orientation", Orientation.Vertical, false);
                    }
                    else
                    {
                        oValueAxis.SetValue("Orientation", Orientation.Horizontal, false);
                    }

                }
                // An orientation other than these two leaves the axis without a region and out of
                // dctAxes.
                switch (oValueAxis.Orientation)
                {
                    case Orientation.Horizontal:
                        HorizontalAxisRegion oHorizontalAxisRegion = new HorizontalAxisRegion(oValueAxis, oValueAxis.MajorTicks, oValueAxis.MinorTicks, oValueAxis.LabelList, null);
                        // An Alignment other than Left or Right leaves the axis out of every side
                        // list, so it takes no space and is not drawn, though layers can still
                        // look it up in dctAxes.
                        switch (oValueAxis.Alignment)
                        {
                            // For a horizontal axis, Left alignment places it above the plot and
                            // Right places it below.
                            case AxisAlignment.Left:
                                m_lstTopAxis.Add(oHorizontalAxisRegion);
                                break;
                            case AxisAlignment.Right:
                                m_lstBottomAxis.Add(oHorizontalAxisRegion);
                                break;
                        }

                        // The first DEFAULT horizontal axis is kept for the grid and for trimming
                        // the plot width. The category axis may replace it later.
                        if (oHorizontalAxis == null && oValueAxis.Name == "DEFAULT")
                        {
                            oHorizontalAxis = oHorizontalAxisRegion;
                        }
                        // The map is keyed by the axis object, so layers that share an axis share
                        // one region. A repeated key overwrites the earlier entry.
                        dctAxes[oValueAxis] = oHorizontalAxisRegion;
                        break;
                    case Orientation.Vertical:
                        VerticalAxisRegion oVerticalAxisRegion = new VerticalAxisRegion(oValueAxis, oValueAxis.MajorTicks, oValueAxis.MinorTicks, oValueAxis.LabelList);
                        switch (oValueAxis.Alignment)
                        {
                            case AxisAlignment.Left:
                                m_lstLeftAxis.Add(oVerticalAxisRegion);
                                break;
                            case AxisAlignment.Right:
                                m_lstRightAxis.Add(oVerticalAxisRegion);
                                break;
                        }
                        // The first DEFAULT vertical axis is kept the same way, for the grid.
                        if (oVerticalAxis == null && oValueAxis.Name == "DEFAULT")
                        {
                            oVerticalAxis = oVerticalAxisRegion;
                        }
                        dctAxes[oValueAxis] = oVerticalAxisRegion;
                        break;
                }
            }


            IAxisRegion oCategoryAxis;
            {
                // Vertical values put the categories on a horizontal axis at the bottom; otherwise
                // they go on a vertical axis at the left. Both branches read the first layer's
                // categories, so at least one layer must exist.
                if (oChartTypeProperties.IsVerticalValue)
                {
                    HorizontalAxisRegion oHorizontalCategoryAxis = new HorizontalAxisRegion(m_oChart.CategoryList, m_oLayerList[0].CategoryList.Count, 0, m_oLayerList[0].CategoryList.LabelList, m_oChart);
                    // The category axis replaces the kept axis of its own orientation. The grid
                    // therefore gets the category axis on one side and the DEFAULT value axis on
                    // the other.
                    oCategoryAxis = oHorizontalAxis = oHorizontalCategoryAxis;
                    // Because it is added last, it is drawn below any bottom value axes, furthest
                    // from the plot.
                    m_lstBottomAxis.Add(oHorizontalCategoryAxis);
                }
                else
                {
                    VerticalAxisRegion oVerticalCategoryAxis = new VerticalAxisRegion(m_oChart.CategoryList, m_oLayerList[0].CategoryList.Count, 0, m_oLayerList[0].CategoryList.LabelList);
                    oCategoryAxis = oVerticalAxis = oVerticalCategoryAxis;
                    // Because it is added last, it sits to the right of any left value axes, next
                    // to the plot.
                    m_lstLeftAxis.Add(oVerticalCategoryAxis);
                }

                // The rectangle starts inside the plot-area border. A 400x300 area with border 2
                // gives (2, 2, 396, 296).
                Rectangle oPlotRect = new Rectangle(m_oChart.PlotArea.BorderWidth, m_oChart.PlotArea.BorderWidth, m_Size.Width - 2 * m_oChart.PlotArea.BorderWidth, m_Size.Height - 2 * m_oChart.PlotArea.BorderWidth);

                // Every axis width or height is subtracted before anything is drawn, so each axis
                // size must already be known from its constructor. A left axis 40 wide turns the
                // example into (42, 2, 356, 296).
                foreach (VerticalAxisRegion oAxisRegion in m_lstLeftAxis)
                {
                    oPlotRect.X += oAxisRegion.Size.Width;
                    oPlotRect.Width -= oAxisRegion.Size.Width;
                }
                foreach (VerticalAxisRegion oAxisRegion in m_lstRightAxis)
                {
                    oPlotRect.Width -= oAxisRegion.Size.Width;
                }
                foreach (HorizontalAxisRegion oAxisRegion in m_lstTopAxis)
                {
                    oPlotRect.Y += oAxisRegion.Size.Height;
                    oPlotRect.Height -= oAxisRegion.Size.Height;
                }
                foreach (HorizontalAxisRegion oAxisRegion in m_lstBottomAxis)
                {
                    oPlotRect.Height -= oAxisRegion.Size.Height;
                }

                {
                    // Left axes start at the border and move right, so the first axis in the list
                    // is outermost.
                    int iYAxesOffset = this.m_oChart.PlotArea.BorderWidth;
                    {
                        int iTop = oPlotRect.Y;
                        foreach (VerticalAxisRegion oAxisRegion in m_lstLeftAxis)
                        {
                            // Value axes get half a label of extra height, which reaches below the
                            // plot's bottom edge; category axes get none. A plot height of 256 and
                            // a label height of 14 give 263.
                            int iHalfLabelHeight = oAxisRegion.Axis is ValueAxis ? oAxisRegion.MaxLabelSize.Height / 2 : 0;
                            oAxisRegion.Size = new Size(oAxisRegion.Size.Width, oPlotRect.Height + iHalfLabelHeight);
                            AppendChild(oAxisRegion);
                            oAxisRegion.Draw(new Point(iYAxesOffset, iTop));
                            iYAxesOffset += oAxisRegion.Size.Width;
                        }
                    }
                    {
                        int iTop = oPlotRect.Y;
                        // Right axes start at the inner right border and step left before drawing,
                        // so the first axis is outermost.
                        iYAxesOffset = m_Size.Width - m_oChart.PlotArea.BorderWidth;
                        foreach (VerticalAxisRegion oAxisRegion in m_lstRightAxis)
                        {
                            int iHalfLabelHeight = oAxisRegion.Axis is ValueAxis ? oAxisRegion.MaxLabelSize.Height / 2 : 0;
                            oAxisRegion.Size = new Size(oAxisRegion.Size.Width, oPlotRect.Height + iHalfLabelHeight);
                            AppendChild(oAxisRegion);
                            iYAxesOffset -= oAxisRegion.Size.Width;
                            oAxisRegion.Draw(new Point(iYAxesOffset, iTop));
                        }
                    }

                    {
                        int iXAxesOffset = oPlotRect.X;
                        // Top axes stack downward from the border.
                        int iTop = m_oChart.PlotArea.BorderWidth;
                        foreach (HorizontalAxisRegion oAxisRegion in m_lstTopAxis)
                        {
                            // Horizontal value axes are shortened by half their widest label. A
                            // width of 356 with labels 30 wide gives 341.
                            int iHalfLabelWidth = oAxisRegion.Axis is ValueAxis ? oAxisRegion.MaxLabelSize.Width / 2 : 0;
                            oAxisRegion.Size = new Size(oPlotRect.Width - iHalfLabelWidth, oAxisRegion.Size.Height);
                            AppendChild(oAxisRegion);
                            oAxisRegion.Draw(new Point(iXAxesOffset, iTop));
                            iTop += oAxisRegion.Size.Height;
                        }
                    }
                    {
                        int iXAxesOffset = oPlotRect.X;
                        // Bottom axes start at the plot's bottom edge and stack downward, with the
                        // first axis nearest the plot.
                        int iTop = oPlotRect.Y + oPlotRect.Height;
                        foreach (HorizontalAxisRegion oAxisRegion in m_lstBottomAxis)
                        {
                            int iHalfLabelWidth = oAxisRegion.Axis is ValueAxis ? oAxisRegion.MaxLabelSize.Width / 2 : 0;
                            oAxisRegion.Size = new Size(oPlotRect.Width - iHalfLabelWidth, oAxisRegion.Size.Height);
                            AppendChild(oAxisRegion);
                            oAxisRegion.Draw(new Point(iXAxesOffset, iTop));
                            iTop += oAxisRegion.Size.Height;
                        }
                    }
                    {
                        // For horizontal values, the plot itself loses half the widest label of
                        // the kept DEFAULT value axis, after the axes were sized. This relies on a
                        // DEFAULT value axis having been set as horizontal above.
                        if (!oChartTypeProperties.IsVerticalValue)
                        {
                            oPlotRect.Width -= oHorizontalAxis.MaxLabelSize.Width / 2;
                        }

                        // The grid is drawn before the layers, so the layers paint over it.
                        ReferenceGridRegion oReferenceGrid = new ReferenceGridRegion(m_oChart, oPlotRect.Size, oVerticalAxis, oHorizontalAxis);
                        AppendChild(oReferenceGrid);
                        oReferenceGrid.Draw(oPlotRect.Location);

                        foreach (Layer oLayer in m_oLayerList)
                        {
                            // Every layer's value axis must be a chart value axis that received a
                            // region; otherwise the dictionary lookup throws KeyNotFoundException.
                            IAxisRegion oValueAxisRegion = dctAxes[oLayer.ValueAxis];
                            
                            Rectangle oLayerBorderRect;
                            // The layer rectangle drops the axis's tick shift: from the top for a
                            // vertical axis, or from the right for a horizontal one. A shift of 5
                            // on (42, 2, 356, 256) gives (42, 7, 356, 251).
                            if (oValueAxisRegion is VerticalAxisRegion)
                            {
                                oLayerBorderRect = new Rectangle(oPlotRect.X, oPlotRect.Y + oValueAxisRegion.TickShift, oPlotRect.Width, oPlotRect.Height - oValueAxisRegion.TickShift);
                            }
                            else
                            {
                                oLayerBorderRect = new Rectangle(oPlotRect.X, oPlotRect.Y, oPlotRect.Width - oValueAxisRegion.TickShift, oPlotRect.Height);
                            }

                            // Chart types not listed below leave this null. Such a layer gets no
                            // region, though Postprocess still runs.
                            ChartBase oRegion = null;
                               
                            switch (oLayer.ChartType)
                            {
                                case Cylarel.Chart.CF.Layout.ChartType.Area:                                    
                                case Cylarel.Chart.CF.Layout.ChartType.AreaStacked:
                                case Cylarel.Chart.CF.Layout.ChartType.Area100:
                                    // The area, line, range area, scatter and step line regions
                                    // also receive their chart-specific settings object.
                                    oRegion = new AreaChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis, m_oChart.ChartSpecific.Area);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.Bar:                                    
                                case Cylarel.Chart.CF.Layout.ChartType.BarStacked:
                                case Cylarel.Chart.CF.Layout.ChartType.Bar100:                                    
                                    oRegion = new BarChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.Bubble:
                                    oRegion = new BubbleChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;                                
                                case Cylarel.Chart.CF.Layout.ChartType.Column:                                                                                
                                case Cylarel.Chart.CF.Layout.ChartType.ColumnStacked:
                                case Cylarel.Chart.CF.Layout.ChartType.Column100:
                                    oRegion = new ColumnChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.FinancialBar:
                                    oRegion = new FinancialBarChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.JapaneseCandlestick:
                                    oRegion = new JapaneseCandlestickChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.Kagi:
                                    oRegion = new KagiChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;                                
                                case Cylarel.Chart.CF.Layout.ChartType.Line:
                                    oRegion = new LineChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis, m_oChart.ChartSpecific.Line);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.RangeArea:
                                    oRegion = new RangeAreaChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis, m_oChart.ChartSpecific.Area);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.RangeColumn:
                                    oRegion = new RangeColumnChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.Renko:
                                    oRegion = new RenkoChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.ScatterXY:
                                    oRegion = new ScatterXYChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis, m_oChart.ChartSpecific.ScatterXY);
                                    break;                                
                                case Cylarel.Chart.CF.Layout.ChartType.StepLine:
                                    oRegion = new StepLineChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis, m_oChart.ChartSpecific.StepLine);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.ZeroAxisBar:
                                    oRegion = new ZeroAxisBarChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                                case Cylarel.Chart.CF.Layout.ChartType.ZeroAxisColumn:
                                    oRegion = new ZeroAxisColumnChart(m_oChart, oLayerBorderRect.Size, oLayer, oCategoryAxis);
                                    break;
                            }
                            // This runs for every layer before its region is drawn, whether or not
                            // a region was made.
                            Decorator.Postprocess(oLayer); // Calculate drill down links, mouse-over etc.

                            if (oRegion != null)
                            {
                                AppendChild(oRegion);
                                // The region is drawn at the layer rectangle's location, which
                                // already includes any tick shift.
                                oRegion.Draw(oLayerBorderRect.Location);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
