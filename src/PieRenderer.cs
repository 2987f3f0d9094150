using System;
using System.Drawing;
using System.Drawing.Imaging;

using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Regions;

/// <summary>
/// Draws one category of the layer as a pie, one slice per series, with gaps between slices and
/// a minimum slice angle. The inner radius places the value labels; left at 0 it becomes half
/// the outer radius when the pie is prepared.
/// </summary>
internal class PieRenderer : SingleCategoryRenderer
{
	private double innerRadius = 0.0;
	
	public PieRenderer ( ChartSettings aoChartSettings , Size aoSize , ChartDataModel aoLayer , Category aoCategory ) : base(aoChartSettings, aoSize, aoLayer, aoCategory)
	{
	}

	override public void Prepare()
	{
		base.Prepare();
        if ( m_oLayer.SeriesList.Count > 0 &&
		m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 && 
			m_oCategory.Total != 0 )
		{
			double ldOuterRadius = Math.Min(m_oGraphArea.Width, m_oGraphArea.Height)/2d;
			Point oCenter = 
				new Point(m_oGraphArea.X + m_oGraphArea.Width/2,
				m_oGraphArea.Y + m_oGraphArea.Height/2);

			// Zero means unset, so the label ring defaults to half the outer radius; a value
			// set through InnerRadius is kept.
			if ( innerRadius == 0 )
			{
				innerRadius = ldOuterRadius * 0.5;
			}

			// calculate angles
			FunnelSlice[] aoValues = new FunnelSlice[m_oLayer.SeriesList.Count];
			int liValueCount = 0;
			for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
			{
				Series loSeries = m_oLayer.SeriesList[i];
				double ldValue = m_oLayer.Data[ m_oCategory.Index, loSeries.Index];
				if( !double.IsNaN( ldValue ) && ldValue != 0 )
				{
					aoValues[liValueCount] = new FunnelSlice( i, ldValue );
					liValueCount ++;
				}
			}
			// available angle
			double ldAvailableAngle = 360 - ( m_oChart.Element.Gap > 0 && liValueCount > 1 ? liValueCount * m_oChart.Element.Gap : 0 );

			FunnelSlice[] aoSortedValues = new FunnelSlice[liValueCount];
			Array.Copy( aoValues, 0, aoSortedValues, 0, liValueCount );
			
			// Ascending order lets the smallest slices be raised to the minimum angle first,
			// with the later, larger slices sharing whatever angle is left.
			Array.Sort( aoSortedValues, valueComparison );

			// The minimum angle is capped at an equal share per series so the raised slices
			// cannot need more than the available angle, e.g. 340 over 4 series caps it at 85.
			double ldAngleLimit = m_oChart.ChartSpecific.Pie.MinAngle > ldAvailableAngle/m_oLayer.SeriesList.Count ? ldAvailableAngle/m_oLayer.SeriesList.Count : m_oChart.ChartSpecific.Pie.MinAngle;
			double[] aoAngleValues = new double[m_oLayer.SeriesList.Count];
			double ldTotal = m_oCategory.Total;
		
			double ldTotalAngle = ldAvailableAngle;
			for(int i=0;i< liValueCount; i ++ )
			{
				double ldValue = aoSortedValues[i].Value;
				if( !double.IsNaN( ldValue ) && ldValue != 0 )
				{
					// Each slice gets its share of the angle and value still left, so angle
					// taken by raised small slices is removed from the larger ones.
					aoAngleValues[aoSortedValues[i].Index] = ldTotalAngle * Math.Abs(ldValue)/ldTotal;
					if ( aoAngleValues[aoSortedValues[i].Index] < ldAngleLimit ) 
					{
						aoAngleValues[aoSortedValues[i].Index] = ldAngleLimit;
					}
					// FunnelSlice holds the absolute value, so this subtracts a positive
					// amount even when the input was negative.
					ldTotal -= ldValue;
					ldTotalAngle -= aoAngleValues[aoSortedValues[i].Index];
				}
			}
			// calculate angles for series
			double ldPrevAngle = 0;
			// draw whole slices
			for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
            {
                Series loSeries = m_oLayer.SeriesList[i];
				double ldValue = m_oLayer.Data[ m_oCategory.Index, loSeries.Index];
				if( !double.IsNaN( ldValue ) && ldValue != 0 )
				{
					if ( liValueCount > 1 )
					{
						// The gap goes before each slice, so the first slice starts at Gap
						// rather than 0.
						ldPrevAngle += m_oChart.Element.Gap;
					}
					double ldSweepAngle = aoAngleValues[i];
					double ldEndAngle = ldPrevAngle + ldSweepAngle;
					if ( ldEndAngle > 360 ) { ldEndAngle = 360; }
				
				
					PieShapeParameters loPie = new PieShapeParameters( oCenter, ldOuterRadius, ldPrevAngle, ldEndAngle );
					if( loPie != null )
					{
						ShapeArea loPieRegion = new ShapeArea( loSeries.Fill, loPie );
						this.AppendChild( loPieRegion );
						loPieRegion.Draw( new Point() );
						loPieRegion.BindCategorySeries( m_oCategory, loSeries );
					}
					ldPrevAngle = ldEndAngle;
				}
			}

			// show values
			if ( m_oChart.Element.ShowValues ) 
			{
				// Walks the slices again with the same gap and angle rules so each label lands
				// in the middle of its slice.
				ldPrevAngle = 0;
				for( int i=0; i < m_oLayer.SeriesList.Count; i ++ )
				{
					Series loSeries = m_oLayer.SeriesList[i];
					double ldValue = m_oLayer.Data[ m_oCategory.Index, loSeries.Index];
					if( !double.IsNaN( ldValue ) && ldValue != 0 )
					{
						if ( liValueCount > 1 )
						{
							ldPrevAngle += m_oChart.Element.Gap;
						}

						double ldSweepAngle = aoAngleValues[i];
						double ldEndAngle = ldPrevAngle + ldSweepAngle;
						if ( ldEndAngle > 360 ) { ldEndAngle = 360; }

						DataPoint loData = m_oLayer.Data[m_oCategory, loSeries];
						if ( loData.ShowLabel )
						{
							double ldMiddleAngle = ldPrevAngle + ldSweepAngle/2;

							// special case for full pies
							if( Math.Abs( ldValue ) == m_oCategory.Total )
							{
								ldMiddleAngle = 270; // the label goes to the top
							}

							double ldRotate = 0;
							// Each label is turned to lie along its radius, using 90 or 270
							// minus the angle so the text is never upside down.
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
											
				
							// Label centre sits midway between the inner and outer radius,
							// e.g. outer 100 and inner 50 give a radius of 75.
							double ldLabelOffsetX = oCenter.X + (ldOuterRadius + innerRadius) * Math.Cos(Math.PI*ldMiddleAngle/180) / 2;
							double ldLabelOffsetY = oCenter.Y + (ldOuterRadius + innerRadius) * Math.Sin(Math.PI*ldMiddleAngle/180) / 2;
						
							// change rotation
							int liOldRotation = m_oChart.Element.Label.Rotation;
							m_oChart.Element.Label.SetValueInternal(Label.Rotation_Str, (int)ldRotate, false);
						
							RotatedText loLabel = m_oLayer.CreateLabel( m_oCategory, loSeries );
							this.AppendChild( loLabel );

							double ldTextSize;
							Size loTextSize = loLabel.TextSize;
							ldTextSize = Math.Max( loTextSize.Width, loLabel.TextSize.Height );
							ldLabelOffsetX -= ldTextSize/2;
							ldLabelOffsetY -= ldTextSize/2;
							
							// A square as wide as the longer text side keeps the rotated text
							// inside its box.
							loLabel.Size = new Size( (int)ldTextSize, (int)ldTextSize );
							loLabel.Draw( new Point((int)ldLabelOffsetX,(int)ldLabelOffsetY) );
							m_oChart.Element.Label.SetValueInternal(Label.Rotation_Str, liOldRotation, false);

						}

						ldPrevAngle = ldEndAngle;

					}
				}
			}
		}
    }

	internal double InnerRadius
	{
		get { return innerRadius; }
		set { innerRadius = value; }
	}
	
	private static Comparison<FunnelSlice> valueComparison = new Comparison<FunnelSlice>(CompareByValue);
	
	/// <summary>
	/// Orders slices by ascending Value. Equal values return 0, so their relative order is left to
	/// the sort.
	/// </summary>
	private static int CompareByValue ( FunnelSlice aoDataPoint , FunnelSlice aoDataPoint2 )
	{
		if (aoDataPoint.Value < aoDataPoint2.Value)
			return -1;
		else if (aoDataPoint.Value == aoDataPoint2.Value)
			return 0;
		else
			return 1;
	}
}
