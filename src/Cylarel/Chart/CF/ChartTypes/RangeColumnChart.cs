/*
 * Draws range columns: series are read in pairs, and within each category every pair becomes one
 * bar spanning from the smaller to the larger of its two values. Bars of a category are placed
 * side by side within one tick of the category axis and separated by the element gap. Both the
 * bar's drill-down and its optional label refer to the pair's first series, and the label gets
 * both series.
 */
using System;
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.ChartTypes
{
    internal class RangeColumnChart : ChartBase
    {

        public RangeColumnChart(ChartSettings aoChart, Size aoSize, Layer aoLayer, IAxisRegion aoCategoryAxis)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis)
        {
        }

		override public void Prepare()
		{								
			// A range needs at least two series; m_bIsReady is set only when this holds.
			if( m_oLayer.SeriesList.Count > 1 )
			{
				//Initialize the area.
				m_bIsReady = true;

				int liCountPerCategory = m_oLayer.SeriesList.Count/2;

				// Bar width is one pair's share of the tick length after the gaps, scaled by
				// MaxWidth and rounded up; e.g. tick 100, gap 4, 2 pairs, MaxWidth 0.8 give
				// (100-4)/2*0.8 = 38.4, so 39.
				Size oSize = new Size( Convert.ToInt32( Math.Ceiling( (m_oCategoryAxis.TickLength - m_oChart.Element.Gap*(liCountPerCategory-1))/liCountPerCategory * m_oChart.ChartSpecific.Column.MaxWidth)), 0);

				this.DrawZeroLine();

				// Initializing the starting point
				Point oPoint = new Point(0, 0);
										
				// Centres the group of bars in the tick; e.g. tick 100 and MaxWidth 0.8 start the
				// first bar at 10.
				double ldCategoryOffset = m_oCategoryAxis.TickLength * ( 1 - m_oChart.ChartSpecific.Column.MaxWidth ) / 2;
																
				for ( int i = 0; i < m_oLayer.CategoryList.Count; i++)
				{										
					for ( int j = 0; j < m_oLayer.SeriesList.Count; j += 2 )
					{
						// With an odd number of series, the last one has no partner and is
						// skipped.
						if ( j + 1 < m_oLayer.SeriesList.Count )
						{
							Category loCategory  = m_oLayer.CategoryList[i];
														
							Series loSeries = m_oLayer.SeriesList[j];
							Series loSeriesNext = m_oLayer.SeriesList[j+1];
						
							double ldValueY = m_oLayer[loCategory, loSeries];
							double ldValueYNext = m_oLayer[loCategory, loSeriesNext];

							// area calculations done
							if ( !double.IsNaN( ldValueY ) && !double.IsNaN( ldValueYNext ) && (ldValueY != 0 || ldValueYNext != 0 ) )
							{
								// A pair is skipped when either value is NaN or both are zero.
								double ldValueMin = Math.Min(ldValueY, ldValueYNext);
								// The top is taken from the larger value and the height from the
								// difference; e.g. a height of 200, LowScale 0, Scale 100 and
								// values 20 and 60 give Y = 80 and height 80.
								double ldValueMax = Math.Max(ldValueY, ldValueYNext);

								// Getting the position on the Y-Axis
								oPoint.Y = (int)(m_Size.Height - (ldValueMax - m_oLayer.LowScale) *m_Size.Height / m_oLayer.Scale);
								oSize.Height	= (int)(Math.Abs(ldValueMax - ldValueMin)*m_Size.Height / m_oLayer.Scale); // the normal height
					
								// Getting the position on the X-Axis.
								oPoint.X = (int)( j == 0 ? ldCategoryOffset + j*oSize.Width/2 : ldCategoryOffset + j*oSize.Width/2 + m_oChart.Element.Gap*j/2 );
																						
								// Drawing the rectangle
								ShapeParameters loParams = this.GetShapeParameters(loSeries, oSize);
								// X was set from j/2, the pair's index; e.g. with offset 10, width
								// 39 and gap 4, the pair at j = 2 starts at 10 + 39 + 4 = 53.
								FilledRegion loRange = new FilledRegion(loSeries.Fill, loParams );
							
								this.AppendChild(loRange);
								loRange.Draw(oPoint);
								loRange.SetupDrillDown(loCategory, loSeries);
								
								// Labels
								DataPoint loData = m_oLayer.Data[loCategory, loSeries];
							
								// Creating the text labels.
								if ( m_oChart.Element.ShowValues && loData.ShowLabel )
								{
									// The label is sized to the bar and drawn at its top-left
									// corner.
									TextRegion loLabel = m_oLayer.CreateElementLabel(loCategory, loSeries, loSeriesNext);
									this.AppendChild(loLabel);
									loLabel.Size = oSize;
									loLabel.Draw( oPoint );
								}
							
							}
						}
					}
					// move to the next category
					ldCategoryOffset += m_oCategoryAxis.TickLength;
				}
			}			
		}
    }
}
