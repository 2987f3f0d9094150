using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
/// <summary>
/// Draws the RangeColumn chart type: one column per pair of series, spanning from the lower to
/// the higher of the two values.
/// </summary>
internal class RangeColumnRenderer:ChartRenderer{
	public RangeColumnRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context):base(settings,size,dataModel,context){}
	override public void Prepare(){
		if( m_oLayer.SeriesList.Count > 1 ){
			//Initialize the area.
			m_bIsReady = true;

			// Series are read in pairs; an odd last series is skipped by the check inside the
			// loop.
			int liPairCount = m_oLayer.SeriesList.Count/2;

			// Column width is the tick length minus the gaps between columns, split across the
			// pairs and scaled by MaxWidth.
			Size oSize = new Size( Convert.ToInt32( Math.Ceiling( (m_oCategoryAxis.TickLength - m_oChart.Element.Gap*(liPairCount-1))/liPairCount * m_oChart.ChartSpecific.Column.MaxWidth)), 0);

			this.DrawZeroLine();

			// Initializing the starting point
			Point oPoint = new Point(0, 0);

			// Centres the group of columns inside each category: half of the unused width goes
			// before the first column.
			double ldCategoryOffset = m_oCategoryAxis.TickLength * ( 1 - m_oChart.ChartSpecific.Column.MaxWidth ) / 2;

			for ( int i = 0; i < m_oLayer.CategoryList.Count; i++){
				for ( int j = 0; j < m_oLayer.SeriesList.Count; j += 2 ){
					if ( j + 1 < m_oLayer.SeriesList.Count ){
						Category loCategory  = m_oLayer.CategoryList[i];

						Series loSeries = m_oLayer.SeriesList[j];
						Series loSeriesNext = m_oLayer.SeriesList[j+1];

						double ldValueY = m_oLayer[loCategory, loSeries];
						double ldValueYNext = m_oLayer[loCategory, loSeriesNext];

						// area calculations done
						if ( !double.IsNaN( ldValueY ) && !double.IsNaN( ldValueYNext ) && (ldValueY != 0 || ldValueYNext != 0 ) ){
							double ldValueMin = Math.Min(ldValueY, ldValueYNext);
							double ldValueMax = Math.Max(ldValueY, ldValueYNext);

							// Getting the position on the Y-Axis
							oPoint.Y = (int)(m_Size.Height - (ldValueMax - m_oLayer.LowScale) *m_Size.Height / m_oLayer.Scale);
							oSize.Height	= (int)(Math.Abs(ldValueMax - ldValueMin)*m_Size.Height / m_oLayer.Scale); // the normal height

							// Getting the position on the X-Axis.
							oPoint.X = (int)( j == 0 ? ldCategoryOffset + j*oSize.Width/2 : ldCategoryOffset + j*oSize.Width/2 + m_oChart.Element.Gap*j/2 );

							// Drawing the rectangle
							ShapeParameters loParams = this.CreateShape(loSeries, oSize);
							ShapeArea loRange = new ShapeArea(loSeries.Fill, loParams );

							this.AppendChild(loRange);
							loRange.Draw(oPoint);
							loRange.BindCategorySeries(loCategory, loSeries);

							// Labels
							Cylarel.Chart.CF.Data.DataPoint loData = m_oLayer.Data[loCategory, loSeries];

							// Creating the text labels.
							if ( m_oChart.Element.ShowValues && loData.ShowLabel ){
								// The label is built from both series of the pair.
								RotatedText loLabel = m_oLayer.CreateSeriesPairLabel(loCategory, loSeries, loSeriesNext);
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
