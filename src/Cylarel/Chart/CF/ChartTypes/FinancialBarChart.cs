/*
 * Draws an open-high-low-close bar for every category from each group of four consecutive layer
 * series. Prepare walks the groups and reads the four prices through the chart's SeriesLow,
 * SeriesHigh, SeriesOpen and SeriesClose offsets, added to the index of the group's first series.
 * It maps each price to a pixel row and draws three lines with one shared pen: the high-low stem,
 * an open tick to the left and a close tick to the right.
 */
using System;



using System.Drawing;

using Cylarel.Chart.CF.Data;

using Cylarel.Chart.CF.Layout;

using Cylarel.Chart.CF.Regions;

using Cylarel.Chart.CF.Shapes;



namespace Cylarel.Chart.CF.ChartTypes
{
    internal class FinancialBarChart : ChartBase
    {
        #region ' Constructors '

        /// <summary>
        /// Prepare a new instance of <see cref="FinancialBarChart"/>.
        /// </summary>
        public FinancialBarChart(Cylarel.Chart.CF.Layout.ChartSettings aoChart, Size aoSize, Cylarel.Chart.CF.Regions.Layer aoLayer, Cylarel.Chart.CF.Regions.IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }
        #endregion

        #region ' Public Methods '

        /// <summary>
        /// Prepare method overridden to draw financial bar charts
        /// </summary>
        public override void Prepare()
        {

            // Four layer series are the minimum for one set; a last group of fewer than four is
            // skipped, so the offsets never index past the layer's series.
            if (m_oLayer.SeriesList.Count > 3)
            {
                m_bIsReady = true;

                // Its offsets pick which member of the four-series group holds each price. Its
                // colour and thickness set the single pen used for every line.
                FinancialBar oBar = m_oChart.ChartSpecific.FinancialBar;

                Pen oPen = new Pen(oBar.Color, oBar.Thickness);

                // One tick of the category axis is one category's slot, and each bar sits at the
                // middle of its slot. A tick of 40 gives centres at 20, 60, 100 and so on.
                double fBarMaxWidth = m_oCategoryAxis.TickLength;

                for (int j = 0; j + 3 < this.m_oLayer.SeriesList.Count; j += 4)
                {
                    Series oSeries = this.m_oLayer.SeriesList[j];

                    // The centre restarts at the first slot for each group, so every group draws
                    // over the same category positions.
                    double fCenter = fBarMaxWidth * 0.5;

                    for (int i = 0; i < this.m_oLayer.CategoryList.Count; i++)
                    {
                        Category oCategory = this.m_oLayer.CategoryList[i];

                        double fLowValue = this.m_oLayer[oCategory.Index, oSeries.Index + oBar.SeriesLow];
                        double fHighValue = this.m_oLayer[oCategory.Index, oSeries.Index + oBar.SeriesHigh];
                        double fOpenValue = this.m_oLayer[oCategory.Index, oSeries.Index + oBar.SeriesOpen];
                        double fCloseValue = this.m_oLayer[oCategory.Index, oSeries.Index + oBar.SeriesClose];

                        // A missing price anywhere among the four skips that category entirely.
                        // The centre still advances below, so later bars stay aligned.
                        if (!double.IsNaN(fLowValue) && !double.IsNaN(fHighValue) && !double.IsNaN(fOpenValue) && !double.IsNaN(fCloseValue))
                        {

                            // The axis minimum maps to the bottom row and CalcMin plus Scale maps
                            // to the top. With height 200, CalcMin 0 and Scale 100, a low of 25
                            // gives 200 - 25*2 = 150.
                            double fLowY = m_Size.Height - (fLowValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            double fHighY = m_Size.Height - (fHighValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            
                            int iCenter = (int)fCenter;

                            Point oLow = ShiftPoint(new Point(iCenter, (int)fLowY));
                            Point oHigh = ShiftPoint(new Point(iCenter, (int)fHighY));
                            Graphics.DrawLine(oPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);
                            
                            //open 
                            fHighY = m_Size.Height - (fOpenValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            // The open tick runs from 40% of a slot left of the centre to the
                            // centre itself. With tick 40 and centre 20 that is x 4 to 20.
                            oLow = ShiftPoint(new Point((int)(fCenter - fBarMaxWidth * 0.4), (int)fHighY));
                            oHigh = ShiftPoint(new Point((int)(fCenter), (int)fHighY));
                            Graphics.DrawLine(oPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);

                            fHighY = m_Size.Height - (fCloseValue - this.m_oLayer.ValueAxis.CalcMin) * m_Size.Height / this.m_oLayer.Scale;
                            // The close tick mirrors it on the right, x 20 to 36 in the same
                            // example.
                            oLow = ShiftPoint(new Point((int)(fCenter), (int)fHighY));
                            oHigh = ShiftPoint(new Point((int)(fCenter + fBarMaxWidth * 0.4), (int)fHighY));
                            Graphics.DrawLine(oPen, oLow.X, oLow.Y, oHigh.X, oHigh.Y);
                        }

                        fCenter += fBarMaxWidth;
                    }
                }
                // The pen is created and disposed only when the guard passes, once all groups are
                // drawn.
                oPen.Dispose();
            }
        }
        #endregion
    }
}
