using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// The Gradient class contains size of the gradients which have to be drew.
/// </summary>
class GridRenderer : ChartRegion
{
	private ChartSettings m_oChart;
	private Size m_Size;
	private VerticalAxisRenderer m_oCategoryAxis;
	private HorizontalAxisRenderer m_oValueAxis;

	/// <summary>
	/// The constructor of Gradient.
	/// </summary>
	/// <param name="oChart">The chart settings.</param>
	/// <param name="NewSize">The size of the grid.</param>
	/// <param name="CategoryAxis">The axis whose ticks place the horizontal lines and bands.</param>
	/// <param name="ValueAxis">The axis whose ticks place the vertical lines and bands.</param>
	public GridRenderer(ChartSettings oChart, Size NewSize, VerticalAxisRenderer CategoryAxis, HorizontalAxisRenderer ValueAxis)
	{
		this.m_oChart = oChart;
        this.m_Size = NewSize;
		this.m_oCategoryAxis = CategoryAxis;
		this.m_oValueAxis = ValueAxis;
	}

	/// <summary>
	/// Prepare the gradient.
	/// </summary>
	public override void Prepare()
	{
		// Without specific bands, one cycling band is drawn per minor step, or per major step when
		// there are no minor ticks.
		if (m_oChart.ReferenceGrid.VerticalBands.HasNoSpecificBand)
		{
			int qw = 0;
			// Starts at 1 to leave the first pixel column clear.
			double width = 1;
			double widthDouble = m_oValueAxis.MinorTicks > 1 ? m_oValueAxis.TickLength / m_oValueAxis.MinorTicks : m_oValueAxis.TickLength;
			int MinorTicksTemp = m_oValueAxis.MinorTicks > 1 ? m_oValueAxis.MajorTicks * m_oValueAxis.MinorTicks : m_oValueAxis.MajorTicks;
			// Widths are rounded up so neighbouring bands leave no gaps between them.
			Size size1 = new Size((int)Math.Ceiling(widthDouble), m_Size.Height - m_oCategoryAxis.TickShift);
			for (int gr1Count = 0; gr1Count < MinorTicksTemp; gr1Count++)
			{
				// GetNextBand advances qw, cycling through the configured bands.
				Band b = m_oChart.ReferenceGrid.VerticalBands.GetNextBand(ref qw);
				RotatedText t = new RotatedText(b, size1, b.Rotation);
				t.Size = size1;
				base.AppendChild(t);
				t.Draw(new Point((int)width, m_oCategoryAxis.TickShift));
				width = width + widthDouble;
			}
		}

		Rectangle chartRect = new Rectangle(0, m_oCategoryAxis.TickShift, m_Size.Width, m_Size.Height - m_oCategoryAxis.TickShift);
		// Specific bands are placed by their own Min and Max through the axis band rectangle,
		// separately from the tick-based bands.
		foreach (Band band in m_oChart.ReferenceGrid.VerticalBands)
			if (band.IsSpecific)
			{
				Rectangle rect = m_oValueAxis.GetBandRectangle(chartRect, band.Min, band.Max);
				RotatedText t = new RotatedText(band, rect.Size, band.Rotation);
				t.Size = rect.Size;
				base.AppendChild(t);
				t.Draw(rect.Location);
			}

		if (m_oChart.ReferenceGrid.HorizontalBands.HasNoSpecificBand)
		{
			int qw = 0;
			double height = m_oCategoryAxis.TickShift;
			double heightDouble = m_oCategoryAxis.MinorTicks > 1 ? m_oCategoryAxis.TickLength / m_oCategoryAxis.MinorTicks : m_oCategoryAxis.TickLength;
			int MinorTicksTemp = m_oCategoryAxis.MinorTicks > 1 ? m_oCategoryAxis.MajorTicks * m_oCategoryAxis.MinorTicks : m_oCategoryAxis.MajorTicks;
			// Heights are rounded up so neighbouring bands leave no gaps between them.
			Size size2 = new Size(m_Size.Width, (int)Math.Ceiling(heightDouble));
			for (int gr2Count = 0; gr2Count < MinorTicksTemp; gr2Count++)
			{
				Band b = m_oChart.ReferenceGrid.HorizontalBands.GetNextBand(ref qw);
				RotatedText t = new RotatedText(b, size2, b.Rotation);
				t.Size = size2;
				base.AppendChild(t);
				t.Draw(new Point(1, (int)height));
				height = height + heightDouble;
			}
		}

		foreach (Band band in this.m_oChart.ReferenceGrid.HorizontalBands)
			if (band.IsSpecific)
			{
				Rectangle rect = m_oCategoryAxis.GetBandRectangle(chartRect, band.Min, band.Max);
				RotatedText t = new RotatedText(band, rect.Size, band.Rotation);
				t.Size = rect.Size;
				base.AppendChild(t);
				t.Draw(rect.Location);
			}

		if (m_oChart.ReferenceGrid.HorizontalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMajor.Thickness > 0)
		{
			double height = m_oCategoryAxis.TickShift;
			Pen p1 = new Pen(m_oChart.ReferenceGrid.HorizontalMajor.Color, m_oChart.ReferenceGrid.HorizontalMajor.Thickness);
			p1.DashStyle = m_oChart.ReferenceGrid.HorizontalMajor.DashStyle;
			// One horizontal line per major tick, starting at the category axis tick shift.
			for (int ind1 = 0; ind1 < m_oCategoryAxis.MajorTicks; ind1++)
			{
				Point from = base.ShiftPoint(new Point(0, (int)height));
				Point to = base.ShiftPoint(new Point(m_Size.Width - 1, (int)height));
				this.Graphics.DrawLine(p1, from.X, from.Y, to.X, to.Y);

				if (m_oCategoryAxis.MinorTicks > 1 && ind1 < m_oCategoryAxis.MajorTicks &&
					m_oChart.ReferenceGrid.HorizontalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMinor.Thickness > 0)
				{
					double dTickLength = m_oCategoryAxis.TickLength / m_oCategoryAxis.MinorTicks;
					double th = height + dTickLength;
					Pen p2 = new Pen(m_oChart.ReferenceGrid.HorizontalMinor.Color, m_oChart.ReferenceGrid.HorizontalMinor.Thickness);
					p2.DashStyle = m_oChart.ReferenceGrid.HorizontalMinor.DashStyle;
					for (int ind12 = 0; ind12 < m_oCategoryAxis.MinorTicks - 1; ind12++)
					{
						from = this.ShiftPoint(new Point(0, (int)th));
						to = this.ShiftPoint(new Point(m_Size.Width - 1, (int)th));
						this.Graphics.DrawLine(p2, from.X, from.Y, to.X, to.Y);
						th = th + dTickLength;
					}
					p2.Dispose();
				}

				height = height + m_oCategoryAxis.TickLength;
			}
			p1.Dispose();
		}

		if (m_oChart.ReferenceGrid.VerticalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMajor.Thickness > 0)
		{
			// Vertical lines skip position 0 and stop one short of the tick count, leaving out
			// both ends.
			double width = m_oValueAxis.TickLength;
			Pen p1 = new Pen(m_oChart.ReferenceGrid.VerticalMajor.Color, m_oChart.ReferenceGrid.VerticalMajor.Thickness);
			p1.DashStyle = m_oChart.ReferenceGrid.VerticalMajor.DashStyle;
			for (int ind1 = 0; ind1 < m_oValueAxis.MajorTicks - 1; ind1++)
			{
				// For scatter charts the pixel positions computed by HorizontalAxisRenderer replace the even
				// spacing.
				if (m_oValueAxis.CustomTicksX != null)
					width = m_oValueAxis.CustomTicksX[ind1];
				Point from = base.ShiftPoint(new Point((int)width, m_oCategoryAxis.TickShift));
				Point to = base.ShiftPoint(new Point((int)width, m_Size.Height));
				this.Graphics.DrawLine(p1, from.X, from.Y, to.X, to.Y);

				if (m_oValueAxis.MinorTicks > 1 && ind1 < m_oValueAxis.MajorTicks &&
					m_oChart.ReferenceGrid.VerticalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMinor.Thickness > 0)
				{
					double dTickLength = m_oValueAxis.TickLength / m_oValueAxis.MinorTicks;
					double tw = width + dTickLength;
					Pen p2 = new Pen(m_oChart.ReferenceGrid.VerticalMinor.Color, m_oChart.ReferenceGrid.VerticalMinor.Thickness);
					p2.DashStyle = m_oChart.ReferenceGrid.VerticalMinor.DashStyle;
					for (int ind12 = 0; ind12 < m_oValueAxis.MinorTicks - 1; ind12++)
					{
						from = this.ShiftPoint(new Point((int)tw, m_oCategoryAxis.TickShift));
						to = this.ShiftPoint(new Point((int)tw, m_Size.Height));
						this.Graphics.DrawLine(p2, from.X, from.Y, to.X, to.Y);
						tw = tw + dTickLength;
					}
					p2.Dispose();
				}

				width = width + m_oValueAxis.TickLength;
			}
			p1.Dispose();
		}
	}
}
