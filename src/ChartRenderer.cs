using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Builds and draws charts. 
/// </summary>
abstract class ChartRenderer : ChartRegion
{
	protected ChartSettings m_oChart; // Chart
	protected Size m_Size; // Chart size
	protected ChartDataModel m_oLayer; // Layer that containes data series to draw
	protected IAxisRegion m_oCategoryAxis; // category axis of the next level

	public ChartRenderer( ChartSettings chart, Size size, ChartDataModel layer, IAxisRegion axis )
	{
		m_oChart = chart;
		m_Size = size;
		m_oLayer = layer;
		m_oCategoryAxis = axis;
	}

	/// <summary>
	/// Draws zero line if it was set in chart settings.
	/// </summary>
	protected void DrawZeroLine()
	{
		// The zero line is drawn only when the axis minimum is negative and the maximum is
		// positive, so that zero falls inside the plot; a transparent colour or zero thickness
		// turns it off.
		if( m_oLayer.ValueAxis.IsNegativeMinSet 
			&& m_oLayer.ValueAxis.CalcMax > 0
			&& m_oLayer.ValueAxis.ZeroLine.Color != Color.Transparent
			&& m_oLayer.ValueAxis.ZeroLine.Thickness > 0 )
		{
			Pen zeroLinePen = new Pen( m_oLayer.ValueAxis.ZeroLine.Color, m_oLayer.ValueAxis.ZeroLine.Thickness );
			zeroLinePen.DashStyle = m_oLayer.ValueAxis.ZeroLine.DashStyle;
			if( m_oLayer.ChartTypeProperties.IsVerticalValue )
			{
				// NegativeMin is negative, so this moves up from the bottom edge by its share of
				// the scale; with a height of 200, NegativeMin -25 and Scale 100 the line sits at
				// y = 150.
				int iZeroPos = Convert.ToInt32( m_Size.Height + m_oLayer.ValueAxis.NegativeMin * m_Size.Height / m_oLayer.Scale );
				Point pt1 = ShiftPoint( new Point( 0, iZeroPos ) );
				Point pt2 = ShiftPoint( new Point( m_Size.Width - 1, iZeroPos ) );
				Graphics.DrawLine( zeroLinePen, pt1.X, pt1.Y, pt2.X, pt2.Y );
			}
			else
			{
				// On horizontal-value charts zero lies |LowScale| units from the left edge; with a
				// width of 300, LowScale -20 and Scale 100 it sits at x = 60.
				int iZeroPos = Convert.ToInt32( Math.Abs( m_oLayer.LowScale ) * m_Size.Width / m_oLayer.Scale );
				Point pt1 = ShiftPoint( new Point( iZeroPos, 0 ) );
				Point pt2 = ShiftPoint( new Point( iZeroPos, m_Size.Height - 1 ) );
				Graphics.DrawLine( zeroLinePen, pt1.X, pt1.Y, pt2.X, pt2.Y );
			}
			// The pen is disposed by hand because it is created on every call.
			zeroLinePen.Dispose();
		}
	}

	/// <summary>
	/// Creates the ShapeParameters subclass for the series' shape, sized to the given size.
	/// </summary>
	/// <param name="series">Series whose shape settings give the shape</param>
	/// <param name="size">Shape size</param>
	/// <returns>The shape parameters, or null for a shape type without a case</returns>
	internal ShapeParameters CreateShape( Series series, Size size )
	{
		// Shape types with no case here give null, so callers must handle a missing shape.
		ShapeParameters result = null;
		switch( series.Shape )
		{
			case Cylarel.Chart.CF.Shapes.ShapeType.Rectangle:
				result = new RectangleShapeParameters( new Rectangle( 0, 0, size.Width, size.Height ), series.RadiusX, series.RadiusY );
				break;
			case Cylarel.Chart.CF.Shapes.ShapeType.Triangle:
				result = new TriangleShapeParameters( new Rectangle( 0, 0, size.Width, size.Height ), series.Orientation );
				break;
			case Cylarel.Chart.CF.Shapes.ShapeType.Rhomb:
				result = new RhombShapeParameters( new Rectangle( 0, 0, size.Width, size.Height ) );
				break;
			case Cylarel.Chart.CF.Shapes.ShapeType.Pie:
				// A pie uses the height for both its centre and its radius, so it stays round
				// inside a wider box.
				result = new PieShapeParameters( new Point( size.Height / 2, size.Height / 2 ), size.Height / 2, 0, 360 );
				break;
			default:
				break;
		}
		return result;
	}

	/// <summary>
	/// Returns a [category, series] grid of pixel points, with null where a value is NaN. The
	/// extra last column holds the zero-line point of each category, used as the base for
	/// shadows.
	/// </summary>
	protected virtual Point?[,] PrepareLinePoints( Size aoSize )
	{
		Point?[,] laoPointPlacement = null;

		if( m_oLayer.ChartType != ChartType.ScatterXY )
		{
			// Points sit in the middle of each category tick. Example: TickLength 40 puts
			// categories at x = 20, 60, 100.
			double curXStart = m_oCategoryAxis.TickLength * 0.5;

			//Create an array of points that will be drawn
			laoPointPlacement = new Point?[ m_oLayer.CategoryList.Count, m_oLayer.SeriesList.Count + 1 ];
			float lfZeroYPos = (float)( aoSize.Height + m_oLayer.LowScale * aoSize.Height / m_oLayer.Scale );

			//(0,SeriesCount, just for Zero Point) Extra Indicies for Shadow calculation
			for( int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++ )
			{
				laoPointPlacement[ curCategory, m_oLayer.SeriesList.Count ] = new Point( (int)curXStart, (int)lfZeroYPos );
				curXStart += m_oCategoryAxis.TickLength;
			}

			// The value axis keeps a negative minimum in NegativeMin and leaves CalcMin at 0 then,
			// so the lowest axis value is taken from NegativeMin when it is set.
			double ldMin = m_oLayer.ValueAxis.IsNegativeMinSet ? m_oLayer.ValueAxis.NegativeMin : m_oLayer.ValueAxis.CalcMin;

			//OK, lets find the point for each line......
			curXStart = (float)( m_oCategoryAxis.TickLength * 0.5 );
			for( int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++ )
			{
				Category loCategory = m_oLayer.CategoryList[ curCategory ];
				for( int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++ )
				{
					Series loSeries = m_oLayer.SeriesList[ curLine ];
					double curValue = m_oLayer[ loCategory, loSeries ];
					if( !Double.IsNaN( curValue ) )
					{
						// Maps a value to a y pixel with the axis minimum on the bottom edge.
						// Example: Height 100, minimum 0, Scale 50, value 10 gives y = 80.
						float lfValueYPos = (float)( aoSize.Height - ( curValue - ldMin ) * aoSize.Height / m_oLayer.Scale );
						float lfXPos = (float)curXStart;
						laoPointPlacement[ curCategory, curLine ] = new Point( (int)lfXPos, (int)lfValueYPos );
					}
					else
					{
						laoPointPlacement[ curCategory, curLine ] = null;
					}
				}
				curXStart += m_oCategoryAxis.TickLength;
			}
		}
		else
		{
			double curXStart = m_oCategoryAxis.TickLength * 0.5;

			//Create an array of points that will be drawn
			laoPointPlacement = new Point?[ m_oLayer.CategoryList.Count, m_oLayer.SeriesList.Count / 2 + 1 ];
			float lfZeroYPos = (float)( aoSize.Height + m_oLayer.LowScale * aoSize.Height / m_oLayer.Scale );

			//(0,SeriesCount, just for Zero Point) Extra Indicies for Shadow calculation
			for( int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++ )
			{
				laoPointPlacement[ curCategory, m_oLayer.SeriesList.Count / 2 ] = new Point( (int)curXStart, (int)lfZeroYPos );
				curXStart += m_oCategoryAxis.TickLength;
			}

			//OK, lets find the point for each line......
			for( int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++ )
			{
				Category loCategory = m_oLayer.CategoryList[ curCategory ];
				for( int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine += 2 )
				{
					Series loSeries = m_oLayer.SeriesList[ curLine ];
					double ldXValue = m_oLayer.Data[ loCategory.Index, loSeries.Index ];
					loSeries = m_oLayer.SeriesList[ curLine + 1 ];
					double curValue = m_oLayer[ loCategory, loSeries ];
					if( !Double.IsNaN( ldXValue ) && !Double.IsNaN( curValue ) )
					{
						// Both values of a pair must be present, otherwise the point stays
						// null and the line breaks there.
						float lfValueYPos = (float)( aoSize.Height - ( curValue - m_oLayer.LowScale ) * aoSize.Height / m_oLayer.Scale );
						float lfXPos = (float)( ( ldXValue - m_oLayer.LowXScale ) * aoSize.Width / m_oLayer.XScale );
						laoPointPlacement[ curCategory, curLine / 2 ] = new Point( (int)lfXPos, (int)lfValueYPos );
					}
					else
					{
						laoPointPlacement[ curCategory, curLine / 2 ] = null;
					}
				}
			}
		}

		return laoPointPlacement;
	}
}
