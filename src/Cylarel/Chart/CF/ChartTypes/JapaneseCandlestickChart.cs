/*
 * Draws a candlestick for every category from each group of four consecutive layer series, found
 * through the chart's SeriesLow, SeriesHigh, SeriesOpen and SeriesClose offsets. For each category
 * with all four values present, it maps the values to pixel rows and draws the upper and lower
 * shadows with one pen. It then draws either a flat line, when open and close land on the same
 * row, or a filled body whose fill shows the direction. Bodies become child regions with
 * drill-down, and value labels are placed over them.
 */
using System;



using System.Drawing;

using Cylarel.Chart.CF.Data;

using Cylarel.Chart.CF.Layout;

using Cylarel.Chart.CF.Regions;

using Cylarel.Chart.CF.Shapes;


namespace Cylarel.Chart.CF.ChartTypes
{
    internal class JapaneseCandlestickChart : ChartBase
    {
        #region ' Constructors '

        /// <summary>
        /// Prepare a new instance of <see cref="JapaneseCandlestickChart"/>.
        /// </summary>
        public JapaneseCandlestickChart(Cylarel.Chart.CF.Layout.ChartSettings aoChart, Size aoSize, Cylarel.Chart.CF.Regions.Layer aoLayer, Cylarel.Chart.CF.Regions.IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }
        #endregion

        #region ' Public Methods '

        /// <summary>
        /// Prepare method overridden to draw candlestick charts
        /// </summary>
        public override void Prepare()
        {

            // Four layer series are the minimum for one set; a last group of fewer than four is
            // skipped, so the offsets never index past the layer's series.
            if (m_oLayer.SeriesList.Count > 3)
            {
                m_bIsReady = true;

                JapaneseCandlestick oCandlestick = m_oChart.ChartSpecific.JapaneseCandlestick;

                Pen oShadowPen = new Pen(oCandlestick.ShadowColor, oCandlestick.ShadowThickness);

                double fBarMaxWidth = m_oCategoryAxis.TickLength;
                // The body width is a fraction of the slot, taken from the column chart's MaxWidth
                // setting. Tick 40 and MaxWidth 0.6 give 24 pixels, running from centre-12 to
                // centre+12.
                double fBarWidth = fBarMaxWidth * m_oChart.ChartSpecific.Column.MaxWidth;

                for (int j = 0; j + 3 < this.m_oLayer.SeriesList.Count; j += 4)
                {
                    Series oSeries = this.m_oLayer.SeriesList[j];

                    // Each group starts again at the first slot, so all groups share the same
                    // category positions.
                    double fCenter = fBarMaxWidth * 0.5;

                    for (int i = 0; i < this.m_oLayer.CategoryList.Count; i++)
                    {
                        Category oCategory = this.m_oLayer.CategoryList[i];

                        double fLowValue = this.m_oLayer[oCategory.Index, oSeries.Index + oCandlestick.SeriesLow];
                        double fHighValue = this.m_oLayer[oCategory.Index, oSeries.Index + oCandlestick.SeriesHigh];
                        double fOpenValue = this.m_oLayer[oCategory.Index, oSeries.Index + oCandlestick.SeriesOpen];
                        double fCloseValue = this.m_oLayer[oCategory.Index, oSeries.Index + oCandlestick.SeriesClose];

                        Cylarel.Chart.CF.Data.DataPoint oLowDataPoint = this.m_oLayer.Data[oCategory.Index, j + oCandlestick.SeriesLow];
                        Cylarel.Chart.CF.Data.DataPoint oHighDataPoint = this.m_oLayer.Data[oCategory.Index, j + oCandlestick.SeriesHigh];
                        Cylarel.Chart.CF.Data.DataPoint oOpenDataPoint = this.m_oLayer.Data[oCategory.Index, j + oCandlestick.SeriesOpen];
                        Cylarel.Chart.CF.Data.DataPoint oCloseDataPoint = this.m_oLayer.Data[oCategory.Index, j + oCandlestick.SeriesClose];

                        // Any missing price skips the candle, but the centre still advances.
                        if (!double.IsNaN(fLowValue) && !double.IsNaN(fHighValue) && !double.IsNaN(fOpenValue) && !double.IsNaN(fCloseValue))
                        {

                            // Rows follow height - (value - CalcMin) * height / Scale, so a larger
                            // value gets a smaller y. With height 200, CalcMin 0 and Scale 100, a
                            // value of 80 lands on row 40 and a value of 20 on row 160.
                            double fLowY = m_Size.Height - (fLowValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            double fHighY = m_Size.Height - (fHighValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;   

                            double fOpenY = m_Size.Height - (fOpenValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            double fCloseY = m_Size.Height - (fCloseValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;

                            // The smaller row is the body's top on screen, whichever of open or
                            // close is larger. Open 30 (row 140) and close 50 (row 100) give a top
                            // of 100 and a bottom of 140.
                            double fBodyHighY = Math.Min(fOpenY, fCloseY);
                            double fBodyLowY = Math.Max(fOpenY, fCloseY);

                            int iCenter = (int)fCenter;
                            
                            // The upper shadow runs from the high down to the body's top, and the
                            // lower shadow from the body's bottom down to the low, so the shadows
                            // never cross the body.
                            Point oLow = ShiftPoint(new Point(iCenter, (int)fHighY));
                            Point oHigh = ShiftPoint(new Point(iCenter, (int)fBodyHighY));
                            Graphics.DrawLine(oShadowPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);
                            
                            oHigh = ShiftPoint(new Point(iCenter, (int)fBodyLowY));
                            oLow = ShiftPoint(new Point(iCenter, (int)fLowY));
                            Graphics.DrawLine(oShadowPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);

                            // Open and close rows within a hundredth of a pixel count as one row.
                            // A horizontal line the body's width marks that row.
                            if (Math.Abs(fBodyHighY - fBodyLowY) < 0.01)
                            {
                                int iHeight = (int)fBodyLowY;
                                oHigh = ShiftPoint(new Point((int)(fCenter - fBarWidth / 2), iHeight));
                                oLow = ShiftPoint(new Point((int)(fCenter + fBarWidth / 2), iHeight));
                                Graphics.DrawLine(oShadowPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);
                                
                            }

                            // The location and size use truncated rows. The rectangle itself is
                            // built at the origin and placed at this location by Draw.
                            Point oBarLocation = new Point((int)(fCenter - fBarWidth / 2), (int)fBodyHighY);
                            Size oBarSize = new Size((int)fBarWidth, (int)(fBodyLowY - fBodyHighY));

                            // Rows that are exactly equal draw no body region.
                            if (fBodyHighY != fBodyLowY)
                            {
                                RectangleParameters oParameters = new RectangleParameters(new Rectangle(0, 0, oBarSize.Width, oBarSize.Height));
                                // A close above the open takes WhiteFill, and a close at or below
                                // the open takes BlackFill.
                                Fill oFill = fOpenValue < fCloseValue ? oCandlestick.WhiteFill : oCandlestick.BlackFill;
                                FilledRegion oChartBar = new FilledRegion(oFill, oParameters);
                                // The body is appended as a child before Draw. It then gets
                                // drill-down for this category and the group's first series.
                                AppendChild(oChartBar);
                                oChartBar.Draw(oBarLocation);
                                oChartBar.SetupDrillDown(oCategory, oSeries);
                            }
                            //Create a text region to render value
                            Cylarel.Chart.CF.Data.DataPoint oValueDataPoint = this.m_oLayer.Data[oCategory, oSeries];
                            // A label needs values shown chart-wide, the point's own flag and a
                            // body at least one pixel tall. It is sized to cover the body.
                            if (m_oChart.Element.ShowValues && oValueDataPoint.ShowLabel && oBarSize.Height > 0)
                            {
                                TextRegion oBarValue = this.m_oLayer.CreateElementLabel(oCategory, oSeries);
                                AppendChild(oBarValue);
                                oBarValue.Size = oBarSize;
                                oBarValue.Draw(oBarLocation);
                            }
                        }

                        fCenter += fBarMaxWidth;
                    }
                }
                // The shadow pen is disposed once, after all groups are drawn.
                oShadowPen.Dispose();
            }
        }
        #endregion
    }
}
