/*
 * Lays out a vertical column layer one category at a time and, inside each category, one series at
 * a time; each visible value becomes a ShapeArea with drill-down binding and an optional value
 * label. Clustered columns (ChartType.Column) stand side by side and grow from the zero line. The
 * stacked types pile segments up from one pixel cursor and down from another, keeping running
 * value sums that clip the stack against the value-axis limits. Pixel Y grows downward: the
 * baseline sits near Height, and positive segments move their cursor toward 0.
 */
using System;
using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Draws Column, Column100 and ColumnStacked charts.
/// </summary>
class ColumnRenderer : ChartRenderer
{
	/// <summary>
	/// The zero line and the shapes come from the base renderer; the columns are laid out in
	/// Prepare.
	/// </summary>
	public ColumnRenderer( ChartSettings chart, Size size, ChartDataModel layer, IAxisRegion axis )
		: base( chart, size, layer, axis )
	{
	}

	public override void Prepare()
	{
		if (m_oChart.SeriesList.Count > 0)
		{
			m_bIsReady = true;

			ChartTypeProperties oProp = m_oLayer.ChartTypeProperties;

			Size oRectSize;

			if (oProp.IsStackedChart)
			{
				// Stacked columns all have the same width: a slot of 100 and MaxWidth 0.8 give 80
				// pixels.
				oRectSize = new Size(Convert.ToInt32(Math.Ceiling(m_oCategoryAxis.TickLength*m_oChart.ChartSpecific.Column.MaxWidth)), 0);
			}
			else
			{
				// Clustered columns share the slot minus the gaps between them: slot 100, Gap 4
				// and 3 series give 92 / 3 * 0.8 = 24.53, rounded up to 25.
				oRectSize = new Size(Convert.ToInt32(Math.Ceiling(((m_oCategoryAxis.TickLength - m_oChart.Element.Gap*(m_oLayer.SeriesList.Count - 1))/m_oLayer.SeriesList.Count)*m_oChart.ChartSpecific.Column.MaxWidth)), 0);
			}
			DrawZeroLine();

			Point oCurrentPoint = new Point(0, 0);

			// This left offset centres the group in its slot: slot 100 and MaxWidth 0.8 give 10.
			double lfCurrentCoordinate = Convert.ToDouble(m_oCategoryAxis.TickLength*((1 - m_oChart.ChartSpecific.Column.MaxWidth)/2.0));
			// Gives the pixel Y of the baseline for positive values, which is the zero line when
			// LowScale is negative and the bottom edge otherwise: Height 200, LowScale -10 and
			// Scale 40 give 150.
			double lfCurPos = m_Size.Height + (m_oLayer.LowScale < 0 ? m_oLayer.LowScale : 0)*m_Size.Height/m_oLayer.Scale;
			// This is the baseline for negative values; when LowScale is negative it is also the
			// zero line.
			double lfCurNeg = m_Size.Height + (m_oLayer.LowScale)*m_Size.Height/m_oLayer.Scale;

			// These are the running value sums of the stack in data units; lfCurPos and lfCurNeg
			// are their pixel cursors.
			double lfCurrentPos = 0, lfCurrentNeg = 0; //used for stackedchart

			for (int liCategory = 0; liCategory < m_oLayer.CategoryList.Count; liCategory++)
			{
				Category oCategory = m_oLayer.CategoryList[liCategory];

				// Reset for each category, so that only the first negative stacked segment is
				// moved off the zero line.
				bool bIsFirstNegative = true;
				bool bShortenPositive = true;

				for (int liSeries = 0; liSeries < m_oLayer.SeriesList.Count; liSeries++)
				{
					Series oSeries = m_oLayer.SeriesList[liSeries];

					double lfTempValue = m_oLayer[oCategory, oSeries];

					// A missing value draws nothing and leaves the sums and cursors unchanged.
					if (!double.IsNaN(lfTempValue))
					{
						if (m_oLayer.ChartType == ChartType.Column)
						{
							// The height is the distance to CalcMin in pixels, or to CalcMax on an
							// all-negative axis: value 20, CalcMin 0, Height 200 and Scale 40 give
							// 100.
							oRectSize.Height = lfTempValue < 0 ? (int)(((m_oLayer.ValueAxis.CalcMax < 0) ? Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) : Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMin))*m_Size.Height/m_oLayer.Scale) : (int)(((m_oLayer.ValueAxis.CalcMax < 0) ? Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) : Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMin))*m_Size.Height/m_oLayer.Scale);
							// Negative columns hang from the zero line, while positive ones end on
							// the baseline with their top at the baseline minus the height: 150 -
							// 100 = 50.
							oCurrentPoint.Y = (int)(lfTempValue < 0 ? m_Size.Height + (m_oLayer.LowScale)*m_Size.Height/m_oLayer.Scale : m_Size.Height + (m_oLayer.LowScale < 0 ? (m_oLayer.LowScale) : 0)*m_Size.Height/m_oLayer.Scale - oRectSize.Height);
							oCurrentPoint.X = (int)(liSeries*oRectSize.Width + lfCurrentCoordinate + m_oChart.Element.Gap*liSeries);

							// On an all-negative axis a value above CalcMax lies outside the plot
							// and gets no height.
							if (lfTempValue != 0)
							{
								if (m_oLayer.ValueAxis.IsMinSet)
								{
									if (lfTempValue > m_oLayer.ValueAxis.CalcMin && m_oLayer.ValueAxis.CalcMax < 0)
									{
										if (lfTempValue > m_oLayer.ValueAxis.CalcMax)
										{
											oRectSize.Height = 0;
										}
									}
								}
								else
								{
									if (m_oLayer.ValueAxis.CalcMax < 0)
									{
										if (lfTempValue > m_oLayer.ValueAxis.CalcMax)
										{
											oRectSize.Height = 0;
										}
									}
								}
							}

						}
						else
						{
							// Every stacked segment in a category shares one X: category 2,
							// MaxWidth 0.8 and a slot of 100 give 210.
							oCurrentPoint.X = (int)((liCategory + (1 - m_oChart.ChartSpecific.Column.MaxWidth)/2.0)*m_oCategoryAxis.TickLength);

							// Each segment gets half a gap added at its start and a full gap taken
							// from its height, so neighbouring segments stay Gap pixels apart.
							double lfHalfGap = m_oChart.Element.Gap > 0 ? m_oChart.Element.Gap/2.0 : 0;
							double lfFullGap = m_oChart.Element.Gap > 0 ? m_oChart.Element.Gap : 0;

							#region "lfTempValue < 0"
							if (lfTempValue < 0)
							{
								// An axis that starts above zero has no negative part, but the sum
								// still grows so that later values stack on the right total.
								if (m_oLayer.ValueAxis.CalcMin > 0)
								{
									lfCurrentNeg += lfTempValue;
									oRectSize.Height = 0;
								}
								else if (m_oLayer.ValueAxis.IsMaxSet)
								{
									// The tests compare the new total lfCurrentNeg + lfTempValue
									// and the previous total lfCurrentNeg; when the new total is
									// not below CalcMax the segment gets no height.
									if (lfCurrentNeg + lfTempValue < m_oLayer.ValueAxis.CalcMax)
									{
										if (m_oLayer.ValueAxis.IsNegativeMinSet)
										{
											if (lfCurrentNeg + lfTempValue < m_oLayer.ValueAxis.Min)
											{
												// The previous total is already below Min, so the
												// whole segment lies below the plot.
												if (lfCurrentNeg < m_oLayer.ValueAxis.Min)
												{
													lfCurrentNeg += lfTempValue;
													oRectSize.Height = 0;
												}
												else if (lfCurrentNeg < m_oLayer.ValueAxis.CalcMax)
												{
													lfCurrentNeg += lfTempValue;
													// After the sum update, lfCurrentNeg - lfTempValue
													// is the previous total, so only the part from it
													// down to Min is kept: previous total -3, value -5
													// and Min -6 give -3.
													lfTempValue = -Math.Abs(lfCurrentNeg - lfTempValue - m_oLayer.ValueAxis.Min);
													lfCurNeg -= lfTempValue*m_Size.Height/m_oLayer.Scale;
													oRectSize.Height = (int)(Math.Abs(lfTempValue)*m_Size.Height/m_oLayer.Scale - lfFullGap);
													oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
												}
												else
												{
													// The stack starts above CalcMax, where lfCurNeg stayed at
													// the zero line, and ends below Min: the visible part spans
													// CalcMax down to Min.
													lfCurrentNeg += lfTempValue;
													lfTempValue = m_oLayer.ValueAxis.Min;
													lfCurNeg -= lfTempValue*m_Size.Height/m_oLayer.Scale;
													oRectSize.Height = (int)(Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale - lfFullGap);
													oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
												}
											}
											else if (lfCurrentNeg < m_oLayer.ValueAxis.CalcMax)
											{
												lfCurrentNeg += lfTempValue;
												// The negative cursor moves down by the segment, and
												// the segment's top sits where the cursor was:
												// cursor 150, value -10, Height 200 and Scale 40
												// give 200 with the top at 150.
												lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
												oRectSize.Height = (int)(Math.Abs(lfTempValue)*m_Size.Height/m_oLayer.Scale - lfFullGap);
												oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
											}
											else
											{
												// The stack starts above CalcMax, where lfCurNeg stayed at the
												// zero line; the visible part spans CalcMax down to the new sum.
												lfCurrentNeg += lfTempValue;
												lfTempValue = lfCurrentNeg;
												lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
												oRectSize.Height = (int)(Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale - lfFullGap);
												oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
											}
										}
										else if (lfCurrentNeg > m_oLayer.ValueAxis.CalcMax)
										{
											// As with a negative minimum set, only CalcMax down to the new sum shows.
											lfCurrentNeg += lfTempValue;
											lfTempValue = lfCurrentNeg;
											lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
											oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
											oRectSize.Height = (int)(Math.Abs(lfTempValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Height / m_oLayer.Scale - lfFullGap);
										}
										else
										{
											lfCurrentNeg += lfTempValue;
											lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
											oRectSize.Height = (int)(Math.Abs(lfTempValue)*m_Size.Height/m_oLayer.Scale - lfFullGap);
											oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
										}
									}
									else
									{
										// The whole stack so far lies above CalcMax, so none of
										// this segment shows.
										lfCurrentNeg += lfTempValue;
										oRectSize.Height = 0;
									}
								}
								else if (m_oLayer.ValueAxis.IsNegativeMinSet)
								{
									if (lfCurrentNeg + lfTempValue < m_oLayer.ValueAxis.Min)
									{
										if (lfCurrentNeg < m_oLayer.ValueAxis.Min)
										{
											lfCurrentNeg += lfTempValue;
											oRectSize.Height = 0;
										}
										else
										{
											lfCurrentNeg += lfTempValue;
											lfTempValue = -Math.Abs(lfCurrentNeg - lfTempValue - m_oLayer.ValueAxis.Min);
											lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
											oRectSize.Height = (int)(Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale - lfFullGap);
											oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
										}
									}
									else
									{
										lfCurrentNeg += lfTempValue;
										lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
										oRectSize.Height = (int)(Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale - lfFullGap);
										oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
									}
								}
								else
								{
									lfCurrentNeg += lfTempValue;
									lfCurNeg -= lfTempValue * m_Size.Height / m_oLayer.Scale;
									oRectSize.Height = (int)(Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale - lfFullGap);
									oCurrentPoint.Y = (int)(lfCurNeg - Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale + lfHalfGap);
								}
							}
							#endregion
							#region "lfTempValue >= 0"
							else
							{
								if (m_oLayer.ValueAxis.IsMaxSet)
								{
									// Once the stack has reached CalcMax, the remaining positive
									// values get no height.
									if (lfCurrentPos < m_oLayer.ValueAxis.CalcMax)
									{
										// The value is cut so the stack ends at CalcMax: CalcMax
										// 10, sum 7 and value 6 leave 3.
										lfTempValue = (lfTempValue > m_oLayer.ValueAxis.CalcMax ? m_oLayer.ValueAxis.CalcMax : lfTempValue);

										if (lfCurrentPos + lfTempValue > m_oLayer.ValueAxis.CalcMax)
										{
											lfTempValue -= (lfCurrentPos + lfTempValue - m_oLayer.ValueAxis.CalcMax);
										}

										if (lfCurrentPos > m_oLayer.ValueAxis.CalcMin)
										{
											lfCurrentPos += lfTempValue;
											// The positive cursor moves up by the segment and
											// marks the segment's new top: cursor 150, value 10,
											// Height 200 and Scale 40 give 100.
											lfCurPos -= Math.Abs(lfTempValue)*m_Size.Height/m_oLayer.Scale;
											oRectSize.Height = (int)(lfTempValue* m_Size.Height / m_oLayer.Scale  - lfFullGap);
											oCurrentPoint.Y = (int)(lfCurPos + lfHalfGap);
										}
										else
										{
											lfCurrentPos += lfTempValue;
											// When the stack crosses CalcMin only the part above
											// it is drawn: CalcMin 5, previous sum 0 and value 8
											// give 3 units.
											if (lfCurrentPos > m_oLayer.ValueAxis.CalcMin)
											{
												lfCurPos -= Math.Abs(lfCurrentPos - m_oLayer.ValueAxis.CalcMin) * m_Size.Height / m_oLayer.Scale;
												oRectSize.Height = (int)(Math.Abs(lfCurrentPos - m_oLayer.ValueAxis.CalcMin) * m_Size.Height / m_oLayer.Scale - lfFullGap);
												oCurrentPoint.Y = (int)(lfCurPos + lfHalfGap);                                                    
											}
											else
											{
												oRectSize.Height = 0;
											}
										}
									}
									else
									{
										oRectSize.Height = 0;
									}
								}
								else
								{
									if (lfCurrentPos > m_oLayer.ValueAxis.CalcMin)
									{
										lfCurrentPos += lfTempValue;
										lfCurPos -= Math.Abs(lfTempValue) * m_Size.Height / m_oLayer.Scale;
										oRectSize.Height = (int)(lfTempValue * m_Size.Height / m_oLayer.Scale - lfFullGap);
										oCurrentPoint.Y = (int)(lfCurPos + lfHalfGap);
									}
									else
									{
										lfCurrentPos += lfTempValue;
										if (lfCurrentPos > m_oLayer.ValueAxis.CalcMin)
										{
											lfCurPos -= Math.Abs(lfCurrentPos - m_oLayer.ValueAxis.CalcMin) * m_Size.Height / m_oLayer.Scale;
											oRectSize.Height = (int)(Math.Abs(lfCurrentPos - m_oLayer.ValueAxis.CalcMin) * m_Size.Height / m_oLayer.Scale - lfFullGap);
											oCurrentPoint.Y = (int)(lfCurPos + lfHalfGap);
										}
										else
										{
											oRectSize.Height = 0;
										}
									}
								}
							}
							#endregion
						}

						if (oProp.IsStackedChart)
						{
							// Only the first negative segment of a category moves down and shrinks
							// by half the zero-line thickness; a thickness of 3 gives 1.
							if (lfTempValue < 0 && bIsFirstNegative)
							{
								bIsFirstNegative = false;
								oCurrentPoint.Y += m_oLayer.ValueAxis.ZeroLine.Thickness/2;
								oRectSize.Height -= m_oLayer.ValueAxis.ZeroLine.Thickness/2;
							}
							else if (lfTempValue > 0)
							{
								// bShortenPositive stays true in this loop, so every positive
								// stacked segment loses half the zero-line thickness; its top
								// stays put and its bottom moves up.
								if (bShortenPositive)
								{
									oRectSize.Height -= m_oLayer.ValueAxis.ZeroLine.Thickness/2;
								}
							}
						}
						else
						{
							// Negative clustered columns start half the zero-line thickness below
							// that line, and every clustered column is shortened by the same
							// amount.
							if (lfTempValue < 0)
							{
								oCurrentPoint.Y += m_oLayer.ValueAxis.ZeroLine.Thickness/2;
							}

							oRectSize.Height -= m_oLayer.ValueAxis.ZeroLine.Thickness/2;
						}

						// Clipping and the zero-line adjustment can leave a height of zero or
						// less, and then nothing is drawn.
						if (oRectSize.Height > 0)
						{
							ShapeParameters oParameters = CreateShape(oSeries, oRectSize);

							ShapeArea oRegion = new ShapeArea(oSeries.Fill, oParameters);
							AppendChild(oRegion);
							oRegion.Draw(oCurrentPoint);

							oRegion.BindCategorySeries(oCategory, oSeries);
						}

						DataPoint oDataPoint = m_oLayer.Data[oCategory, oSeries];
						// The label takes the column's size and position, and no label is made for
						// a column that has no height.
						if (m_oChart.Element.ShowValues && oDataPoint.ShowLabel && oRectSize.Height > 0)
						{
							RotatedText oTextRegion = m_oLayer.CreateLabel(oCategory, oSeries);

							AppendChild(oTextRegion);
							oTextRegion.Size = oRectSize;
							oTextRegion.Draw(oCurrentPoint);
						}
					}
				}

				// For the next category the clustered offset moves right one slot, and the stacked
				// cursors and sums restart at their baselines.
				lfCurrentCoordinate += m_oCategoryAxis.TickLength;
				lfCurPos = m_Size.Height + (m_oLayer.LowScale < 0 ? m_oLayer.LowScale : 0) * m_Size.Height / m_oLayer.Scale;
				lfCurNeg = m_Size.Height + (m_oLayer.LowScale) * m_Size.Height / m_oLayer.Scale;
				lfCurrentNeg = 0;
				lfCurrentPos = 0;
			}
		}
	}
}
