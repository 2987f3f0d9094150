namespace Cylarel.Chart.CF.Regions
{
    using Cylarel.Chart.CF.ChartTypes;
    using Cylarel.Chart.CF.Layout;
    using System;
    using System.Drawing;

    /// <summary>
    /// Lays out one single-category chart per category, in a grid or as stacked rings.
    /// </summary>
    internal class MultiCategoryGraphRegion :
        GraphRegion

    {
      
        /// <summary>
        /// Multi category graph region
        /// </summary>
        public MultiCategoryGraphRegion()
            : base()
        {
        }

        #region Implementation of IChartRegion
        /// <summary>
        /// Function to preprocess the region
        /// </summary>
        public override void Prepare()
        {
			
            base.Prepare();
			ChartTypeProperties chartProp = new ChartTypeProperties(m_oChart.ChartType);
			

            // we assume that charts drawn per category will be many, so we lay them out
            // on the plane in an even grid
            int count = m_oChart.CategoryList.Count;
            // Columns is the ceiling of the square root of the category count, so the grid is
            // close to square. For example, 5 categories give 3 columns and 2 rows. With zero
            // categories, columns is 0 and the block size divides by zero.
            int columns = Convert.ToInt32(Math.Ceiling(Math.Sqrt(count)));
            foreach (Layer oLayer in this.m_oLayerList)
            {
                // Sizes, corner and ring steps start again for each layer, so a layer after a
                // stacked pie gets whole cells and a second stacked pie starts from the whole area.
                Size blockSize = new Size(
                    (int)((double)this.m_Size.Width / columns),
                    (int)(this.m_Size.Height / Math.Ceiling((double)count / columns)));

                // if the charts overlap, we draw them in a square whose side equals
                // the smaller dimension of the working area
                double maxSize = (Math.Min(this.m_Size.Width, this.m_Size.Height));
                // Stacked rings share one square whose side is the smaller area dimension. It is cut
                // into count + 1 steps, so 4 categories in a 300-pixel square step by 60 pixels.
                double ringStep = maxSize / ((m_oChart.CategoryList.Count) + 1);
            
                // ratio of the inner radius of the central pie to the outer one, which "pulls"
                // (when all charts are stacked) them out of the centre onto the surface
                int step = (int)(ringStep);
                // The outer square shrinks by a full step and its corner moves by half a step, so
                // every ring keeps the same centre.
                int halfStep = (int)(ringStep / 2);
            
                // current size of the outer square the chart is drawn in - for overlapping charts
                Size curSize = new Size(this.m_Size.Width, this.m_Size.Height);
                // top-left corner of the chart
                Point location = new Point(0,0);
                // The row index restarts for each layer, so every layer lays its grid out from the
                // top-left cell.
                int j = 0;
                for (int i = 0; i < m_oChart.CategoryList.Count;)
                {
                    // The inner loop advances both the category index and the column, and wraps to
                    // the next row after the last column or the last category.
                    for (int k = 0; k < columns && i < m_oChart.CategoryList.Count; i++, k++)
                    {
                        Point chartLocation;
                        if(oLayer.ChartType == ChartType.PieStacked)
                        {
                            // overlapping charts
                            // the chart size is the size of the outer square
                            blockSize = curSize;
                            // Stacked rings ignore the grid. Each ring is drawn at the current
                            // inset corner, at the size of the current shrinking square.
                            chartLocation = location;
                        }
                        else
                        {
                            // lay the series out on the grid
                            chartLocation = new Point(k * blockSize.Width, j * blockSize.Height);	
                        }
                        Category oCategory = m_oChart.CategoryList[i];
                        
                        SingleCategoryChart oChart = null;
                        
                        switch(oLayer.ChartType)
                        {
                            case ChartType.Doughnut:
                                oChart = new DoughnutChart(m_oChart, blockSize, oLayer, oCategory);

                                break;
                            
                            case ChartType.Funnel:
                                oChart = new FunnelChart(this.m_oChart, blockSize, oLayer, oCategory);

                                break;

                            case ChartType.Pie:
                            case ChartType.PieStacked:
                                oChart = new PieChart(this.m_oChart, blockSize, oLayer, oCategory);

                                // The inner radius is taken from maxSize before it is reduced
                                // below. Each ring therefore keeps a hole one step narrower than
                                // the square it is drawn in.
                                if(oLayer.ChartType == ChartType.PieStacked)
                                {
                                    // all charts are rings with one common centre, so the inner radius narrows for each
                                    // next ring
                                    ((PieChart)oChart).InnerRadius = (maxSize - ringStep) / 2;
                                }

                                break;

                            case ChartType.Pyramid:
                                oChart = new PyramidChart(this.m_oChart, blockSize, oLayer, oCategory);

                                break;
                        }
                        
                        // Chart types that are not listed create no chart, so the category is
                        // skipped. For stacked pies the shrinking below still runs.
                        if(oChart != null)
                        {
                            this.AppendChild(oChart);
                            oChart.Draw(chartLocation);
                        }
                        // The shrinking happens after drawing, so the first category gets the full
                        // square and later ones are nested inside it.
                        if(oLayer.ChartType == ChartType.PieStacked)
                        {
                            // circles pulled out of the "nest" -> what lies outside the inner circle (we drew it right
                            // away) must be smaller than the inner circle, so we subtract our step
                            curSize = new Size(curSize.Width - step, curSize.Height - step);
                            location = new Point(location.X + halfStep, location.Y + halfStep);
                            
                            maxSize -= ringStep;
                        }
                    }
                    j++;
                }

                // Postprocessing runs once per layer, after all of that layer's categories are
                // drawn.
                Decorator.Postprocess(oLayer);
            }
        }
        #endregion
    }
}
