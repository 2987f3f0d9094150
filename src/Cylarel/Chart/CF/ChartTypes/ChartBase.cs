/*
 * Turns a layer's data into drawn chart shapes on the inherited Graphics surface, with one class
 * per chart type. ChartBase holds the chart settings, pixel size, layer and category axis that
 * every type reads, and offers a zero line, a choice of shape parameters, and a grid of points per
 * category and series. ZeroAxisBarChart draws horizontal bars that grow from the zero position,
 * taking series in pairs. BaseLineChart builds, in its constructor, dictionaries of X segments for
 * each series, keyed by rounded pixel X, plus a zero-baseline row. RangeAreaChart and LineChart
 * then walk those segments in X order in Prepare, split them into runs at breaks, draw the lines
 * or filled bands, and finally draw markers and labels.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

namespace Cylarel.Chart.CF.ChartTypes
{
    /// <summary>
    /// Base of the chart types: the derived classes draw in Prepare and read the fields below,
    /// which the constructor sets once and which nothing in these classes reassigns.
    /// </summary>
    internal abstract class ChartBase : Regions.BaseChartRegion
    {
        protected Layout.ChartSettings m_oChart;
        /// <summary>
        /// Pixel size of the plot. The value-to-pixel mappings in the derived classes scale by its
        /// Width or Height.
        /// </summary>
        protected Size m_Size;

        protected Regions.Layer m_oLayer;
        /// <summary>
        /// Its TickLength is the pixel width of one category slot.
        /// </summary>
        protected Regions.IAxisRegion m_oCategoryAxis;

        public ChartBase(Layout.ChartSettings aoChart, Size aoSize, Regions.Layer aoLayer, Regions.IAxisRegion aoCategoryAxis)
        {
            m_oChart = aoChart;
            m_Size = aoSize;
            m_oLayer = aoLayer;
            m_oCategoryAxis = aoCategoryAxis;
        }

        /// <summary>
        /// Draws the zero line only when zero lies strictly inside the computed axis range and the
        /// line can be seen (its color is not transparent and its thickness is positive); otherwise
        /// it does nothing.
        /// </summary>
        protected void DrawZeroLine()
        {
            if (m_oLayer.ValueAxis.CalcMin < 0 && m_oLayer.ValueAxis.CalcMax > 0
                && m_oLayer.ValueAxis.ZeroLine.Color != Color.Transparent && m_oLayer.ValueAxis.ZeroLine.Thickness > 0)
            {
                // A new Pen is built on each call from the zero line's color, thickness and dash
                // style, and it is disposed once the line is drawn.
                Pen loPen = new Pen(m_oLayer.ValueAxis.ZeroLine.Color, m_oLayer.ValueAxis.ZeroLine.Thickness);
                loPen.DashStyle = m_oLayer.ValueAxis.ZeroLine.DashStyle;
                if (m_oLayer.ChartTypeProperties.IsVerticalValue)
                {
                    // For a vertical value axis, zero is |CalcMin| units above the bottom edge.
                    // For example, Height 200, CalcMin -50 and Scale 200 give 200 + (-50*200/200)
                    // = 150.
                    int liPos = Convert.ToInt32(m_Size.Height + m_oLayer.ValueAxis.CalcMin * m_Size.Height / m_oLayer.Scale);
                    Point loPoint = ShiftPoint(new Point(0, liPos));
                    Point loPointTo = ShiftPoint(new Point(m_Size.Width - 1, liPos));
                    Graphics.DrawLine(loPen, loPoint.X, loPoint.Y, loPointTo.X, loPointTo.Y);
                }
                else
                {
                    // For a horizontal value axis, zero is |LowScale| units in from the left edge.
                    // For example, LowScale -25, Width 400 and Scale 100 give 100. DrawColumn uses
                    // -LowScale for its bar origin, which is the same value whenever LowScale is
                    // not positive.
                    int liPos = Convert.ToInt32(Math.Abs(m_oLayer.LowScale) * m_Size.Width / m_oLayer.Scale);
                    Point loPoint = ShiftPoint(new Point(liPos, 0));
                    Point loPointTo = ShiftPoint(new Point(liPos, m_Size.Height - 1));
                    Graphics.DrawLine(loPen, loPoint.X, loPoint.Y, loPointTo.X, loPointTo.Y);
                }
                loPen.Dispose();
            }
        }

        /// <summary>
        /// Maps the series shape to a parameter object whose box starts at (0,0) with the given
        /// size; the caller positions it by drawing at a location. A shape that matches no case
        /// yields null.
        /// </summary>
        internal Shapes.ShapeParameters GetShapeParameters(Layout.Series aoSeries, Size aoSize)
        {
            Shapes.ShapeParameters loParam = null;
            switch (aoSeries.Shape)
            {
                case Shapes.ShapeType.Rectangle:
                    loParam = new Shapes.RectangleParameters(
                        new Rectangle(0, 0, aoSize.Width, aoSize.Height),
                        aoSeries.RadiusX, aoSeries.RadiusY);
                    break;
                case Shapes.ShapeType.Triangle:
                    loParam = new Shapes.TriangleParameters(
                        new Rectangle(0, 0, aoSize.Width, aoSize.Height),
                        aoSeries.Orientation);
                    break;
                case Shapes.ShapeType.Rhomb:
                    loParam = new Shapes.RhombParameters(
                        new Rectangle(0, 0, aoSize.Width, aoSize.Height));
                    break;
                case Shapes.ShapeType.Pie:
                    // Pie uses only the height: the centre is (h/2, h/2), the radius is h/2 and
                    // the sweep is a full 360 degrees. So a 40x10 box gives a 10-pixel circle at
                    // its left end.
                    loParam = new Shapes.PieParameters(
                        new Point(aoSize.Height / 2, aoSize.Height / 2), aoSize.Height / 2, 0, 360);
                    break;
            }
            return loParam;
        }

        /// <summary>
        /// Builds a grid indexed [category, column] of pixel points, in which null marks a NaN
        /// value so that callers can leave a gap. The last column holds one baseline point per
        /// category. Plain charts use one column per series; ScatterXY uses one column per pair of
        /// series, where the even series gives X and the odd one gives Y.
        /// </summary>
        protected virtual Point?[,] PrepareLinePoints(Size aoSize)
        {
            Point?[,] laoPointPlacement = null;

            if (m_oLayer.ChartType != Layout.ChartType.ScatterXY)
            {
                // Category n is centred at TickLength*(n+0.5); for example, TickLength 40 gives
                // 20, 60, 100.
                double curXStart = m_oCategoryAxis.TickLength * 0.5;

                //Create an array of points that will be drawn
                laoPointPlacement = new Point?[m_oLayer.CategoryList.Count, m_oLayer.SeriesList.Count + 1];
                // Baseline Y is taken from LowScale and is the same for every category. For
                // example, Height 200, LowScale -20 and Scale 100 give 200 - 40 = 160.
                float lfYPos = (float)(aoSize.Height + m_oLayer.LowScale * aoSize.Height / m_oLayer.Scale);

                //(0,SeriesCount, just for Zero Point) Extra Indicies for Shadow calculation
                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    // The baseline point sits in the extra column at index SeriesCount, one column
                    // past the last series.
                    laoPointPlacement[curCategory, m_oLayer.SeriesList.Count] = new Point((int)curXStart, (int)lfYPos);
                    curXStart += m_oCategoryAxis.TickLength;
                }

                //OK, lets find the point for each line......
                curXStart = (float)(m_oCategoryAxis.TickLength * 0.5);
                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    Layout.Category loCategory = m_oLayer.CategoryList[curCategory];
                    for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++)
                    {
                        Layout.Series loSeries = m_oLayer.SeriesList[curLine];
                        double curValue = m_oLayer[loCategory, loSeries];
                        if (!Double.IsNaN(curValue))
                        {
                            // Y grows downward: Height 200, CalcMin 0, Scale 100 and value 25 give
                            // 200 - 25*200/100 = 150. Values below CalcMin land below the bottom
                            // edge.
                            float lfYPos1 = (float)(aoSize.Height - (curValue - m_oLayer.ValueAxis.CalcMin) * aoSize.Height / m_oLayer.Scale);
                            float lfXPos = (float)curXStart;
                            // The int casts truncate toward zero, so 149.7 becomes 149.
                            laoPointPlacement[curCategory, curLine] = new Point((int)lfXPos, (int)lfYPos1);
                        }
                        else
                        {
                            laoPointPlacement[curCategory, curLine] = null;
                        }
                    }
                    curXStart += m_oCategoryAxis.TickLength;
                }
            }
            else
            {
                double curXStart = m_oCategoryAxis.TickLength * 0.5;

                //Create an array of points that will be drawn
                laoPointPlacement = new Point?[m_oLayer.CategoryList.Count, m_oLayer.SeriesList.Count / 2 + 1];
                float lfYPos = (float)(aoSize.Height + m_oLayer.LowScale * aoSize.Height / m_oLayer.Scale);

                //(0,SeriesCount, just for Zero Point) Extra Indicies for Shadow calculation
                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    laoPointPlacement[curCategory, m_oLayer.SeriesList.Count / 2] = new Point((int)curXStart, (int)lfYPos);
                    curXStart += m_oCategoryAxis.TickLength;
                }

                //OK, lets find the point for each line......
                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    Layout.Category loCategory = m_oLayer.CategoryList[curCategory];
                    for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine += 2)
                    {
                        Layout.Series loSeries = m_oLayer.SeriesList[curLine];
                        // X is read straight from Data by index, while Y goes through the layer
                        // indexer as in the plain branch.
                        double curXValue = m_oLayer.Data[loCategory.Index, loSeries.Index];
                        loSeries = m_oLayer.SeriesList[curLine + 1];
                        double curValue = m_oLayer[loCategory, loSeries];
                        // A point is kept only when both of its coordinates are numbers.
                        if (!Double.IsNaN(curXValue) && !Double.IsNaN(curValue))
                        {
                            // Here Y is measured from LowScale, not from CalcMin as in the plain
                            // branch.
                            float lfYPos1 = (float)(aoSize.Height - (curValue - m_oLayer.LowScale) * aoSize.Height / m_oLayer.Scale);
                            // X maps LowXScale..LowXScale+XScale onto 0..Width; for example,
                            // LowXScale 10, XScale 50, Width 500 and x 35 give 250.
                            float lfXPos = (float)((curXValue - m_oLayer.LowXScale) * aoSize.Width / m_oLayer.XScale);
                            laoPointPlacement[curCategory, curLine / 2] = new Point((int)lfXPos, (int)lfYPos1);
                        }
                        else
                        {
                            laoPointPlacement[curCategory, curLine / 2] = null;
                        }
                    }
                }
            }

            return laoPointPlacement;
        }
    };

    /// <summary>
    /// Horizontal bar chart: values run along the width from the zero position and categories run
    /// down the height. Series are read in pairs, and each pair shares one bar slot per category.
    /// </summary>
    internal class ZeroAxisBarChart : ChartBase
    {
        public ZeroAxisBarChart(Layout.ChartSettings aoChart, Size aoSize, Regions.Layer aoLayer, Regions.IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }

        public override void Prepare()
        {
            // With fewer than two series nothing is drawn, and m_bIsReady stays as it was.
            if (m_oLayer.SeriesList.Count > 1)
            {
                m_bIsReady = true;
                // Bar thickness: the tick length minus the gaps between slots, split over the
                // slots, then scaled by the column MaxWidth factor. The guard keeps liSeries at
                // one or more.
                int liSeries = m_oLayer.SeriesList.Count / 2;
                // For example, TickLength 60, Gap 4, four series (two slots) and MaxWidth 0.8 give
                // ceil(28*0.8) = 23 pixels.
                Size loSize = new Size(0, Convert.ToInt32((Math.Ceiling((m_oCategoryAxis.TickLength - m_oChart.Element.Gap * (liSeries - 1)) / liSeries * m_oChart.ChartSpecific.Column.MaxWidth))));

                DrawZeroLine();

                //Draw Columns!
                Point loBarLocation = new Point(0, 0);
                // This offset centres the slots within the tick; TickLength 60 and MaxWidth 0.8
                // give 60*0.1 = 6 pixels.
                double curXStart = m_oCategoryAxis.TickLength * ((1 - m_oChart.ChartSpecific.Column.MaxWidth) / 2);

                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    // Steps through the series two at a time; the curLine + 1 test skips a
                    // trailing unpaired series. Both series of a pair get the same slot index, so
                    // they share one row.
                    for (int curLine = 0; curLine + 1 < m_oLayer.SeriesList.Count; curLine += 2)
                    {
                        //Bar Color...
                        Layout.Category loCategory = m_oLayer.CategoryList[curCategory];
                        Layout.Series loSeries = m_oLayer.SeriesList[curLine];
                        // Point and Size are structs passed by value, so the width and location
                        // set inside DrawColumn do not carry back to the next call. Only the
                        // height computed above is shared between calls.
                        DrawColumn(loCategory, loSeries, curXStart, curLine / 2, loBarLocation, loSize);
                        loSeries = m_oLayer.SeriesList[curLine + 1];
                        DrawColumn(loCategory, loSeries, curXStart, curLine / 2, loBarLocation, loSize);
                    }
                    curXStart += m_oCategoryAxis.TickLength;
                }
            }
        }

        /// <summary>
        /// Draws one bar and its optional value label for a category and series. afSeriesTop is the
        /// category's vertical offset and afSeriesIndex is the slot within that category.
        /// </summary>
        void DrawColumn(Layout.Category aoCategory, Layout.Series aoSeries,
            double afSeriesTop, double afSeriesIndex, Point aoBarLocation, Size aoBarSize)
        {
            double curValue = m_oLayer[aoCategory, aoSeries];

            // A NaN value skips both the bar and the label. Otherwise the bar length is |value|
            // scaled to pixels, but when the whole axis is below zero (CalcMax < 0) it is measured
            // from CalcMax instead; for example, CalcMax -10, value -30, Scale 100 and Width 400
            // give 80.
            if (!double.IsNaN(curValue))
            {
                //Column Width...
                aoBarSize.Width = (int)(
                    m_oLayer.ValueAxis.CalcMax < 0 ?
                        Math.Abs(curValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale :
                        Math.Abs(curValue) * m_Size.Width / m_oLayer.Scale);

                //Draw a full column!
                // Zero lies -LowScale units in from the left edge, where DrawZeroLine draws it.
                aoBarLocation.X = (int)(curValue < 0 ?
                    -m_oLayer.LowScale * m_Size.Width / m_oLayer.Scale - aoBarSize.Width :
                    -m_oLayer.LowScale * m_Size.Width / m_oLayer.Scale);
                // The X set just above puts a negative bar's right end at zero. Y stacks the
                // slots: slot 1 with height 23, top 6 and gap 4 lands at 23 + 6 + 4 = 33.
                aoBarLocation.Y = (int)(afSeriesIndex * aoBarSize.Height + afSeriesTop + m_oChart.Element.Gap * afSeriesIndex);

                // Zero values skip this test. When CalcMax is negative, a value greater than
                // CalcMax gets width 0, so no shape is drawn below, though a label still can be.
                // With IsMinSet, the value must also exceed CalcMin.
                if (curValue != 0)
                {
                    if (m_oLayer.ValueAxis.IsMinSet)
                    {
                        if (curValue > m_oLayer.ValueAxis.CalcMin && m_oLayer.ValueAxis.CalcMax < 0 && curValue > m_oLayer.ValueAxis.CalcMax)
                        {
                            //Just draw a speck!
                            aoBarSize.Width = 0;
                        }
                    }
                    else
                    {
                        if (m_oLayer.ValueAxis.CalcMax < 0 && curValue > m_oLayer.ValueAxis.CalcMax)
                        {
                            //Just draw a speck!
                            aoBarSize.Width = 0;
                        }
                    }
                }

                //Move the left boundary!
                if (curValue < 0)
                {
                    // X was fixed before this step, so the left end stays in place and the right
                    // end pulls back from zero by half the zero line thickness.
                    aoBarSize.Width -= m_oLayer.ValueAxis.ZeroLine.Thickness / 2;
                }

                // A width of 0 or less skips the shape. This covers the zeroed cases above and
                // negative bars shorter than half the zero line.
                if (aoBarSize.Width > 0)
                {
                    //Draw the column...
                    Shapes.ShapeParameters loParam = GetShapeParameters(aoSeries, aoBarSize);
                    Regions.FilledRegion loControl = new Regions.FilledRegion(aoSeries.Fill, loParam);
                    // The shape region is appended as a child before it is drawn, and drill-down
                    // is attached after drawing.
                    AppendChild(loControl);
                    loControl.Draw(aoBarLocation);
                    loControl.SetupDrillDown(aoCategory, aoSeries);
                }

                Data.DataPoint loPoint = m_oLayer.Data[aoCategory, aoSeries];
                // The label takes the adjusted bar size and location, so it spans the bar as
                // drawn; when the width was set to 0, the label gets zero width as well.
                if (m_oChart.Element.ShowValues && loPoint.ShowLabel)
                {
                    //Draw the column caption!
                    Regions.TextRegion loControl = m_oLayer.CreateElementLabel(aoCategory, aoSeries);
                    AppendChild(loControl);
                    loControl.Size = aoBarSize;
                    loControl.Draw(aoBarLocation);
                }
            }
        }
    }

    /// <summary>
    /// Shared base of the line-style charts. It builds the segment dictionaries in its constructor
    /// and draws only the zero line in Prepare, leaving lines and markers to the derived classes.
    /// </summary>
    internal class BaseLineChart : ChartBase
    {
        /// <summary>
        /// One dictionary per series, keyed by rounded pixel X. For plain charts, index SeriesCount
        /// holds the zero baseline; ScatterXY fills only the even indices and leaves the baseline
        /// null.
        /// </summary>
        protected Dictionary<int, LineChartXSegment>[] m_oSegments;
        protected Layout.StepLine m_oLineSettings;

        public BaseLineChart(Layout.ChartSettings aoChart, Size aoSize, Regions.Layer aoLayer, Regions.IAxisRegion aoCategoryAxis, Layout.StepLine aoLineSettings)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
            m_oLineSettings = aoLineSettings;
            // PrepareLineSegments is virtual and runs from this constructor, so an override runs
            // before a derived constructor body and must not rely on fields that body sets.
            m_oSegments = PrepareLineSegments(aoSize);
        }

        public override void Prepare()
        {
            if (m_oChart.SeriesList.Count > 0)
            {
                DrawZeroLine();
            }
        }

        /// <summary>
        /// Nudges a point's Y by the line width and, for stacked charts, by the gap. Point is a
        /// struct, so the adjusted copy is returned.
        /// </summary>
        protected Point DecreaseY(Point aoPoint, double adSign, int aiSeries, int aiLineWidth)
        {
            // A point at or below the bottom edge is lifted by half the line width, using integer
            // division; for example, width 3 lifts it by 1.
            if (aoPoint.Y >= m_Size.Height)
            {
                //Zero-Point
                aoPoint.Y -= aiLineWidth / 2;
            }
            else
            {
            	// For stacked charts the gap and the half line width are applied in the direction
            	// of adSign. The top series is only moved when adSign is 1.
            	if (m_oLayer.ChartTypeProperties.IsStackedChart && (aiSeries < m_oLayer.SeriesList.Count - 1 || adSign == 1))
                {
                    // For example, Gap 4, width 3 and adSign 1 give (int)(2 + 1.5) = 3, so Y
                    // decreases by 3; adSign -1 gives -3, so Y increases by 3.
                    aoPoint.Y -= (int)(adSign * (m_oChart.Element.Gap / 2.0 + aiLineWidth / 2.0));
                }
                else
                {
                    // Non-stacked points at the very top (Y of 0 or 1) move down by half the
                    // width, so the stroke lies inside the region.
                    if (aoPoint.Y <= 1)
                        aoPoint.Y += aiLineWidth / 2;
                }
            }
            return aoPoint;
        }

        /// <summary>
        /// Returns the point a series stacks on at a pixel X. For stacked charts this is the
        /// HighPoint of the nearest lower series that has a segment at that X; otherwise, if asked,
        /// it is the zero row's HighPoint. It returns null when neither applies. Series 0 of a
        /// stacked chart, and every non-stacked series, go straight to the zero row.
        /// </summary>
        protected LinePoint GetBasePoint(Dictionary<int, LineChartXSegment>[] adctSegments, int aiSeries, int aiXCoord, bool abGetZeroPoint)
        {
            LinePoint loBasePoint = null;
            // aiSeries != 0 because we need upper bound of the stack.
            if (m_oLayer.ChartTypeProperties.IsStackedChart && aiSeries > 0)
            {
                // Walking downward skips lower series that have no segment at this X; for example,
                // series 2 falls back to series 0 when series 1 lacks the key.
                for (int curLine = aiSeries - 1; curLine >= 0; curLine--)
                {
                    
                    if (adctSegments[curLine].ContainsKey(aiXCoord))
                    {
                        loBasePoint = adctSegments[curLine][aiXCoord].HighPoint;
                        break;
                    }
                }
                if (loBasePoint == null)
                {
                    if (abGetZeroPoint)
                    {
                        // This indexer throws if the zero row has no entry at aiXCoord; in the
                        // non-stacked branch below the key is checked first.
                        loBasePoint = adctSegments[m_oLayer.SeriesList.Count][aiXCoord].HighPoint;
                    }
                }
            }
            else if (abGetZeroPoint && adctSegments[m_oLayer.SeriesList.Count].ContainsKey(aiXCoord))
            {
                loBasePoint = adctSegments[m_oLayer.SeriesList.Count][aiXCoord].HighPoint;
            }
            return loBasePoint;
        }

        /// <summary>
        /// Builds the dictionaries for m_oSegments. Categories that round to the same pixel X share
        /// one LineChartXSegment, and each point is added through Insert.
        /// </summary>
        protected virtual Dictionary<int, LineChartXSegment>[] PrepareLineSegments(Size aoSize)
        {
            Dictionary<int, LineChartXSegment>[] ldctSegments = new Dictionary<int, LineChartXSegment>[m_oLayer.SeriesList.Count + 1];
            if (m_oLayer.ChartType != Layout.ChartType.ScatterXY)
            {
                for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++)
                {
                    Layout.Series loSeries = m_oLayer.SeriesList[curLine];
                    ldctSegments[curLine] = new Dictionary<int, LineChartXSegment>();
                    double curXStart = m_oCategoryAxis.TickLength * 0.5;

                    for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                    {
                        Layout.Category loCategory = m_oLayer.CategoryList[curCategory];
                        // Math.Round rounds halves to even, so TickLength 33 gives keys 16 (from
                        // 16.5), 50 (from 49.5) and 82 (from 82.5).
                        int liXCoord = (int)Math.Round(curXStart);
                        // Points of unstacked charts, and of the first stacked series, start from
                        // the bottom edge.
                        double ldStackedYCoord = m_Size.Height;
                        if (m_oLayer.ChartTypeProperties.IsStackedChart && curLine > 0)
                        {
                            // Passing false keeps GetBasePoint away from the zero row, which is
                            // not built until after this loop. This works because series are
                            // handled in ascending order, so every lower series already has its
                            // dictionary.
                            LinePoint loBasePoint = GetBasePoint(ldctSegments, curLine, liXCoord, false);
                            if (loBasePoint != null)
                            {
                                // A stacked series starts at the lower series' high Y; when no
                                // lower series has this X, the bottom edge remains.
                                ldStackedYCoord = loBasePoint.Point.Value.Y;
                            }
                        }

                        LinePoint loPoint = new LinePoint(
                                    liXCoord,
                                    (float)ldStackedYCoord,
                                    loCategory,
                                    loSeries,
                                    m_oLayer,
                                    aoSize
                                    );
                        LineChartXSegment loXSeg = null;
                        // A second category at the same pixel X reuses the existing segment
                        // instead of replacing it.
                        if (!ldctSegments[curLine].ContainsKey(loPoint.X))
                        {
                            loXSeg = new LineChartXSegment(loPoint.X,
                                m_oChart, m_oLayer, this, m_oLineSettings);
                            ldctSegments[curLine][loPoint.X] = loXSeg;
                        }
                        else
                        {
                            loXSeg = ldctSegments[curLine][loPoint.X];
                        }

                        if (loXSeg != null)
                        {
                            loXSeg.Insert(loPoint);
                        }
                        curXStart += m_oCategoryAxis.TickLength;
                    }
                }

                // The zero row gets one point per category at the bottom edge, with no category or
                // series, at the same X positions as above.
                double lfXPos = m_oCategoryAxis.TickLength * 0.5;
                ldctSegments[m_oLayer.SeriesList.Count] = new Dictionary<int, LineChartXSegment>();
                // Expand the dictionary with zero positions
                for (int liLine = 0; liLine < m_oLayer.CategoryList.Count; liLine++)
                {
                    int liXCoord = (int)Math.Round(lfXPos);
                    LinePoint loPoint = new LinePoint(
                            (int)Math.Round(lfXPos),
                            m_Size.Height,
                            null,
                            null,
                            m_oLayer,
                            aoSize
                            );
                    LineChartXSegment loXSeg = null;
                    if (!ldctSegments[m_oLayer.SeriesList.Count].ContainsKey(liXCoord))
                    {
                        loXSeg = new LineChartXSegment(loPoint.X,
                            m_oChart, m_oLayer, this, m_oLineSettings);
                        ldctSegments[m_oLayer.SeriesList.Count][loPoint.X] = loXSeg;
                    }
                    else
                    {
                        loXSeg = ldctSegments[m_oLayer.SeriesList.Count][loPoint.X];
                    }
                    if (loXSeg != null)
                    {
                        loXSeg.Insert(loPoint);
                    }
                    lfXPos += m_oCategoryAxis.TickLength;
                }

            }
            else
            {
                // Pixels per X unit; for example, an axis width of 400 and an XScale of 20 give
                // 20.
                double lfXPos = m_oCategoryAxis.Size.Width / m_oChart.ChartSpecific.ScatterXY.XScale;
                for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine += 2)
                {
                    // Each pair's dictionary sits at its even index; the odd indices and the zero
                    // row stay null.
                    int liIndex = curLine;
                    ldctSegments[liIndex] = new Dictionary<int, LineChartXSegment>();
                    Layout.Series loSeries1 = m_oLayer.SeriesList[curLine];
                    Layout.Series loSeries = m_oLayer.SeriesList[curLine + 1];

                    for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                    {
                        Layout.Category loCategory = m_oLayer.CategoryList[curCategory];
                        // Rounding happens before scaling: x 12.4 with CalcMin 10 rounds 2.4 down
                        // to 2, and 2 times 20 gives 40, so X snaps to whole units.
                        int liXValue = (int)(Math.Round(m_oLayer.Data[loCategory.Index, loSeries1.Index] - m_oChart.ChartSpecific.ScatterXY.CalcMin) * lfXPos);
                        double ldYCoord = m_Size.Height;

                        // Every scatter point starts from the bottom edge and carries the pair's Y
                        // series.
                        LinePoint loPoint = new LinePoint(
                                    liXValue,
                                    (float)ldYCoord,
                                    loCategory,
                                    loSeries,
                                    m_oLayer,
                                    aoSize
                                    );
                        LineChartXSegment loXSeg = null;
                        if (!ldctSegments[liIndex].ContainsKey(liXValue))
                        {
                            loXSeg = new LineChartXSegment(liXValue,
                                m_oChart, m_oLayer, this, m_oLineSettings);
                            ldctSegments[liIndex][liXValue] = loXSeg;
                        }
                        else
                        {
                            loXSeg = ldctSegments[liIndex][liXValue];
                        }

                        if (loXSeg != null)
                        {
                            loXSeg.Insert(loPoint);
                        }
                    }
                }
            }
            return ldctSegments;
        }
    }

    /// <summary>
    /// Fills the band between each pair of series, where the even series is the low edge and the
    /// odd one is the high edge. Each unbroken run becomes one outlined, filled polygon.
    /// </summary>
    internal class RangeAreaChart : BaseLineChart
    {
        public RangeAreaChart(Layout.ChartSettings aoChart, Size aoSize, Regions.Layer aoLayer, Regions.IAxisRegion aoCategoryAxis, Layout.Line aoLineSettings)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis, aoLineSettings)
        {
        }

        public override void Prepare()
        {
            base.Prepare();
            // Bands need two or more categories; with a single category, only markers and labels
            // are drawn.
            if (m_oLayer.CategoryList.Count > 1)
            {
                // Go through all of the area data to fill them.
                for (int i = 0; i < m_oLayer.SeriesList.Count; i += 2)
                {
                    Layout.Series loSeriesMin = m_oLayer.SeriesList[i];
                    // The outline pen takes the low series' fill color. There is one pen per pair,
                    // and it is disposed after that pair's runs.
                    Pen loLinePen = new Pen(loSeriesMin.Fill.Color, m_oLineSettings.Thickness);

                    // Low series is always "lower" then the high one.
                    List<LineChartXSegment> loPointsMinList = new List<LineChartXSegment>(m_oSegments[i].Values);
                    // Sort the points (numbers) and then take the points
                    loPointsMinList.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY) { return aoX.X.CompareTo(aoY.X); });

                    // Both lists are sorted by X and walked with the same index, so the high
                    // series must have at least as many segments as the low one.
                    List<LineChartXSegment> loPointsMaxList = new List<LineChartXSegment>(m_oSegments[i + 1].Values);
                    loPointsMaxList.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY) { return aoX.X.CompareTo(aoY.X); });

                    List<Point> loPointCurve = new List<Point>();
                    List<Point> loPointCurveTo = new List<Point>();

                    // Each Xsegmen have points ready to be composed.
                    // LLL--------------LLL
                    //   LL to HH     LL
                    // HHH----------------HHH
                    for (int curPair = 0; curPair < loPointsMinList.Count; curPair++)
                    {
                        LineChartXSegment loXSegMin = loPointsMinList[curPair];
                        LineChartXSegment loXSegMax = loPointsMaxList[curPair];
                        // Only the low series' status decides where runs break. BrakeAtStart
                        // closes the run so far and starts a new one with this segment; BrakeAtEnd
                        // adds this segment and then closes the run.
                        switch (loXSegMin.Status)
                        {
                            case SegmentStatus.NoBrakes:
                                loXSegMin.AddSegment(loPointCurve);
                                loXSegMax.AddSegment(loPointCurveTo);
                                break;
                            case SegmentStatus.BrakeAtStart:
                                if (loPointCurve.Count > 1)
                                    // We have two points to draw at least.
                                    DrawLines(loLinePen, loPointCurve, loPointCurveTo, i);
                                // The lists are cleared even when the run was too short to draw,
                                // so a lone point never joins the next run.
                                loPointCurve.Clear();
                                loPointCurveTo.Clear();
                                loXSegMin.AddSegment(loPointCurve);
                                loXSegMax.AddSegment(loPointCurveTo);
                                break;
                            case SegmentStatus.BrakeAtEnd:
                                loXSegMin.AddSegment(loPointCurve);
                                loXSegMax.AddSegment(loPointCurveTo);
                                if (loPointCurve.Count > 1)
                                    // We have two points to draw at least.
                                    DrawLines(loLinePen, loPointCurve, loPointCurveTo, i);
                                loPointCurve.Clear();
                                loPointCurveTo.Clear();
                                break;
                        }

                    }
                    // Draws the final run, which no break closed.
                    if (loPointCurve.Count > 1)
                        // We have two points to draw at least.
                        DrawLines(loLinePen, loPointCurve, loPointCurveTo, i);

                    loLinePen.Dispose();
                }
            }

            // The marker size is twice the line thickness but no smaller than 7; for example,
            // thickness 2 gives 7 and thickness 5 gives 10.
            int liMarkerSize = Math.Max(7, m_oLineSettings.Thickness * 2);
            if (m_oChart.Element.ShowValues || m_oLineSettings.ShowDataPoints)
            {
                for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++)
                {
                    //Values...
                    Layout.Series loSeries = m_oLayer.SeriesList[curLine];

                    //Transfer values of the current line to the sorted array...
                    List<LineChartXSegment> loPointsList = new List<LineChartXSegment>(m_oSegments[curLine].Values);

                    //Sort the points (numbers) and then take the points
                    loPointsList.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY) { return aoX.X.CompareTo(aoY.X); });

                    foreach (LineChartXSegment loXSeg in loPointsList)
                    {
                        // The odd (high) series pass the low series of their pair, so both edges
                        // of a band hand the same series to the call.
                        loXSeg.ShowDataPointsAndLabels(m_oLineSettings.ShowDataPoints, liMarkerSize, m_Size, curLine % 2 == 0 ? loSeries : m_oLayer.SeriesList[curLine - 1]);
                    }
                }
            }

        }
        /// <summary>
        /// Turns a run into a closed polygon: the low points left to right, then the high points
        /// right to left, then the first point again. It appends to aoCurve, and the caller clears
        /// that list or stops using it afterward.
        /// </summary>
        private void DrawLines(Pen aoPen, List<Point> aoCurve, List<Point> aoCurveTo, int aiSeries)
        {
            Layout.Series loSeries = m_oLayer.SeriesList[aiSeries];

            // i starts at the low run's count minus one, read only once, so the appended points do
            // not extend the loop. For example, L0 L1 L2 with H0 H1 H2 gives L0 L1 L2 H2 H1 H0 L0.
            for (int i = aoCurve.Count - 1; i > -1; i--)
            {
                aoCurve.Add(aoCurveTo[i]);
            }

            aoCurve.Add(aoCurve[0]);

            // The outline and the fill both use this one array returned by ShiftPoints.
            Point[] lapArray = ShiftPoints(aoCurve.ToArray());

            Graphics.DrawLines(aoPen, lapArray);

            // The brush is built for the polygon's bounds and disposed after the fill.
            Brush loBrush = loSeries.Fill.GetBrush(Shapes.PathShape.GetBounds(lapArray));
            Graphics.FillPolygon(loBrush, lapArray);
            loBrush.Dispose();
        }
    }

    /// <summary>
    /// Draws each series as polylines split at segment breaks, then optional markers and value
    /// labels.
    /// </summary>
    internal class LineChart : BaseLineChart
    {
        public LineChart(Layout.ChartSettings aoChart, Size aoSize, Regions.Layer aoLayer, Regions.IAxisRegion aoCategoryAxis, Layout.Line aoLineSettings)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis, aoLineSettings)
        {
        }

        public override void Prepare()
        {
            base.Prepare();
            // Lines need two or more categories; the markers and labels below are drawn either
            // way.
            if (m_oLayer.CategoryList.Count > 1)
            {
                //Go thru each line...
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Layout.Series loSeries = m_oLayer.SeriesList[i];
                    // One pen per series, in its fill color and the line thickness, disposed after
                    // the series' last run.
                    Pen loPen = new Pen(loSeries.Fill.Color, m_oLineSettings.Thickness);
                    List<LineChartXSegment> loPointsList = new List<LineChartXSegment>(m_oSegments[i].Values);
                    loPointsList.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY) { return aoX.X.CompareTo(aoY.X); });
                    List<Point> loPointCurve = new List<Point>();

                    foreach (LineChartXSegment loXSeg in loPointsList)
                    {
                        // BrakeAtStart draws the run so far and starts afresh with this segment;
                        // BrakeAtEnd adds this segment and then draws. A run of a single point is
                        // dropped without being drawn.
                        switch (loXSeg.Status)
                        {
                            case SegmentStatus.NoBrakes:
                                loXSeg.AddSegment(loPointCurve);
                                break;
                            case SegmentStatus.BrakeAtStart:
                                Point[] lapRun = ShiftPoints(loPointCurve.ToArray());
                                if (lapRun.Length > 1)
                                    Graphics.DrawLines(loPen, lapRun);
                                loPointCurve.Clear();
                                loXSeg.AddSegment(loPointCurve);
                                break;
                            case SegmentStatus.BrakeAtEnd:
                                loXSeg.AddSegment(loPointCurve);
                                // lapRun is the variable declared in the BrakeAtStart case,
                                // because C# switch sections share one scope.
                                lapRun = ShiftPoints(loPointCurve.ToArray());
                                if (lapRun.Length > 1)
                                    Graphics.DrawLines(loPen, lapRun);
                                loPointCurve.Clear();
                                break;
                        }
                    }
                    // Draws whatever run is left after the last break.
                    Point[] lapArray = ShiftPoints(loPointCurve.ToArray());

                    if (lapArray.Length > 1)
                    {
                        //Draw Lines!
                        Graphics.DrawLines(loPen, lapArray);
                    }

                    loPen.Dispose();
                }
            }

            int liMarkerSize = Math.Max(7, m_oLineSettings.Thickness * 2);
            {
                if (m_oChart.Element.ShowValues || m_oLineSettings.ShowDataPoints)
                {
                    for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++)
                    {
                        //Transfer values of the current line to the sorted array...
                        List<LineChartXSegment> loPointsList = new List<LineChartXSegment>(m_oSegments[curLine].Values);

                        //Sort the points (numbers) and then take the points
                        loPointsList.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY) { return aoX.X.CompareTo(aoY.X); });

                        foreach (LineChartXSegment loXSeg in loPointsList)
                        {
                            loXSeg.ShowDataPointsAndLabels(m_oLineSettings.ShowDataPoints, liMarkerSize, m_Size);
                        }
                    }
                }
            }
        }
    }
}
