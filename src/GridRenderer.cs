/*
 * Paints the plot-area grid in a single Prepare call. It draws automatic bands when no specific
 * band is configured, then bands placed by their own Min and Max values, then major and minor grid
 * lines. Each direction is placed by the ticks of the opposite axis renderer. Bands are added as
 * RotatedText children, while lines go straight onto Graphics with pens disposed after use.
 * HorizontalAxisRenderer.Prepare sets TickLength and, for scatter charts, turns CustomTicksX into
 * pixels, so that axis must be prepared before this grid.
 */
using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Draws the reference grid of a plot area: the vertical and horizontal bands and the major and
/// minor grid lines.
/// </summary>
class GridRenderer : ChartRegion
{
	private ChartSettings m_oChart;
	private Size m_Size;
	/// <summary>
	/// The axis renderers supply tick counts, spacing and the top offset TickShift that every band
	/// and line starts below.
	/// </summary>
	private VerticalAxisRenderer m_oVerticalAxis;
	private HorizontalAxisRenderer m_oHorizontalAxis;

	/// <summary>
	/// Creates the grid for a plot area of the given size, placed by the ticks of its two axes.
	/// </summary>
	/// <param name="oChart">The chart settings.</param>
	/// <param name="oSize">The size of the grid.</param>
	/// <param name="oVerticalAxis">The axis whose ticks place the horizontal lines and bands.</param>
	/// <param name="oHorizontalAxis">The axis whose ticks place the vertical lines and bands.</param>
	public GridRenderer(ChartSettings oChart, Size oSize, VerticalAxisRenderer oVerticalAxis, HorizontalAxisRenderer oHorizontalAxis)
	{
		this.m_oChart = oChart;
        this.m_Size = oSize;
		this.m_oVerticalAxis = oVerticalAxis;
		this.m_oHorizontalAxis = oHorizontalAxis;
	}

	/// <summary>
	/// Draws the bands first and the grid lines over them.
	/// </summary>
	public override void Prepare()
	{
		if (m_oChart.ReferenceGrid.VerticalBands.HasNoSpecificBand)
		{
			int bandIndex = 0;
			// Automatic vertical bands start one pixel in from the left edge.
			double x = 1;
			// With minor ticks each band spans one minor step, otherwise one major step:
			// TickLength 50 and MinorTicks 4 give 12.5 pixels, and MajorTicks 5 then gives 20
			// bands.
			double dBandWidth = m_oHorizontalAxis.MinorTicks > 1 ? m_oHorizontalAxis.TickLength / m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.TickLength;
			int bandCount = m_oHorizontalAxis.MinorTicks > 1 ? m_oHorizontalAxis.MajorTicks * m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.MajorTicks;
			// Widths are rounded up so neighbouring bands leave no gaps between them.
			Size bandSize = new Size((int)Math.Ceiling(dBandWidth), m_Size.Height - m_oVerticalAxis.TickShift);
			for (int i = 0; i < bandCount; i++)
			{
				// GetNextBand advances bandIndex, cycling through the configured bands.
				Band nextBand = m_oChart.ReferenceGrid.VerticalBands.GetNextBand(ref bandIndex);
				RotatedText bandText = new RotatedText(nextBand, bandSize, nextBand.Rotation);
				bandText.Size = bandSize;
				base.AppendChild(bandText);
				bandText.Draw(new Point((int)x, m_oVerticalAxis.TickShift));
				x = x + dBandWidth;
			}
		}

		// This is the plot rectangle below TickShift, and specific bands are mapped into it from
		// their Min and Max values.
		Rectangle chartRect = new Rectangle(0, m_oVerticalAxis.TickShift, m_Size.Width, m_Size.Height - m_oVerticalAxis.TickShift);
		// Every specific band is drawn, whether or not automatic bands were drawn above.
		foreach (Band band in m_oChart.ReferenceGrid.VerticalBands)
			if (band.IsSpecific)
			{
				Rectangle rect = m_oHorizontalAxis.GetBandRectangle(chartRect, band.Min, band.Max);
				RotatedText bandText = new RotatedText(band, rect.Size, band.Rotation);
				bandText.Size = rect.Size;
				base.AppendChild(bandText);
				bandText.Draw(rect.Location);
			}

		if (m_oChart.ReferenceGrid.HorizontalBands.HasNoSpecificBand)
		{
			int bandIndex = 0;
			// Automatic horizontal bands run down from TickShift, and each is as wide as the plot.
			double y = m_oVerticalAxis.TickShift;
			double dBandHeight = m_oVerticalAxis.MinorTicks > 1 ? m_oVerticalAxis.TickLength / m_oVerticalAxis.MinorTicks : m_oVerticalAxis.TickLength;
			int bandCount = m_oVerticalAxis.MinorTicks > 1 ? m_oVerticalAxis.MajorTicks * m_oVerticalAxis.MinorTicks : m_oVerticalAxis.MajorTicks;
			Size bandSize = new Size(m_Size.Width, (int)Math.Ceiling(dBandHeight));
			for (int i = 0; i < bandCount; i++)
			{
				Band nextBand = m_oChart.ReferenceGrid.HorizontalBands.GetNextBand(ref bandIndex);
				RotatedText bandText = new RotatedText(nextBand, bandSize, nextBand.Rotation);
				bandText.Size = bandSize;
				base.AppendChild(bandText);
				bandText.Draw(new Point(1, (int)y));
				y = y + dBandHeight;
			}
		}

		foreach (Band band in this.m_oChart.ReferenceGrid.HorizontalBands)
			if (band.IsSpecific)
			{
				Rectangle rect = m_oVerticalAxis.GetBandRectangle(chartRect, band.Min, band.Max);
				RotatedText bandText = new RotatedText(band, rect.Size, band.Rotation);
				bandText.Size = rect.Size;
				base.AppendChild(bandText);
				bandText.Draw(rect.Location);
			}

		// A transparent colour or zero thickness turns the major lines off, and the minor lines
		// with them, because those are drawn inside this loop.
		if (m_oChart.ReferenceGrid.HorizontalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMajor.Thickness > 0)
		{
			double y = m_oVerticalAxis.TickShift;
			Pen majorPen = new Pen(m_oChart.ReferenceGrid.HorizontalMajor.Color, m_oChart.ReferenceGrid.HorizontalMajor.Thickness);
			majorPen.DashStyle = m_oChart.ReferenceGrid.HorizontalMajor.DashStyle;
			// Draws one line per major tick, starting at the top offset and stepping down by
			// TickLength.
			for (int tick = 0; tick < m_oVerticalAxis.MajorTicks; tick++)
			{
				Point from = base.ShiftPoint(new Point(0, (int)y));
				Point to = base.ShiftPoint(new Point(m_Size.Width - 1, (int)y));
				this.Graphics.DrawLine(majorPen, from.X, from.Y, to.X, to.Y);

				if (m_oVerticalAxis.MinorTicks > 1 && tick < m_oVerticalAxis.MajorTicks &&
					m_oChart.ReferenceGrid.HorizontalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMinor.Thickness > 0)
				{
					double dMinorTickLength = m_oVerticalAxis.TickLength / m_oVerticalAxis.MinorTicks;
					double minorY = y + dMinorTickLength;
					// A new minor pen is created and disposed for each major tick.
					Pen minorPen = new Pen(m_oChart.ReferenceGrid.HorizontalMinor.Color, m_oChart.ReferenceGrid.HorizontalMinor.Thickness);
					minorPen.DashStyle = m_oChart.ReferenceGrid.HorizontalMinor.DashStyle;
					for (int minorTick = 0; minorTick < m_oVerticalAxis.MinorTicks - 1; minorTick++)
					{
						from = this.ShiftPoint(new Point(0, (int)minorY));
						to = this.ShiftPoint(new Point(m_Size.Width - 1, (int)minorY));
						this.Graphics.DrawLine(minorPen, from.X, from.Y, to.X, to.Y);
						minorY = minorY + dMinorTickLength;
					}
					minorPen.Dispose();
				}

				y = y + m_oVerticalAxis.TickLength;
			}
			majorPen.Dispose();
		}

		if (m_oChart.ReferenceGrid.VerticalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMajor.Thickness > 0)
		{
			// The first vertical line sits one TickLength from the left edge, and the loop draws
			// MajorTicks - 1 lines, so neither plot edge gets one: 5 ticks of 100 give lines at
			// 100, 200, 300 and 400.
			double x = m_oHorizontalAxis.TickLength;
			Pen majorPen = new Pen(m_oChart.ReferenceGrid.VerticalMajor.Color, m_oChart.ReferenceGrid.VerticalMajor.Thickness);
			majorPen.DashStyle = m_oChart.ReferenceGrid.VerticalMajor.DashStyle;
			for (int tick = 0; tick < m_oHorizontalAxis.MajorTicks - 1; tick++)
			{
				// For scatter charts the pixel positions computed by HorizontalAxisRenderer replace the even
				// spacing.
				if (m_oHorizontalAxis.CustomTicksX != null)
					x = m_oHorizontalAxis.CustomTicksX[tick];
				// Vertical lines run from the top offset down to the bottom of the plot.
				Point from = base.ShiftPoint(new Point((int)x, m_oVerticalAxis.TickShift));
				Point to = base.ShiftPoint(new Point((int)x, m_Size.Height));
				this.Graphics.DrawLine(majorPen, from.X, from.Y, to.X, to.Y);

				// A scatter axis sets MinorTicks to 0, so custom ticks get no minor lines.
				if (m_oHorizontalAxis.MinorTicks > 1 && tick < m_oHorizontalAxis.MajorTicks &&
					m_oChart.ReferenceGrid.VerticalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMinor.Thickness > 0)
				{
					double dMinorTickLength = m_oHorizontalAxis.TickLength / m_oHorizontalAxis.MinorTicks;
					double minorX = x + dMinorTickLength;
					Pen minorPen = new Pen(m_oChart.ReferenceGrid.VerticalMinor.Color, m_oChart.ReferenceGrid.VerticalMinor.Thickness);
					minorPen.DashStyle = m_oChart.ReferenceGrid.VerticalMinor.DashStyle;
					for (int minorTick = 0; minorTick < m_oHorizontalAxis.MinorTicks - 1; minorTick++)
					{
						from = this.ShiftPoint(new Point((int)minorX, m_oVerticalAxis.TickShift));
						to = this.ShiftPoint(new Point((int)minorX, m_Size.Height));
						this.Graphics.DrawLine(minorPen, from.X, from.Y, to.X, to.Y);
						minorX = minorX + dMinorTickLength;
					}
					minorPen.Dispose();
				}

				x = x + m_oHorizontalAxis.TickLength;
			}
			majorPen.Dispose();
		}
	}
}
