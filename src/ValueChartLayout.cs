/*
 * Places the value axes and the category axis around a plot rectangle, draws the grid inside it,
 * then draws one series renderer per layer. Prepare builds a renderer for each horizontal or
 * vertical value axis, sorts it into a side list by alignment, adds the category axis at the
 * bottom or left, and subtracts every list's sizes from the border-inset area. Axes are then
 * resized to the plot and drawn outward from it, and each layer finds its axis renderer through a
 * map keyed by its ValueAxis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Lays out value and category axes, the grid and the series of charts that have a value axis.
/// </summary>
class ValueChartLayout : PlotAreaLayout
{
	private List<VerticalAxisRenderer> m_lstLeftAxes = new List<VerticalAxisRenderer>(); // vertical axes on the left side
	private List<VerticalAxisRenderer> m_lstRightAxes = new List<VerticalAxisRenderer>(); // vertical axes on the right side
	private List<HorizontalAxisRenderer> m_lstTopAxes = new List<HorizontalAxisRenderer>(); // horizontal axes above the plot area
	private List<HorizontalAxisRenderer> m_lstBottomAxes = new List<HorizontalAxisRenderer>(); // horizontal axes below the plot area

	public ValueChartLayout()
	{
	}

	public override void Prepare()
	{
		base.Prepare();
		// A second Prepare (after a resize) builds the axes again, so the old ones go first.
		m_lstLeftAxes.Clear();
		m_lstRightAxes.Clear();
		m_lstTopAxes.Clear();
		m_lstBottomAxes.Clear();
		// Orientation choices follow the chart's own type, not each layer's type.
		ChartTypeProperties properties = new ChartTypeProperties( m_oChart.ChartType );
		VerticalAxisRenderer verticalAxis = null;
		HorizontalAxisRenderer horizontalAxis = null;
		Dictionary<ValueAxis, IAxisRegion> axisMap = new Dictionary<ValueAxis, IAxisRegion>();

		foreach ( ValueAxis valueAxis in m_oChart.ValueAxisList )
		{
			// Only the axis with the auto-oriented name is switched to match the chart type; other
			// axes keep their own orientation.
			if ( valueAxis.Name == ResourceStrings.AutoOrientedAxisName )
			{
				if ( properties.IsVerticalValue )
					valueAxis.SetValueInternal( ResourceStrings.VerticalOrientationProperty, Orientation.Vertical, false );
				else
					valueAxis.SetValueInternal( ResourceStrings.HorizontalOrientationProperty, Orientation.Horizontal, false );
			}

			switch ( valueAxis.Orientation )
			{
				case Orientation.Horizontal:
					HorizontalAxisRenderer horizontal = new HorizontalAxisRenderer( valueAxis, valueAxis.MajorTicks, valueAxis.MinorTicks, valueAxis.LabelList, null );
					// For a horizontal axis, Left means above the plot and Right below; any other
					// alignment leaves the renderer in the map but in no list, so it takes no
					// space and is not drawn.
					switch ( valueAxis.Alignment )
					{
						case AxisAlignment.Left:
							m_lstTopAxes.Add( horizontal );
							break;
						case AxisAlignment.Right:
							m_lstBottomAxes.Add( horizontal );
							break;
					}
					// The first axis with the main horizontal name becomes the grid's horizontal
					// axis unless the category axis replaces it below.
					if ( horizontalAxis == null && valueAxis.Name == ResourceStrings.HorizontalMainAxisName )
						horizontalAxis = horizontal;
					// Every layer's ValueAxis must be entered here, or the lookup in the layer
					// loop throws KeyNotFoundException.
					axisMap[valueAxis] = horizontal;
					break;
				case Orientation.Vertical:
					VerticalAxisRenderer vertical = new VerticalAxisRenderer( valueAxis, valueAxis.MajorTicks, valueAxis.MinorTicks, valueAxis.LabelList );
					switch ( valueAxis.Alignment )
					{
						case AxisAlignment.Left:
							m_lstLeftAxes.Add( vertical );
							break;
						case AxisAlignment.Right:
							m_lstRightAxes.Add( vertical );
							break;
					}
					if ( verticalAxis == null && valueAxis.Name == ResourceStrings.VerticalMainAxisName )
						verticalAxis = vertical;
					axisMap[valueAxis] = vertical;
					break;
			}
		}

		// category axis
		IAxisRegion categoryAxis;
		if ( properties.IsVerticalValue )
		{
			// The first layer's category count goes where value axes pass their major ticks, with
			// zero minor ticks; at least one layer must exist.
			HorizontalAxisRenderer categoryRenderer = new HorizontalAxisRenderer( m_oChart.CategoryList, m_oLayerList[0].CategoryList.Count, 0, m_oLayerList[0].CategoryList.LabelList, m_oChart );
			// Here the category axis is horizontal and serves as the grid's horizontal axis,
			// leaving the vertical one to the main value axis.
			categoryAxis = horizontalAxis = categoryRenderer;
			m_lstBottomAxes.Add( categoryRenderer );
		}
		else
		{
			VerticalAxisRenderer categoryRenderer = new VerticalAxisRenderer( m_oChart.CategoryList, m_oLayerList[0].CategoryList.Count, 0, m_oLayerList[0].CategoryList.LabelList );
			categoryAxis = verticalAxis = categoryRenderer;
			m_lstLeftAxes.Add( categoryRenderer );
		}

		// plot area left after the axes have taken their place
		int border = m_oChart.PlotArea.BorderWidth;
		// Example: size 400 by 300, border 2, one left axis 40 wide and one bottom axis 30 high
		// give a plot at (42, 2) of 356 by 266.
		Rectangle plot = new Rectangle( border, border, m_Size.Width - 2 * border, m_Size.Height - 2 * border );
		foreach ( VerticalAxisRenderer axis in m_lstLeftAxes )
		{
			plot.X += axis.Size.Width;
			plot.Width -= axis.Size.Width;
		}
		foreach ( VerticalAxisRenderer axis in m_lstRightAxes )
			plot.Width -= axis.Size.Width;
		foreach ( HorizontalAxisRenderer axis in m_lstTopAxes )
		{
			plot.Y += axis.Size.Height;
			plot.Height -= axis.Size.Height;
		}
		foreach ( HorizontalAxisRenderer axis in m_lstBottomAxes )
			plot.Height -= axis.Size.Height;

		int x = border;
		int y = plot.Y;
		// Left axes are drawn from the border inward, so the category axis, added last, sits next
		// to the plot.
		foreach ( VerticalAxisRenderer axis in m_lstLeftAxes )
		{
			// Axes whose Axis is a ValueAxis reach half their tallest label below the plot's
			// bottom edge; others end at the plot.
			int overhang = axis.Axis is ValueAxis ? axis.MaxLabelSize.Height / 2 : 0;
			axis.Size = new Size( axis.Size.Width, plot.Height + overhang );
			AppendChild( axis );
			axis.Draw( new Point( x, y ) );
			x += axis.Size.Width;
		}

		x = m_Size.Width - border;
		foreach ( VerticalAxisRenderer axis in m_lstRightAxes )
		{
			int overhang = axis.Axis is ValueAxis ? axis.MaxLabelSize.Height / 2 : 0;
			axis.Size = new Size( axis.Size.Width, plot.Height + overhang );
			AppendChild( axis );
			// Right axes are placed from the outer edge inward, so the first in the list is
			// outermost.
			x -= axis.Size.Width;
			axis.Draw( new Point( x, y ) );
		}

		x = plot.X;
		y = border;
		foreach ( HorizontalAxisRenderer axis in m_lstTopAxes )
		{
			int overhang = axis.Axis is ValueAxis ? axis.MaxLabelSize.Width / 2 : 0;
			// Axes whose Axis is a ValueAxis are shortened by half their widest label; others span
			// the full plot width.
			axis.Size = new Size( plot.Width - overhang, axis.Size.Height );
			AppendChild( axis );
			axis.Draw( new Point( x, y ) );
			y += axis.Size.Height;
		}

		// Bottom axes stack downward from the plot's bottom edge and reuse x from the top axes.
		y = plot.Y + plot.Height;
		foreach ( HorizontalAxisRenderer axis in m_lstBottomAxes )
		{
			int overhang = axis.Axis is ValueAxis ? axis.MaxLabelSize.Width / 2 : 0;
			axis.Size = new Size( plot.Width - overhang, axis.Size.Height );
			AppendChild( axis );
			axis.Draw( new Point( x, y ) );
			y += axis.Size.Height;
		}

		// With a horizontal value axis the plot loses half that axis's widest label on the right;
		// horizontalAxis is then the main horizontal value axis and must exist.
		if ( !properties.IsVerticalValue )
			plot.Width -= horizontalAxis.MaxLabelSize.Width / 2;

		GridRenderer grid = new GridRenderer( m_oChart, plot.Size, verticalAxis, horizontalAxis );
		AppendChild( grid );
		grid.Draw( plot.Location );

		foreach ( ChartDataModel layer in m_oLayerList )
		{
			IAxisRegion layerAxis = axisMap[layer.ValueAxis];
			Rectangle area;
			// The layer's area drops its axis's TickShift from the top for a vertical axis, or
			// from the right for a horizontal one.
			if ( layerAxis is VerticalAxisRenderer )
				area = new Rectangle( plot.X, plot.Y + layerAxis.TickShift, plot.Width, plot.Height - layerAxis.TickShift );
			else
				area = new Rectangle( plot.X, plot.Y, plot.Width - layerAxis.TickShift, plot.Height );

			// Chart types without a case, such as Pie, leave builder null and draw nothing here.
			ChartRenderer builder = null;
			switch ( layer.ChartType )
			{
				case ChartType.Area:
				case ChartType.Area100:
				case ChartType.AreaStacked:
					builder = new AreaRenderer( m_oChart, area.Size, layer, categoryAxis, m_oChart.ChartSpecific.Area );
					break;
				case ChartType.Bar:
				case ChartType.Bar100:
				case ChartType.BarStacked:
					builder = new BarRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.Bubble:
					builder = new BubbleRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.Column:
				case ChartType.Column100:
				case ChartType.ColumnStacked:
					builder = new ColumnRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.FinancialBar:
					builder = new FinancialBarRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.JapaneseCandlestick:
					builder = new JapaneseCandlestickRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.Kagi:
					builder = new KagiChart( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.Line:
					builder = new LineChart( m_oChart, area.Size, layer, categoryAxis, m_oChart.ChartSpecific.Line );
					break;
				case ChartType.RangeArea:
					builder = new RangeAreaRenderer( m_oChart, area.Size, layer, categoryAxis, m_oChart.ChartSpecific.Area );
					break;
				case ChartType.RangeColumn:
					builder = new RangeColumnRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.Renko:
					builder = new RenkoRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.ScatterXY:
					builder = new ScatterLineChart( m_oChart, area.Size, layer, categoryAxis, m_oChart.ChartSpecific.ScatterXY );
					break;
				case ChartType.StepLine:
					builder = new StepLineChart( m_oChart, area.Size, layer, categoryAxis, m_oChart.ChartSpecific.StepLine );
					break;
				case ChartType.ZeroAxisBar:
					builder = new ZeroAxisBarRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
				case ChartType.ZeroAxisColumn:
					builder = new ZeroAxisColumnRenderer( m_oChart, area.Size, layer, categoryAxis );
					break;
			}
			// Postprocess runs before the renderer is drawn, and also when no renderer was made.
			Decorator.Postprocess( layer );
			if ( builder != null )
			{
				AppendChild( builder );
				builder.Draw( area.Location );
			}
		}
	}
}
