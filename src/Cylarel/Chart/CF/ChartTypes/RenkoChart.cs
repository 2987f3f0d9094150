/*
 * Draws Renko bricks across a category axis, reading the layer's series in groups of three for
 * each category. In each group, the second series sets the brick's lower edge through the value
 * axis minimum and the layer scale. The third series picks a white or black fill by its sign.
 * Brick width comes from the tick length, the series count and the column maximum width, and brick
 * height comes from the Renko box size in pixels. Each brick is appended as a child, drawn, then
 * given drill-down, with an optional value label drawn at the same spot.
 */
namespace Cylarel.Chart.CF.ChartTypes
{
    using Cylarel.Chart.CF.Layout;
    using Cylarel.Chart.CF.Regions;
    using Cylarel.Chart.CF.Shapes;
    using System;
    using System.Drawing;

    /// <summary>
    /// Draws Renko bricks, one brick for each group of three layer series per category.
    /// </summary>
    internal class RenkoChart : ChartBase
    {
        public RenkoChart(ChartSettings aoChart, Size aoSize, Layer aoLayer, IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }

        #region Implementation of IChartRegion
        /// <summary>
        /// Function to preprocess the region
        /// </summary>
        public override void Prepare()
        {
            // With zero or one category nothing is drawn, not even the zero line.
            if (m_oLayer.CategoryList.Count > 1)
            {
                DrawZeroLine();

                // size of one "section" within a category

                Double tickLength = m_oCategoryAxis.TickLength;

                // Example: tick 60, 3 series, MaxWidth 0.8 gives width 3*60/3*0.8 = 48; BoxSize 5,
                // height 200, scale 100 gives Ceiling(10) = 10 pixels.
                Size sectionSize = new Size(
                    (int)(3 * tickLength / m_oLayer.SeriesList.Count * this.m_oChart.ChartSpecific.Column.MaxWidth),
                    (int)Math.Ceiling(this.m_oChart.ChartSpecific.Renko.BoxSize * this.m_Size.Height / this.m_oLayer.Scale));
                
                // offset from the left edge of the drawing area
                Double left = tickLength * (1 - this.m_oChart.ChartSpecific.Column.MaxWidth) / 2;

                for (int i = 0; i < this.m_oLayer.CategoryList.Count; i ++)
                {
                    Category oCategory = this.m_oLayer.CategoryList[i];

                    // Each pass reads series j, j+1 and j+2, so j advances by three.
                    for (int j = 0; j < this.m_oLayer.SeriesList.Count; j += 3)
                    {
                        Series oSeries = this.m_oLayer.SeriesList[j];
                        
                        Double value = this.m_oLayer[oCategory.Index, j];
                        
                        // the lowest pixel
                        Double bottom = this.m_Size.Height - (this.m_oLayer[oCategory.Index, j + 1] - this.m_oLayer.ValueAxis.CalcMin)
                            * this.m_Size.Height / this.m_oLayer.Scale;

                        // The group index j/3 shifts the brick right: j=3, width 48, left 6 gives
                        // x = 54.
                        Point location = new Point((int)(sectionSize.Width * j / 3 + left), (int)(bottom));

                        // A zero or negative box size gives no height, which skips both brick and
                        // label.
                        if(sectionSize.Height > 0)
                        {
                            RectangleParameters rectParam = new RectangleParameters(new Rectangle(0, 0, sectionSize.Width, sectionSize.Height));
                        
                            // Only a value above zero gets WhiteFill; zero and negative values get
                            // BlackFill.
                            Fill fill = this.m_oLayer.Data[oCategory.Index, j + 2] > 0 ? 
                                this.m_oChart.ChartSpecific.Renko.WhiteFill : this.m_oChart.ChartSpecific.Renko.BlackFill;


                            FilledRegion region = new FilledRegion(fill, rectParam);
                            this.AppendChild(region);
                            region.Draw(location);

                            region.SetupDrillDown(oCategory, oSeries);
                        }

                        Double d = this.m_oLayer.Data[oCategory, oSeries];

                        if (this.m_oChart.Element.ShowValues && sectionSize.Height > 0)
                        {
                            TextRegion oText = this.m_oLayer.CreateElementLabel(oCategory, oSeries);
                            this.AppendChild(oText);

                            // The label takes the brick's size so its text sits inside the brick.
                            oText.Size = sectionSize;
                            oText.Draw(location);
                        }
                    }
                    // move on to the next category, adding the "right" margin
                    left += tickLength;
                }
            }
        }
        #endregion
    }
}
