/*
 * Lays out a horizontal bar layer one category at a time and, inside each category, one series at
 * a time; each visible value becomes a ShapeArea with drill-down binding and an optional label.
 * Clustered bars (ChartType.Bar) sit one under another and reach from the zero line or the left
 * edge. The stacked types chain segments outward from one baseline, keeping a running value sum
 * and a pixel cursor for each sign. Values are clipped against the value-axis limits, so parts
 * outside them get a smaller or zero width. The sums and cursors are reset after every category.
 */
using System;
using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Draws Bar, Bar100 and BarStacked charts: horizontal bars, clustered or stacked, clipped to the
/// value axis limits, with optional value labels and drill-down areas.
/// </summary>
class BarRenderer : ChartRenderer
{
	/// <summary>
	/// The zero line and the shapes come from ChartRenderer; the bars are laid out in Prepare.
	/// </summary>
	public BarRenderer(ChartSettings oChart, Size oSize, ChartDataModel oLayer, IAxisRegion oCategoryAxis)
		: base(oChart, oSize, oLayer, oCategoryAxis)
	{
	}

	/// <summary>
	/// Prepares this instance.
	/// </summary>
	public override void Prepare()
	{
		//Validation
		if (m_oChart.SeriesList.Count <= 0)
		{
			return;
		}
		m_bIsReady = true;

		ChartTypeProperties loChartTypeProperties = m_oLayer.ChartTypeProperties;
		Size loSize;
		if(loChartTypeProperties.IsStackedChart)
		{
			// Stacked bars all have the same thickness, which is the category slot times MaxWidth:
			// a slot of 100 and MaxWidth 0.8 give 80 pixels.
			loSize = new Size(0, (int)(m_oCategoryAxis.TickLength * m_oChart.ChartSpecific.Column.MaxWidth));
		}
		else
		{
			// Clustered bars share the slot minus the gaps between them: slot 100, Gap 4 and 3
			// series give ceil(92 / 3) = 31, times 0.8 is 24.8, which Convert.ToInt32 rounds to
			// 25.
			loSize = new Size(0, Convert.ToInt32(Math.Ceiling((m_oCategoryAxis.TickLength - m_oChart.Element.Gap * ( m_oLayer.SeriesList.Count - 1))/m_oLayer.SeriesList.Count) * m_oChart.ChartSpecific.Column.MaxWidth)); 
		}

		DrawZeroLine();

		Point loPos = new Point(0, 0);
		// Clustered bars start where the group is centred in its slot, as columns do.
		double ldAmountPos = m_oCategoryAxis.TickLength * (1 - m_oChart.ChartSpecific.Column.MaxWidth) / 2;
		// Gives the pixel X of the zero line when LowScale is negative, and stacked negative
		// segments grow leftward from it: LowScale -10, Width 200 and Scale 40 give 50.
		double ldAmountNegTotal = Math.Abs( m_oLayer.LowScale) * m_Size.Width / m_oLayer.Scale;
		// Stacked positive segments start at the zero line, or at the left edge when the axis has
		// no negative part.
		double ldAmountPosTotal = Math.Abs( m_oLayer.LowScale < 0 ? m_oLayer.LowScale : 0 ) * m_Size.Width / m_oLayer.Scale;
		double ldPositiveSum = 0;
		double ldNegativeSum = 0;
	
		for(int liCategory = 0; liCategory < m_oLayer.CategoryList.Count; liCategory++)
		{
			Category loCategory = m_oLayer.CategoryList[liCategory];
			
			bool bIsFirstNegative = true;

			for(int liSeries = 0; liSeries < m_oLayer.SeriesList.Count; liSeries++)
			{
				Series loSeries = m_oLayer.SeriesList[liSeries];
				double ldAmount = m_oLayer[loCategory, loSeries];
				// A missing value draws nothing and adds nothing to the running sums; in clustered
				// layout its slot stays empty.
				if(Double.IsNaN(ldAmount)) continue;
				
				if (m_oLayer.ChartType == ChartType.Bar)
				{
					if( ldAmount < 0)
					{
						// A negative bar starts at its own value and ends at the zero line:
						// LowScale -10, value -4, Width 200 and Scale 20 give X 60, and with
						// CalcMin 0 the width is 40, so the bar reaches the zero line at 100.
						loPos.X = (int)(Math.Abs( m_oLayer.LowScale - ldAmount) * m_Size.Width / m_oLayer.Scale);
					}
					else
					{
						loPos.X = (int)(Math.Abs( m_oLayer.LowScale < 0 ? m_oLayer.LowScale : 0 ) * m_Size.Width / m_oLayer.Scale);
					}
					loSize.Width = (int)( m_oLayer.ValueAxis.CalcMax < 0 ? Math.Abs(ldAmount - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale : Math.Abs(ldAmount - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale);
					// Bars in a category step to higher Y by series index, and ldAmountPos carries
					// the category offset: height 25, offset 10, Gap 4 and series 2 give Y 68.
					loPos.Y = (int)(liSeries * loSize.Height + ldAmountPos + m_oChart.Element.Gap * liSeries);

					// On an all-negative axis a value above CalcMax lies outside the plot and gets
					// no width.
					if( ldAmount != 0 )
					{
						if (m_oLayer.ValueAxis.IsMinSet)
						{
							if (ldAmount > m_oLayer.ValueAxis.CalcMin && m_oLayer.ValueAxis.CalcMax < 0 && ldAmount > m_oLayer.ValueAxis.CalcMax)
							{
								loSize.Width = 0;
							}
						}
						else if (m_oLayer.ValueAxis.CalcMax < 0 && ldAmount > m_oLayer.ValueAxis.CalcMax )
						{
							loSize.Width = 0;
						}
					}
				}
				else
				{
					// Every series in a category shares one Y, so the segments chain along X:
					// category 2, MaxWidth 0.8 and a slot of 100 give 210.
					loPos.Y = (int)((liCategory + (1 - m_oChart.ChartSpecific.Column.MaxWidth)/2) * m_oCategoryAxis.TickLength);                
					// Each segment starts half a gap later and is a full gap shorter, which leaves
					// Gap pixels between neighbouring segments.
					double ldHalfGap = m_oChart.Element.Gap > 0 ? m_oChart.Element.Gap / 2 : 0;
					double ldFullGap = m_oChart.Element.Gap > 0 ? m_oChart.Element.Gap : 0;
					if( ldAmount < 0)
					{
						// The sum is updated before the tests, so the conditions below compare the
						// new total, and ldNegativeSum - ldAmount is the total before this value.
						ldNegativeSum += ldAmount;
						// An axis that starts above zero has no negative part, so the segment gets
						// no width.
						if(m_oLayer.ValueAxis.CalcMin > 0)
						{
							loSize.Width = 0;
						}
						else if(m_oLayer.ValueAxis.IsMaxSet)
						{
							// If even the new total is at or above CalcMax, the whole stack so far
							// lies above the visible range.
							if(ldNegativeSum < m_oLayer.ValueAxis.CalcMax)
							{
								if(m_oLayer.ValueAxis.IsNegativeMinSet)
								{
									if(ldNegativeSum < m_oLayer.ValueAxis.Min)
									{
										// the running negative sum without the current value
										if(ldNegativeSum - ldAmount< m_oLayer.ValueAxis.Min)
										{
											// The segment begins and ends below Min, so none of it
											// shows.
											loSize.Width = 0;
										}
										else if(ldNegativeSum - ldAmount < m_oLayer.ValueAxis.CalcMax)
										{
											// Only the part from the previous total down to Min
											// shows: previous total -3, value -5 and Min -6 give
											// -3.
											ldAmount = -Math.Abs(ldNegativeSum - ldAmount -m_oLayer.ValueAxis.Min);
											ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
											loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
											loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap);
										}
										else
										{
											// The stack starts above CalcMax, where ldAmountNegTotal
											// stayed at zero, and ends below Min: the part from Min up
											// to CalcMax is drawn.
											ldAmount = m_oLayer.ValueAxis.Min;
											ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
											loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
											loSize.Width = (int)( Math.Abs(ldAmount - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale - ldFullGap );
										}
									}
									else
									{
										if(ldNegativeSum - ldAmount < m_oLayer.ValueAxis.CalcMax)
										{
											ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
											loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
											loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
										}
										else
										{
											// The stack starts above CalcMax, where ldAmountNegTotal
											// stayed at zero: the part from the new total up to
											// CalcMax is drawn.
											ldAmount = ldNegativeSum;
											ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
											loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
											loSize.Width = (int)(Math.Abs(ldAmount - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale - ldFullGap);
										}

									}
								}
								else if(ldNegativeSum < m_oLayer.ValueAxis.CalcMax)
								{
									ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
									loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
									loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
								}
								else
								{
									ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
									loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
									loSize.Width = (int)(Math.Abs(ldAmount - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale - ldFullGap );
								}
							}
							else
							{
								loSize.Width = 0;
							}
						}
						else if(m_oLayer.ValueAxis.IsNegativeMinSet)
						{
							if(ldNegativeSum < m_oLayer.ValueAxis.Min)
							{
								if(ldNegativeSum - ldAmount < m_oLayer.ValueAxis.Min)
								{
									loSize.Width = 0;
								}
								else
								{
									ldAmount = -Math.Abs(ldNegativeSum - ldAmount - m_oLayer.ValueAxis.Min);
									ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
									loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
									loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
								}
							}
							else
							{
								ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
								loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
								loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap);
							}
						}
						else
						{
							ldAmountNegTotal -= Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
							loPos.X = (int)(ldAmountNegTotal + ldHalfGap);
							loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
						}
					}
					else if(m_oLayer.ValueAxis.IsMaxSet)
					{
						// Once the stack has reached CalcMax, the remaining positive values get no
						// width.
						if(ldPositiveSum < m_oLayer.ValueAxis.CalcMax)
						{
							// The value is cut so the stack stops at CalcMax: CalcMax 10, sum 7
							// and value 6 leave 3.
							ldAmount = ldAmount > m_oLayer.ValueAxis.CalcMax ? m_oLayer.ValueAxis.CalcMax:ldAmount;
							if( ldPositiveSum + ldAmount >  m_oLayer.ValueAxis.CalcMax)
							{
								ldAmount -= (ldPositiveSum + ldAmount -  m_oLayer.ValueAxis.CalcMax);
							}
							if(ldPositiveSum > m_oLayer.ValueAxis.CalcMin)
							{
								ldPositiveSum += ldAmount; 
								ldAmountPosTotal += ldAmount * m_Size.Width / m_oLayer.Scale;
								// The cursor moves right by the segment's width, and the segment
								// starts where the cursor was before the move.
								loPos.X = (int)(ldAmountPosTotal - Math.Abs(ldAmount * m_Size.Width / m_oLayer.Scale) + ldHalfGap);
								loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
							}
							else
							{
								ldPositiveSum += ldAmount; 
								// Here and in the branch without a maximum, a stack that crosses
								// CalcMin draws only the part above it: CalcMin 5, previous sum 0
								// and value 8 give 3 units.
								if(ldPositiveSum > m_oLayer.ValueAxis.CalcMin)
								{
									ldAmountPosTotal += Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale;
									loPos.X = (int)(ldAmountPosTotal - Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale + ldHalfGap);
									loSize.Width = (int)(Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale - ldFullGap);
								}
								else
								{
									loSize.Width = 0;
								}
							}
						}
						else
						{
							loSize.Width = 0;
						}
					}
					else if(ldPositiveSum > m_oLayer.ValueAxis.CalcMin)
					{
						ldPositiveSum += ldAmount; 
						ldAmountPosTotal += Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale;
						loPos.X = (int)(ldAmountPosTotal - Math.Abs(ldAmount * m_Size.Width / m_oLayer.Scale) + ldHalfGap);
						loSize.Width = (int)(Math.Abs(ldAmount) * m_Size.Width / m_oLayer.Scale - ldFullGap );
					}
					else
					{
						ldPositiveSum += ldAmount; 
						if(ldPositiveSum > m_oLayer.ValueAxis.CalcMin)
						{
							ldAmountPosTotal += Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale;
							loPos.X = (int)(ldAmountPosTotal - Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale + ldHalfGap);
							loSize.Width = (int)(Math.Abs(ldPositiveSum - m_oLayer.ValueAxis.CalcMin) * m_Size.Width / m_oLayer.Scale - ldFullGap);
						}
						else
						{
							loSize.Width = 0;
						}
					}
				}

				//In stacked charts only the very first zero should be shown
				if(loChartTypeProperties.IsStackedChart)
				{
					// In a stacked bar only the first negative segment of a category is pulled
					// back from the zero line, by half the line's thickness; with integer division
					// a thickness of 3 gives 1.
					if(ldAmount < 0)
					{
						if(bIsFirstNegative)
						{
							bIsFirstNegative = false;
							loSize.Width -= m_oLayer.ValueAxis.ZeroLine.Thickness/2;
						}
					}
				}
				else
				{
					//In non-stacked charts, all zeros should be shown
					if(ldAmount < 0)
					{
						// Each negative clustered bar ends half the zero-line thickness short of
						// that line.
						loSize.Width -= m_oLayer.ValueAxis.ZeroLine.Thickness/2;
					}

				}
				//Show shape only if its visible
				if(loSize.Width > 0)
				{
					ShapeParameters loParams = CreateShape(loSeries, loSize);
					ShapeArea loFilledRegion = new ShapeArea(loSeries.Fill, loParams);
					AppendChild(loFilledRegion);
					loFilledRegion.Draw(loPos);

					//Setup drilldown area
					loFilledRegion.BindCategorySeries(loCategory, loSeries);
				}

				//Element label
				DataPoint loCell = m_oLayer.Data[loCategory, loSeries];
				// The label takes the bar's size and position, and no label is made for a bar that
				// has no width.
				if(m_oChart.Element.ShowValues && loCell.ShowLabel && loSize.Width > 0)
				{
					RotatedText loLabelRegion = m_oLayer.CreateLabel(loCategory, loSeries);
					AppendChild(loLabelRegion);
					loLabelRegion.Size = loSize;
					loLabelRegion.Draw(loPos);
				}
			}//Series loop
			// For the next category the clustered offset moves down one slot, and the stacked
			// cursors and sums restart at their baselines.
			ldAmountPos += m_oCategoryAxis.TickLength;

			ldAmountNegTotal = Math.Abs(m_oLayer.LowScale) * m_Size.Width / m_oLayer.Scale;
			ldAmountPosTotal = Math.Abs(m_oLayer.LowScale < 0 ? m_oLayer.LowScale : 0) * m_Size.Width / m_oLayer.Scale;
			ldPositiveSum = 0;
			ldNegativeSum = 0;
		}//Category loop
	}
}
