/*
 * Builds one pie for a single category: each nonzero series value in that category becomes a
 * filled slice, and optional value labels are placed inside the slices. Prepare runs in three
 * passes. The first turns values into slice angles, using a minimum slice angle and a gap between
 * slices. The second draws the slices in series order. The third, only when values are shown,
 * repeats the same angle walk to place rotated labels. IndexedValue pairs a series position with
 * the absolute value of its data point, so the values can be sorted without losing their series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.ChartTypes
{
    internal class PieChart : SingleCategoryChart
    {
        /// <summary>
        /// Used only to place labels, which sit halfway between this radius and the outer radius.
        /// When it is zero, Prepare sets it to half the outer radius, and that value is kept for
        /// later calls.
        /// </summary>
        private double m_dInnerRadius = 0;

        public PieChart(ChartSettings aoChart, Size aoSize, Layer aoLayer, Category aoCategory )
            : base(aoChart, aoSize, aoLayer, aoCategory)
        {
        }

		override public void Prepare()
		{
			base.Prepare();
            // Nothing beyond the base preparation is drawn when there are no series, the graph
            // area is empty or the category total is zero, since the total is a divisor below.
            if ( m_oLayer.SeriesList.Count > 0 &&
			m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 && 
				m_oCategory.Total != 0 )
			{
				double ldOuterRadius = Math.Min(m_oGraphArea.Width, m_oGraphArea.Height)/2d;
				Point oCenter = 
					new Point(m_oGraphArea.X + m_oGraphArea.Width/2,
					m_oGraphArea.Y + m_oGraphArea.Height/2);

				if ( m_dInnerRadius == 0 )
				{
					m_dInnerRadius = ldOuterRadius * 0.5;
				}

				// calculate angles
				IndexedValue[] aoValues = new IndexedValue[m_oLayer.SeriesList.Count];
				int liValueCount = 0;
				// Only non-NaN, nonzero values are collected; liValueCount counts them, and the
				// rest of aoValues stays unused.
				for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
				{
					Series loSeries = m_oLayer.SeriesList[i];
					double ldY = m_oLayer.Data[ m_oCategory.Index, loSeries.Index];
					if( !double.IsNaN( ldY ) && ldY != 0 )
					{
						aoValues[liValueCount] = new IndexedValue( i, ldY );
						liValueCount ++;
					}
				}
				// available angle
				double ldAngle = 360 - ( m_oChart.Element.Gap > 0 && liValueCount > 1 ? liValueCount * m_oChart.Element.Gap : 0 );

				IndexedValue[] aoSortedValues = new IndexedValue[liValueCount];
				Array.Copy( aoValues, 0, aoSortedValues, 0, liValueCount );
				
				// Ascending order lets the smallest slices be sized first, so the angle added by
				// the minimum-angle rule is taken from the larger slices that follow.
				Array.Sort( aoSortedValues, new Comparison<IndexedValue>(
					delegate( IndexedValue aoX, IndexedValue aoY )
					{	return aoX.Value < aoY.Value ? -1 : ( aoX.Value == aoY.Value ? 0 : 1); }) );

				// Caps the minimum angle so that every series could get it within the available
				// angle; e.g. 352 degrees over 4 series allows at most 88, so a MinAngle of 5
				// stays 5.
				double ldAngleLimit = m_oChart.ChartSpecific.Pie.MinAngle > ldAngle/m_oLayer.SeriesList.Count ? ldAngle/m_oLayer.SeriesList.Count : m_oChart.ChartSpecific.Pie.MinAngle;
				double[] adAngleValues = new double[m_oLayer.SeriesList.Count];
				double ldTotal = m_oCategory.Total;
			
				double ldTotalAngle = ldAngle;
				// Each slice gets the remaining angle times its share of the remaining total,
				// raised to the limit if smaller; e.g. values 1, 9, 90 with limit 10 give 3.6
				// raised to 10, then 350*9/99 = 31.8, then 318.2, which still sums to 360.
				for(int i=0;i< liValueCount; i ++ )
				{
					double ldValue = aoSortedValues[i].Value;
					if( !double.IsNaN( ldValue ) && ldValue != 0 )
					{
						adAngleValues[aoSortedValues[i].Index] = ldTotalAngle * Math.Abs(ldValue)/ldTotal;
						if ( adAngleValues[aoSortedValues[i].Index] < ldAngleLimit ) 
						{
							adAngleValues[aoSortedValues[i].Index] = ldAngleLimit;
						}
						ldTotal -= ldValue;
						ldTotalAngle -= adAngleValues[aoSortedValues[i].Index];
					}
				}
				// calculate angles for series
				double ldPrevAngle = 0;
				// draw whole slices
				for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
                {
                    Series loSeries = m_oLayer.SeriesList[i];
					double ldY = m_oLayer[ m_oCategory, loSeries ];
					if( !double.IsNaN( ldY ) && ldY != 0 )
					{
						// With more than one slice, the gap is also added before the first slice;
						// e.g. with gap 2 the first slice spans from 2 degrees.
						if ( liValueCount > 1 )
						{
							ldPrevAngle += m_oChart.Element.Gap;
						}
						double ldAngleY = adAngleValues[i];
						double ldAngleCurr = ldPrevAngle + ldAngleY;
						// Keeps the end angle from going past a full circle when gaps and raised
						// slices exceed 360.
						if ( ldAngleCurr > 360 ) { ldAngleCurr = 360; }
					
					
						PieParameters loPie = new PieParameters( oCenter, ldOuterRadius, ldPrevAngle, ldAngleCurr );
						if( loPie != null )
						{
							FilledRegion loPieRegion = new FilledRegion( loSeries.Fill, loPie );
							this.AppendChild( loPieRegion );
							loPieRegion.Draw( new Point() );
							loPieRegion.SetupDrillDown( m_oCategory, loSeries );
						}
						ldPrevAngle = ldAngleCurr;
					}
				}

				// show values
				if ( m_oChart.Element.ShowValues ) 
				{
					ldPrevAngle = 0;
					for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
					{
						Series loSeries = m_oLayer.SeriesList[i];
						double ldY = m_oLayer[ m_oCategory, loSeries ];
						if( !double.IsNaN( ldY ) && ldY != 0 )
						{
							if ( liValueCount > 1 )
							{
								ldPrevAngle += m_oChart.Element.Gap;
							}

							double ldAngleY = adAngleValues[i];
							double ldAngleCurr = ldPrevAngle + ldAngleY;
							if ( ldAngleCurr > 360 ) { ldAngleCurr = 360; }

							DataPoint loData = m_oLayer.Data[m_oCategory, loSeries];
							if ( loData.ShowLabel )
							{
								// Labels are anchored at the angular middle of their slice, found
								// with the same angle walk as the drawing pass so each label
								// matches its slice.
								double ldMiddleAngle = ldPrevAngle + ldAngleY/2;

								// special case for full pies
								if( Math.Abs( ldY ) == m_oCategory.Total )
								{
									ldMiddleAngle = 270; // special case, the label goes top most
								}

								double ldRotate = 0;
								// The rotation keeps the text readable along the slice; e.g. a
								// middle angle of 45 gives 45, 135 gives -45, 300 gives -30 and
								// 270 gives 0.
								if ( (0 <= ldMiddleAngle) && (ldMiddleAngle <= 90) ) 
								{
									ldRotate = 90 - ldMiddleAngle;
								} 
								else if ( (90 < ldMiddleAngle) && (ldMiddleAngle <= 180)) 
								{
									ldRotate = 90 - ldMiddleAngle;
								} else if ( (180 < ldMiddleAngle) && (ldMiddleAngle <= 270))
								{
									ldRotate = 270 - ldMiddleAngle;
								} 
								else if ( (270 < ldMiddleAngle) && (ldMiddleAngle <= 360))
								{
									ldRotate = 270 - ldMiddleAngle;
								}
												
					
								// The anchor lies at the average of the outer and inner radii;
								// e.g. radii 100 and 50 put it 75 pixels from the centre.
								double ldLabelOffsetX = oCenter.X + (ldOuterRadius + m_dInnerRadius) * Math.Cos(Math.PI*ldMiddleAngle/180) / 2;
								double ldLabelOffsetY = oCenter.Y + (ldOuterRadius + m_dInnerRadius) * Math.Sin(Math.PI*ldMiddleAngle/180) / 2;
							
								// change rotation
								int liOldRotation = m_oChart.Element.Label.Rotation;
								// The rotation is written into the chart's label settings before
								// the label is created, and the earlier value is written back
								// after drawing, so the change affects only this label.
								m_oChart.Element.Label.SetValue("Rotation", (int)ldRotate, false);
							
								TextRegion loLabel = m_oLayer.CreateElementLabel( m_oCategory, loSeries );
								this.AppendChild( loLabel );

								double ldTextSize;
								Size loTextSize = loLabel.TextSize;
								// The label box is a square as wide as the larger text dimension
								// and is shifted by half its side, so the rotated text is centred
								// on the anchor.
								ldTextSize = Math.Max( loTextSize.Width, loLabel.TextSize.Height );
								ldLabelOffsetX -= ldTextSize/2;
								ldLabelOffsetY -= ldTextSize/2;
								
								loLabel.Size = new Size( (int)ldTextSize, (int)ldTextSize );
								loLabel.Draw( new Point((int)ldLabelOffsetX,(int)ldLabelOffsetY) );
								m_oChart.Element.Label.SetValue("Rotation", liOldRotation, false);

							}

							ldPrevAngle = ldAngleCurr;

						}
					}
				}
			}
        }

        #region Properties

        /// <summary>
        /// Setting a nonzero value before Prepare overrides the default of half the outer radius.
        /// </summary>
        internal double InnerRadius
        {
            get { return m_dInnerRadius; }
            set { m_dInnerRadius = value; }
        }
        
        #endregion
    }

#region IndexedValue class (Internal Class)
    /// <summary>
    /// Value always holds the absolute value. Compare orders larger values first, unlike the
    /// ascending delegate used in PieChart.Prepare.
    /// </summary>
    internal class IndexedValue : IComparer<IndexedValue> 
    {
        public int Index;
        public double Value;

        public IndexedValue( int aiIndex, double adValue )
        {
            Index = aiIndex;
            Value = Math.Abs( adValue );
        }

        public int Compare(IndexedValue x, IndexedValue y)
        {
            	return y.Value < x.Value ? -1 : ( y.Value == x.Value ? 0 : 1);
        }
    }
#endregion
}
