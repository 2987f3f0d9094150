/*
 * Draws columns from pairs of consecutive layer series, growing up or down from a zero baseline.
 * Prepare sizes one slot per pair within each category tick and draws the zero line. For every
 * category it then hands both series of each pair to DrawColumn with the same slot index, so a
 * pair shares one horizontal position. DrawColumn turns a value into a height and position, trims
 * the bar around the zero line, and adds the filled column and an optional value label as
 * children.
 */
using System;



using System.Drawing;

using Cylarel.Chart.CF.Data;

using Cylarel.Chart.CF.Layout;

using Cylarel.Chart.CF.Regions;

using Cylarel.Chart.CF.Shapes;


namespace Cylarel.Chart.CF.ChartTypes
{
    internal class ZeroAxisColumnChart : ChartBase
    {
        #region ' Constructors '

        /// <summary>
        /// Prepare a new instance of <see cref="ZeroAxisColumnChart"/>.
        /// </summary>
        public ZeroAxisColumnChart(Cylarel.Chart.CF.Layout.ChartSettings aoChart, Size aoSize, Cylarel.Chart.CF.Regions.Layer aoLayer, Cylarel.Chart.CF.Regions.IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }
        #endregion

        #region ' Public Methods '

        /// <summary>
        /// Prepare method overridden to draw column charts
        /// </summary>
        public override void Prepare()
        {

            // The guard counts the layer's series, which must hold at least one pair; an odd last
            // series is skipped by the loop.
            if (m_oLayer.SeriesList.Count > 1)
            {
                m_bIsReady = true;

                Size oMaxBarSize;
                // This is integer division, so five series give two pairs and the fifth series is
                // never drawn.
                int elementCount = m_oLayer.SeriesList.Count / 2;
                // Slot width is (TickLength - Gap*(pairs-1)) / pairs * MaxWidth, e.g. 60, gap 4, 2
                // pairs, 0.8 gives ceil((60-4)/2*0.8) = 23.
                oMaxBarSize = new Size(Convert.ToInt32(Math.Ceiling((m_oCategoryAxis.TickLength - (m_oChart.Element.Gap * (elementCount - 1))) / (elementCount) * m_oChart.ChartSpecific.Column.MaxWidth)), 0);
                DrawZeroLine();

                // We can use a single point instance and create a new point from it 
                // when necessary in order to increase performance.
                Point oBarLocation = new Point(0, 0);

                // This is the margin left of the first slot in each category. Tick 60 and MaxWidth
                // 0.8 give 60 * (1 - 0.8) / 2 = 6.
                double fSeriesLeft = m_oCategoryAxis.TickLength * ((1 - m_oChart.ChartSpecific.Column.MaxWidth) / 2);

                for (int i = 0; i < this.m_oLayer.CategoryList.Count; i++)
                {

                    for (int j = 0; j + 1 < this.m_oLayer.SeriesList.Count; j += 2)
                    {
                        Category oCategory = this.m_oLayer.CategoryList[i];
                        Series oSeries = this.m_oLayer.SeriesList[j];
                        // Point and Size are structs, so each DrawColumn call gets its own copy of
                        // the location and of oMaxBarSize. Changes made there never reach these
                        // variables or the next call, and the size's height here stays 0.
                        DrawColumn(oCategory, oSeries, fSeriesLeft, j / 2, oBarLocation, oMaxBarSize);

                        oSeries = this.m_oLayer.SeriesList[j + 1];

                        DrawColumn(oCategory, oSeries, fSeriesLeft, j / 2, oBarLocation, oMaxBarSize);
                    }
                    // Each category starts one tick further right.
                    fSeriesLeft += m_oCategoryAxis.TickLength;
                }

            }
        }
        #endregion

        #region ' Private Methods '

        /// <summary>
        /// Draws one series' column for a category in slot afSeriesIndex. It receives the slot
        /// width in aoBarSize and computes the height and location on its own copies.
        /// </summary>
        private void DrawColumn(Category aoCategory, Series aoSeries, double afSeriesLeft, double afSeriesIndex, Point aoBarLocation, Size aoBarSize)
        {

            double fValue = this.m_oLayer[aoCategory, aoSeries];
            if (!double.IsNaN(fValue))
            {
                // On an axis that is entirely negative, heights are measured from CalcMax;
                // otherwise they are measured from zero. With height 200 and Scale 100, a value of
                // 30 gives a height of 60.
                aoBarSize.Height = (int)(this.m_oLayer.ValueAxis.CalcMax < 0 ? Math.Abs(fValue - this.m_oLayer.ValueAxis.CalcMax) * m_Size.Height / this.m_oLayer.Scale : Math.Abs(fValue) * m_Size.Height / this.m_oLayer.Scale);
                // The baseline is height + LowScale * height / Scale. Negative values hang from
                // the baseline and positive values end on it. With height 200, Scale 100 and
                // LowScale -50, the baseline is 100, so 30 sits at y 40 and -20 at y 100.
                aoBarLocation.Y = (int)(fValue < 0 ? m_Size.Height + this.m_oLayer.LowScale * m_Size.Height / this.m_oLayer.Scale : m_Size.Height + this.m_oLayer.LowScale * m_Size.Height / this.m_oLayer.Scale - aoBarSize.Height);
                // The slot x is the index times the width, plus the gaps, plus the category
                // margin. Index 1, width 23, gap 4 and margin 6 give 33.
                aoBarLocation.X = (int)(afSeriesIndex * aoBarSize.Width + afSeriesLeft + m_oChart.Element.Gap * afSeriesIndex);


                // When the whole axis is negative, a value above CalcMax is off the top of the
                // scale and its column height is set to 0. With a set minimum, the value must also
                // lie above CalcMin for this to apply. A value of zero skips these checks.
                if (fValue != 0)
                {
                    // If the axis setting set, we should act accordingly.
                    if (this.m_oLayer.ValueAxis.IsMinSet)
                    {
                        if (fValue > this.m_oLayer.ValueAxis.CalcMin && this.m_oLayer.ValueAxis.CalcMax < 0 && fValue > this.m_oLayer.ValueAxis.CalcMax)
                        {
                            aoBarSize.Height = 0;
                        }
                    }
                    else
                    {
                        if (this.m_oLayer.ValueAxis.CalcMax < 0 && fValue > this.m_oLayer.ValueAxis.CalcMax)
                        {
                            aoBarSize.Height = 0;
                        }
                    }
                }

                // Half the zero line's thickness is kept clear, using integer division so
                // thickness 1 gives 0. Negative bars start below the line and every column loses
                // that much height. For example, thickness 4 moves a negative bar down 2 and cuts
                // 2 from any bar.
                if (fValue < 0)
                {
                    aoBarLocation.Y += this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2;
                }
                aoBarSize.Height -= this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2;

                // Only a positive height produces a column region, which is appended before Draw
                // and then given drill-down.
                if (aoBarSize.Height > 0)
                {
                    ShapeParameters oParameters = GetShapeParameters(aoSeries, aoBarSize);
                    FilledRegion oColumn = new FilledRegion(aoSeries.Fill, oParameters);
                    AppendChild(oColumn);
                    oColumn.Draw(aoBarLocation);


                    //Set up drill down region.
                    oColumn.SetupDrillDown(aoCategory, aoSeries);
                }

                // The label depends only on ShowValues and the point's flag. It is therefore added
                // even when no column was drawn, sized to the trimmed bar.
                Cylarel.Chart.CF.Data.DataPoint oPoint = this.m_oLayer.Data[aoCategory, aoSeries];

                //Create a text region to render value
                if (m_oChart.Element.ShowValues && oPoint.ShowLabel)
                {

                    TextRegion oValue = this.m_oLayer.CreateElementLabel(aoCategory, aoSeries);
                    AppendChild(oValue);
                    oValue.Size = aoBarSize; 
                    oValue.Draw(aoBarLocation);
                }
            }
        }

        #endregion
    }
}
