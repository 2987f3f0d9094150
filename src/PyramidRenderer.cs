/*
 * Draws one category as a pyramid, where each series with a nonzero value becomes a stacked
 * trapezium whose height reflects its share of the category total. Prepare sorts the slices by
 * value to assign heights, smallest first. It then walks the series in list order from the base
 * upward, narrowing the bounds along a fixed slope so the sides close toward the apex. A second
 * walk over the same bounds places value labels on the slices. The heights array, indexed by
 * position in SeriesList, carries the results between these steps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Regions;

internal class PyramidRenderer : SingleCategoryRenderer
{
	/// <summary>
	/// A cached comparison delegate, reused by every sort.
	/// </summary>
	private static Comparison<FunnelSlice> valueComparison = new Comparison<FunnelSlice>(CompareByValue);
	
	public PyramidRenderer ( ChartSettings aoChartSettings , Size aoSize , ChartDataModel aoLayer , Category aoCategory ) : base(aoChartSettings, aoSize, aoLayer, aoCategory)
	{
	}

	public override void Prepare()
	{
	    base.Prepare();

		// Nothing is drawn without series, with an empty area or with a zero total; the total
		// check also keeps the first height share from dividing by zero.
		if (m_oLayer.SeriesList.Count > 0 && m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 && m_oCategory.Total != 0)
		{
		    FunnelSlice[] aoValues = new FunnelSlice[m_oLayer.SeriesList.Count];
		    int iCount = 0;

		    for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
		    {
		        Series oSeries = m_oLayer.SeriesList[i];
		        double lfVal = m_oLayer.Data[m_oCategory.Index, oSeries.Index];

		        // NaN and zero values get no slice; aoValues keeps the rest in series order,
		        // packed into the first iCount entries.
		        if (!double.IsNaN(lfVal) && lfVal != 0)
		        {
                    aoValues[iCount] = new FunnelSlice(i, lfVal);
		            iCount++;
		        }
		    }

		    // Gaps come out of the drawable height. Example: height 200, three slices and gap 5
		    // leave 190.
		    double lfTotalHeight = m_oGraphArea.Height - ((m_oChart.Element.Gap > 0 && iCount > 1) ? (iCount - 1) * m_oChart.Element.Gap : 0);
		    FunnelSlice[] aoSortedValues = new FunnelSlice[iCount];
		    Array.Copy(aoValues, 0, aoSortedValues, 0, iCount);
		    Array.Sort(aoSortedValues, valueComparison);

		    // MinHeight is capped at the total height divided by the full series count, zero
		    // values included. Example: 190 over 4 series caps it at 47.5.
		    double lfMinHeight = (m_oChart.ChartSpecific.Pyramid.MinHeight > lfTotalHeight/m_oLayer.SeriesList.Count) ? lfTotalHeight/m_oLayer.SeriesList.Count : m_oChart.ChartSpecific.Pyramid.MinHeight;

		    double[] heights = new double[m_oLayer.SeriesList.Count];
		    double lfTotal = m_oCategory.Total;
		    double lfRemainingHeight = lfTotalHeight;
		    // Smallest values go first. Each share is taken from what remains, so height added by
		    // the MinHeight clamp comes out of the larger slices. Example with total 100,
		    // remaining 190 and values 10, 30, 60: 19, then 171*30/90 = 57, then 114*60/60 = 114.
		    for (int i = 0; i < iCount; i++)
		    {
		        double lfVal = aoSortedValues[i].Value;
		        if (!double.IsNaN(lfVal) && lfVal != 0)
		        {
		            heights[aoSortedValues[i].Index] = lfRemainingHeight*Math.Abs(lfVal)/lfTotal;
		            if (heights[aoSortedValues[i].Index] < lfMinHeight)
		            {
		                heights[aoSortedValues[i].Index] = lfMinHeight;
		            }
		            lfTotal -= lfVal;
		            lfRemainingHeight -= heights[aoSortedValues[i].Index];
		        }
		    }

		    // Half the width lost per unit of height, so a slope running the full height closes
		    // the base width to a point. Example: width 100 and height 200 give 0.25.
		    double lfSlope = ((double)m_oGraphArea.Width/(2*m_oGraphArea.Height));

		    // The entries are left edge, base y, right edge and a copy of base y, in graph-area
		    // coordinates starting at the bottom.
		    double[] aoBounds = new double[4] { 0, m_oGraphArea.Height, m_oGraphArea.Width, m_oGraphArea.Height };
            // Slices stack in series order, not sorted order, so the first nonzero series forms
            // the base.
            for (int i = 0; i < iCount; i++)
			{
                Series oSeries = m_oLayer.SeriesList[aoValues[i].Index];
			    double lfVal = aoValues[i].Value;
				double lfCurrentHeight;

                if (!double.IsNaN(lfVal) && lfVal != 0)
                {
			        lfCurrentHeight = heights[aoValues[i].Index];
                    if (lfCurrentHeight != 0)
                    {
                        // Example: a 19 pixel slice at slope 0.25 narrows by 9.5, which is 4.75 on
                        // each side.
                        double lfCurrentWidth = 2 * lfCurrentHeight * lfSlope;
                        double lfCurrentTopWidth = aoBounds[2] - aoBounds[0] - lfCurrentWidth;

                        // The rectangle spans the current bounds, with coordinates truncated to
                        // int; the top edge is narrower by the slice's width loss.
                        TrapeziumShapeParameters oParameters = new TrapeziumShapeParameters(new Rectangle((int)aoBounds[0], (int)(aoBounds[1] - lfCurrentHeight), (int)(aoBounds[2] - aoBounds[0]), (int)lfCurrentHeight), lfCurrentTopWidth, false, false, new Rectangle(0, 0, 0, 0));

                        if (oParameters != null)
                        {
                            ShapeArea oRegion = new ShapeArea(oSeries.Fill, oParameters);
                            AppendChild(oRegion);
                            // Shapes are built relative to the graph area and drawn offset by its
                            // top-left corner.
                            oRegion.Draw(new Point(m_oGraphArea.X, m_oGraphArea.Y));

                            oRegion.BindCategorySeries(m_oCategory, oSeries);
                        }

                        aoBounds[0] += lfCurrentWidth / 2;
                        aoBounds[1] -= lfCurrentHeight;
                        aoBounds[2] -= lfCurrentWidth / 2;
                        aoBounds[3] -= lfCurrentHeight;

                        if (m_oChart.Element.Gap > 0)
                        {
                            // The gap also narrows the bounds along the slope, so the sides stay
                            // on one straight line across it.
                            double lfGap = 2*m_oChart.Element.Gap*lfSlope;
                            aoBounds[0] += lfGap / 2;
                            aoBounds[1] -= m_oChart.Element.Gap;
                            aoBounds[2] -= lfGap / 2;
                            aoBounds[3] -= m_oChart.Element.Gap;
                        }
                    }
			    }
			}

            if (m_oChart.Element.ShowValues)
			{
                // Bounds restart at the base and repeat the same walk, so each label gets its
                // slice's bounding box; the labels are appended after every shape.
                aoBounds = new double[4] { 0, m_oGraphArea.Height, m_oGraphArea.Width, m_oGraphArea.Height };
                for (int i = 0; i < iCount; i++)
                {
                    Series oSeries = m_oLayer.SeriesList[aoValues[i].Index];
                    double lfVal = aoValues[i].Value;

                    if (!double.IsNaN(lfVal) && lfVal != 0)
                    {
                        double lfCurrentHeight = heights[aoValues[i].Index];
                        if (lfCurrentHeight != 0)
                        {
                            double lfCurrentWidth = 2 * lfCurrentHeight * lfSlope;

                            // This rectangle already includes the graph-area offset, unlike the
                            // shape rectangle.
                            Rectangle oRect = new Rectangle((int)aoBounds[0] + m_oGraphArea.X, (int)(aoBounds[1] - lfCurrentHeight + m_oGraphArea.Y), (int)(aoBounds[2] - aoBounds[0]), (int)lfCurrentHeight);

                            DataPoint oDataPoint = m_oLayer.Data[m_oCategory, oSeries];

                            // A point's ShowLabel can still suppress its label even when
                            // ShowValues is on.
                            if (oDataPoint.ShowLabel)
                            {
                                RotatedText oLabel = m_oLayer.CreateLabel(m_oCategory, oSeries);

                                AppendChild(oLabel);
                                oLabel.Size = oRect.Size;
                                oLabel.Draw(oRect.Location);
                            }

                            aoBounds[0] += lfCurrentWidth / 2;
                            aoBounds[1] -= lfCurrentHeight;
                            aoBounds[2] -= lfCurrentWidth / 2;
                            aoBounds[3] -= lfCurrentHeight;

                            if (m_oChart.Element.Gap > 0)
                            {
                                double lfGap = 2 * m_oChart.Element.Gap * lfSlope;
                                aoBounds[0] += lfGap / 2;
                                aoBounds[1] -= m_oChart.Element.Gap;
                                aoBounds[2] -= lfGap / 2;
                                aoBounds[3] -= m_oChart.Element.Gap;
                            }
                        }
                    }
                }
			}
		}
	}

	/// <summary>
	/// Same ascending-by-Value comparison as in PieRenderer.
	/// </summary>
	private static int CompareByValue ( FunnelSlice aoDataPoint , FunnelSlice aoDataPoint2 )
	{
		// NaN values are filtered out before sorting, so these three branches give a consistent
		// order.
		if (aoDataPoint.Value < aoDataPoint2.Value)
			return -1;
		else if (aoDataPoint.Value == aoDataPoint2.Value)
			return 0;
		else
			return 1;
	}
}
