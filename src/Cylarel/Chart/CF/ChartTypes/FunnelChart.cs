/*
 * Lays out and draws a funnel for one category, turning each series value that is neither zero nor
 * NaN into a trapezium stacked top to bottom in the graph area. Prepare first compacts those
 * values. In Height mode each segment's height is proportional to its value, with a lower limit;
 * other modes give equal heights and take each bottom width from the next value, scaled against
 * the first. One cursor of left, right and top coordinates narrows after every segment so that
 * neighbouring sides line up, and the last segment may end in a trunk rectangle. Segments are
 * appended and drawn first, and labels after all of them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Shapes;
using Cylarel.Chart.CF.UI;

namespace Cylarel.Chart.CF.ChartTypes
{
	/// <summary>
	/// Funnel graph for single category.
	/// </summary>
	/// <seealso cref="SingleCategoryChart"/>
	internal class FunnelChart : SingleCategoryChart
	{
		/// <summary>
		/// General constructor
		/// </summary>
		/// <param name="aoChart">settings</param>
		/// <param name="aoSize">size</param>
		/// <param name="aoLayer">layer</param>
		/// <param name="aoCategory">category</param>
		public FunnelChart(ChartSettings aoChart, Size aoSize, Layer aoLayer, Category aoCategory)
			:base(aoChart, aoSize, aoLayer, aoCategory)
		{

		}
		
		#region Methods
		public override void Prepare()
		{																															
			base.Prepare();  
			// Nothing is drawn when there are no series, the graph area is empty or the category
			// total is zero, which also keeps the later divisions by Total and by area height away
			// from zero.
			if(m_oLayer.SeriesList.Count > 0 &&
				m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 &&
                m_oCategory.Total != 0)
			{
                // Compacts the usable values to the front of aoOrig: a zero or NaN entry is
                // written at slot iNonZeroCount, but the counter does not move, so the next series
                // overwrites it. Each entry keeps its SeriesList position as Index.
                int iNonZeroCount = 0;
                IndexedValue[] aoOrig = new IndexedValue[m_oLayer.SeriesList.Count];
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Dimension oDimension = m_oLayer.SeriesList[i];
                    aoOrig[iNonZeroCount] = new IndexedValue(i, m_oLayer.Data[m_oCategory.Index, oDimension.Index]);
                    if (double.IsNaN(aoOrig[iNonZeroCount].Value) || aoOrig[iNonZeroCount].Value == 0) continue;
                    iNonZeroCount++;
                }

                if (iNonZeroCount > 0)
                {
                    IndexedValue[] aoCopy = new IndexedValue[iNonZeroCount];
                    Array.Copy(aoOrig, 0, aoCopy, 0, iNonZeroCount);

                    // Height left for segments after one gap between each neighbouring pair: area
                    // height 200, gap 5 and 3 non-zero values give 190.
                    double dbTotalHeight = (double)m_oGraphArea.Height - (m_oChart.Element.Gap > 0 && iNonZeroCount > 1 ? (iNonZeroCount - 1) * m_oChart.Element.Gap : 0);

					// "small-to-bottom" align
					Array.Sort(aoCopy, delegate(IndexedValue aoX, IndexedValue aoY) {return aoX.Value < aoY.Value ? -1 : (aoX.Value == aoY.Value ? 0 : 1); });
                    // The minimum is capped at an even share over all series, zero ones included:
                    // 190 over 4 series caps it at 47.5.
                    double dbMinHeight = m_oChart.ChartSpecific.Funnel.MinHeight > dbTotalHeight / m_oLayer.SeriesList.Count ? dbTotalHeight / m_oLayer.SeriesList.Count : m_oChart.ChartSpecific.Funnel.MinHeight;
                    // Indexed by series position, so zero or NaN series keep a height of 0.
                    double[] adbHeights = new double[m_oLayer.SeriesList.Count];
                    double dbSum = m_oCategory.Total;
                    double dbFreeHeight = dbTotalHeight;
                    // Walks from the smallest value to the largest. Each value gets its share of
                    // the height still free, measured against the sum still unassigned, and never
                    // less than dbMinHeight. With height 100, values 10, 30, 60 and a minimum of 20,
                    // the heights are 20, 26.7 and 53.3, which still add up to 100.
                    for (int i = 0; i < iNonZeroCount; i++)
                    {
                        double dbValue = aoCopy[i].Value;
                        if (double.IsNaN(dbValue) || dbValue == 0)
                            continue;


                        adbHeights[aoCopy[i].Index] = dbFreeHeight * Math.Abs(dbValue) / dbSum;
                        if (adbHeights[aoCopy[i].Index] < dbMinHeight)
                            adbHeights[aoCopy[i].Index] = dbMinHeight;

                        dbSum -= dbValue;
                        dbFreeHeight -= adbHeights[aoCopy[i].Index];
                    }

                    // Copies the compacted values back in series order, so from here aoOrig holds
                    // only the non-zero values, in SeriesList order unless Value mode re-sorts
                    // them below.
                    Array.Copy(aoOrig, 0, aoCopy, 0, iNonZeroCount);
                    aoOrig = aoCopy;

                    int iCount = iNonZeroCount;

					if(m_oChart.ChartSpecific.Funnel.Type == FunnelType.Value)
					{
						// Value mode orders the segments by the comparison that IndexedValue
						// itself provides; other modes keep series order.
						Array.Sort(aoOrig, new IndexedValue(0, 0));
					}
					
					double dbAreaHeight = m_oGraphArea.Height;
					// Slope for Height mode: a segment of height h narrows by 2*h*dbRate. Width
					// 300 and height 200 give 0.75, so a 40-high segment loses 60, 30 per side.
					double dbRate = m_oGraphArea.Width / (2 * dbAreaHeight);

					// adbCoordsY is the same array as adbCoordsX. Indices 0 and 2 hold the current
					// left and right x, and 1 and 3 the current top y, so both names track one
					// cursor that starts at the full-width top edge.
					double[] adbCoordsX = new double[4];
					adbCoordsX[2] = m_oGraphArea.Width;
					double[] adbCoordsY = adbCoordsX;

					// Labels are only collected here and are created after the loop, so every
					// label is appended after all segment regions.
					List<Rectangle> aoLabels = new List<Rectangle>();
					List<int> aoLabelIndices = new List<int>();

					for(int i = 0; i < iCount; i++)
					{
						Series oSeries = m_oLayer.SeriesList[aoOrig[i].Index];
						double dbValue = aoOrig[i].Value;
						if(double.IsNaN(dbValue) || dbValue == 0)
							continue;

						// Height mode uses the proportional heights; any other mode splits
						// dbTotalHeight evenly among the segments.
						double dbHeight = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? adbHeights[aoOrig[i].Index] : dbTotalHeight / iCount;
						
						// dbBottomValue is the value that sets this segment's bottom width, scaled against
						// aoOrig[0]. It comes from the next value, or from the trunk width near
						// the end.
						double dbBottomValue;
						if (i < iCount - 2)
							dbBottomValue = aoOrig[i + 1].Value != 0 ? aoOrig[i + 1].Value : dbValue;
						else if (i == iCount - 2)
						{
							// For the second-last segment the next value is used only if it maps
							// to more than the trunk width; otherwise the bottom is set to the
							// value equivalent to the trunk width.
							if ((aoOrig[i + 1].Value * m_oGraphArea.Width / aoOrig[0].Value) > m_oChart.ChartSpecific.Funnel.TrunkWidth)
								dbBottomValue = aoOrig[i + 1].Value != 0 ? aoOrig[i + 1].Value : dbValue;
							else
								dbBottomValue = m_oChart.ChartSpecific.Funnel.TrunkWidth * aoOrig[0].Value / m_oGraphArea.Width;
						}
						else
						{
							// The last segment's bottom is the smaller of its own value and the
							// trunk-equivalent value.
							dbBottomValue = Math.Min((float)(m_oChart.ChartSpecific.Funnel.TrunkWidth * aoOrig[0].Value / m_oGraphArea.Width), dbValue);
						}

						// Whichever branch ran, the bottom is never narrower than the trunk: with
						// width 300, first value 60 and trunk width 30, any bottom value under 6
						// becomes 6.
						if (dbBottomValue < m_oChart.ChartSpecific.Funnel.TrunkWidth * aoOrig[0].Value / m_oGraphArea.Width)
							dbBottomValue = m_oChart.ChartSpecific.Funnel.TrunkWidth * aoOrig[0].Value / m_oGraphArea.Width;
							

						TrapeziumParameters oShapeParams = null;
						if (i < iCount - 1)
						{
							// Value-mode narrowing is the current top width minus the width of the
							// bottom value. A top of 300 and a bottom value of 30 against a first
							// value of 60 give a 150-wide bottom and a narrowing of 150.
							double dbNarrowing = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? (2 * dbHeight * dbRate) : adbCoordsX[2] - adbCoordsX[0] - m_oGraphArea.Width * Math.Abs(dbBottomValue) / aoOrig[0].Value;
							double dbBottomWidth = adbCoordsX[2] - adbCoordsX[0] - dbNarrowing;
							// Height mode never narrows below the trunk width; once that width is
							// reached, the narrowing shrinks so the bottom equals TrunkWidth.
							if (m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height && dbBottomWidth < m_oChart.ChartSpecific.Funnel.TrunkWidth)
							{
								dbBottomWidth = m_oChart.ChartSpecific.Funnel.TrunkWidth;
								dbNarrowing = adbCoordsX[2] - adbCoordsX[0] - dbBottomWidth;
							}
							oShapeParams = new TrapeziumParameters(new Rectangle((int)adbCoordsX[0], (int)adbCoordsY[1], (int)(adbCoordsX[2] - adbCoordsX[0]), (int)dbHeight), dbBottomWidth, true, false, new Rectangle(0, 0, 0, 0));
							// Half the narrowing comes off each side, which keeps the funnel
							// centred, and the cursor moves down by the segment height.
							adbCoordsX[0] += dbNarrowing / 2.0;
							adbCoordsY[1] += dbHeight;
							adbCoordsX[2] -= dbNarrowing / 2.0;
							adbCoordsY[3] += dbHeight;

							if (m_oChart.Element.Gap > 0)
							{

								// In Height mode the gap narrows along the same slope, so the
								// sides stay straight across it. In other modes the cursor width
								// already equals the bottom-value width, so this narrowing comes
								// to 0 and the next segment starts as wide as this one ended.
								double dbGapNarrowing = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? 2 * m_oChart.Element.Gap * dbRate : adbCoordsX[2] - adbCoordsX[0] - m_oGraphArea.Width * Math.Abs(dbBottomValue) / aoOrig[0].Value;
								adbCoordsX[0] += dbGapNarrowing / 2.0;
								adbCoordsY[1] += m_oChart.Element.Gap;
								adbCoordsX[2] -= dbGapNarrowing / 2.0;
								adbCoordsY[3] += m_oChart.Element.Gap;
							}
						}
						else
						{
							// The last segment narrows to TrunkWidth in Height mode, or to the
							// width of its bottom value otherwise.
							double dbNarrowing = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? adbCoordsX[2] - adbCoordsX[0] - m_oChart.ChartSpecific.Funnel.TrunkWidth : adbCoordsX[2] - adbCoordsX[0] - m_oGraphArea.Width * Math.Abs(dbBottomValue) / aoOrig[0].Value;
							double dbBottomWidth = adbCoordsX[2] - adbCoordsX[0] - dbNarrowing;
							// When the segment is taller than the trunk, the trunk's height is
							// taken from the trapezium and a TrunkWidth by TrunkHeight rectangle
							// is placed centred under its bottom edge. A 50-high segment with
							// trunk height 20 becomes a 30-high trapezium with the trunk 30 below
							// its top.
							if (dbHeight > m_oChart.ChartSpecific.Funnel.TrunkHeight)
							{
								dbHeight -= m_oChart.ChartSpecific.Funnel.TrunkHeight;
								oShapeParams = new TrapeziumParameters(
									new Rectangle((int)adbCoordsX[0], (int)adbCoordsY[1], (int)(adbCoordsX[2] - adbCoordsX[0]), (int)dbHeight),
									dbBottomWidth,
									true,
									true,
									new Rectangle((int)(adbCoordsX[0] + dbNarrowing / 2.0),
									(int)(adbCoordsY[1] + dbHeight),
									m_oChart.ChartSpecific.Funnel.TrunkWidth,
									m_oChart.ChartSpecific.Funnel.TrunkHeight));
							}
							else
							{
								oShapeParams = new TrapeziumParameters(new Rectangle((int)adbCoordsX[0], (int)adbCoordsY[1], (int)(adbCoordsX[2] - adbCoordsX[0]), (int)dbHeight), dbBottomWidth, true, false, new Rectangle(0, 0, 0, 0));
							}
						}

						if (oShapeParams != null)
						{
							FilledRegion oFilledRegion = new FilledRegion(oSeries.Fill, oShapeParams);
							AppendChild(oFilledRegion);
							// Shapes are laid out relative to the graph area, so they are drawn at
							// its origin.
							oFilledRegion.Draw(new Point(m_oGraphArea.X, m_oGraphArea.Y));
							oFilledRegion.SetupDrillDown(m_oCategory, oSeries);

							DataPoint oDataPoint = m_oLayer.Data[m_oCategory, oSeries];

							if(m_oChart.Element.ShowValues && oDataPoint.ShowLabel)
							{
								// Rectangle is a struct, so the Offset below moves only this copy
								// into absolute coordinates and leaves the shape parameters
								// unchanged.
								Rectangle oLabelRect = oShapeParams.Rectangle;
								oLabelRect.Offset(m_oGraphArea.Location);
								aoLabels.Add(oLabelRect);
								aoLabelIndices.Add(aoOrig[i].Index);
							}
						}
					}
			
				
					for(int i = 0; i < aoLabels.Count; i++)
					{
						Rectangle oLabelRect = aoLabels[i];
						Series oSeries = m_oLayer.SeriesList[aoLabelIndices[i]];
						// Each label is sized to fill the bounding rectangle of its segment.
						TextRegion oTextRegion = m_oLayer.CreateElementLabel(m_oCategory, oSeries);
						AppendChild(oTextRegion);
						oTextRegion.Size = oLabelRect.Size;
						oTextRegion.Draw(oLabelRect.Location);
					}
				}

			}		
        }
		#endregion
	}   
}
