/*
 * Draws the reference grid of a chart with two axes: shaded bands and grid lines, spaced by the
 * axis regions' tick lengths and counts. Prepare runs in a fixed order. First come automatic
 * vertical bands, one per tick, when the band collection has no specific band, then vertical bands
 * with their own Min and Max, then the same two kinds of horizontal bands. Last come horizontal
 * and vertical major lines, with minor lines between them. Everything lies below the vertical
 * axis's TickShift, and lines are drawn on Graphics through ShiftPoint.
 */
using System;
using System.Drawing;

using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Configuration;


namespace Cylarel.Chart.CF.Regions
{
	internal class ReferenceGridRegion : BaseChartRegion
	{
		private ChartSettings m_oChart;
		private Size m_Size;
		private VerticalAxisRegion m_oVerticalAxis;
		private HorizontalAxisRegion m_oHorizontalAxis;

		public ReferenceGridRegion(ChartSettings aoChart, Size aoSize, VerticalAxisRegion aoVerticalAxis, HorizontalAxisRegion aoHorizontalAxis)
		{
			m_oChart = aoChart;
			m_Size = aoSize;
			m_oVerticalAxis = aoVerticalAxis;
			m_oHorizontalAxis = aoHorizontalAxis;
		}

		public override void Prepare()
		{
			// create section for left/right bands if any
			int iBandIndex = 0;
			if (m_oChart.ReferenceGrid.VerticalBands.HasNoSpecificBand)
			{
				double dbX = 1;
				// Automatic bands are one minor tick wide when there is more than one minor tick,
				// otherwise one major tick wide: TickLength 40 with 4 minor and 5 major ticks
				// gives 20 bands of 10.
				double dbBandSize = m_oHorizontalAxis.MinorTicks > 1 ? m_oHorizontalAxis.TickLength / m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.TickLength;
				int iBandCount = m_oHorizontalAxis.MinorTicks > 1 ? m_oHorizontalAxis.MajorTicks * m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.MajorTicks;

				// The width is rounded up so that truncated positions leave no gap between bands;
				// the height covers the area below TickShift.
				Size oBandSize = new Size((int)Math.Ceiling(dbBandSize), m_Size.Height - m_oVerticalAxis.TickShift);
				for (int i = 0; i < iBandCount; i++)
				{
					// iBandIndex is passed by reference and kept across the loop, so GetNextBand
					// decides which band comes next.
					Band oBand = m_oChart.ReferenceGrid.VerticalBands.GetNextBand(ref iBandIndex);
					TextRegion oBandRegion = new TextRegion(oBand, oBandSize, oBand.Rotation);
					oBandRegion.Size = oBandSize;
					AppendChild(oBandRegion);

					oBandRegion.Draw(new Point((int)dbX, m_oVerticalAxis.TickShift));
					// dbX keeps the fractional step and only the drawn position is truncated, so
					// rounding does not build up across bands.
					dbX += dbBandSize;
				}
			}

			// user-specified bands
			Rectangle oFullArea = new Rectangle(0,  m_oVerticalAxis.TickShift, m_Size.Width, m_Size.Height - m_oVerticalAxis.TickShift);
			foreach (Band oBand in m_oChart.ReferenceGrid.VerticalBands)
			{
				if (oBand.IsSpecific)
				{
					Rectangle oBandRect = m_oHorizontalAxis.GetBandRectangle(oFullArea, oBand.Min, oBand.Max);
					TextRegion oBandRegion = new TextRegion(oBand, oBandRect.Size, oBand.Rotation);
					oBandRegion.Size = oBandRect.Size;
					AppendChild(oBandRegion);

					oBandRegion.Draw(oBandRect.Location);
				}
			}

			// create section for top/bottom bands if any
			if (m_oChart.ReferenceGrid.HorizontalBands.HasNoSpecificBand)
			{
				// Restarts band selection for the horizontal set.
				iBandIndex = 0;
				double dbY = m_oVerticalAxis.TickShift;
				double dbBandSize = m_oVerticalAxis.MinorTicks > 1 ? m_oVerticalAxis.TickLength / m_oVerticalAxis.MinorTicks : m_oVerticalAxis.TickLength;
				int iBandCount = m_oVerticalAxis.MinorTicks > 1 ? m_oVerticalAxis.MajorTicks * m_oVerticalAxis.MinorTicks : m_oVerticalAxis.MajorTicks;

				Size oBandSize = new Size(m_Size.Width, (int)Math.Ceiling(dbBandSize));
				for (int i = 0; i < iBandCount; i++)
				{
					Band oBand = m_oChart.ReferenceGrid.HorizontalBands.GetNextBand(ref iBandIndex);
					TextRegion oBandRegion = new TextRegion(oBand, oBandSize, oBand.Rotation);
					oBandRegion.Size = oBandSize;
					AppendChild(oBandRegion);
					oBandRegion.Draw(new Point(1, (int)dbY));
					dbY += dbBandSize;
				}
			}

			// user-specified bands
			//	drawn after the vertical bands so that where both intersect
			//	the horizontal band lies above the others (it is the priority band).
			foreach (Band oBand in m_oChart.ReferenceGrid.HorizontalBands)
			{
				if (oBand.IsSpecific)
				{
					Rectangle oBandRect = m_oVerticalAxis.GetBandRectangle(oFullArea, oBand.Min, oBand.Max);
					TextRegion oBandRegion = new TextRegion(oBand, oBandRect.Size, oBand.Rotation);
					oBandRegion.Size = oBandRect.Size;
					AppendChild(oBandRegion);

					oBandRegion.Draw(oBandRect.Location);
				}
			}


			// grid lines

			if (m_oChart.ReferenceGrid.HorizontalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMajor.Thickness > 0)
			{
				// horizontal major
				double dbY = m_oVerticalAxis.TickShift;
				Pen oPen = new Pen(m_oChart.ReferenceGrid.HorizontalMajor.Color, m_oChart.ReferenceGrid.HorizontalMajor.Thickness);
				oPen.DashStyle = m_oChart.ReferenceGrid.HorizontalMajor.DashStyle;
				// Draws MajorTicks lines from TickShift downward, TickLength apart.
				for (int i = 0; i < m_oVerticalAxis.MajorTicks; i++)
				{
					Point oStart = ShiftPoint(new Point(0, (int)dbY));
					Point oEnd = ShiftPoint(new Point(m_Size.Width - 1, (int)dbY));
					Graphics.DrawLine(oPen, oStart.X, oStart.Y, oEnd.X, oEnd.Y);
					

					if (m_oVerticalAxis.MinorTicks > 1 && i < m_oVerticalAxis.MajorTicks && m_oChart.ReferenceGrid.HorizontalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMinor.Thickness > 0)
					{
						// minor also
						double dbMinorStep = m_oVerticalAxis.TickLength / m_oVerticalAxis.MinorTicks;
						double dbMinorY = dbY + dbMinorStep;
						// A minor pen is created and disposed for each major line.
						Pen oMinorPen = new Pen(m_oChart.ReferenceGrid.HorizontalMinor.Color, m_oChart.ReferenceGrid.HorizontalMinor.Thickness);
						oMinorPen.DashStyle = m_oChart.ReferenceGrid.HorizontalMinor.DashStyle;
						for (int k = 0; k < m_oVerticalAxis.MinorTicks - 1; k++)
						{
							oStart = ShiftPoint(new Point(0, (int)dbMinorY));
							oEnd = ShiftPoint(new Point(m_Size.Width - 1, (int)dbMinorY));
							Graphics.DrawLine(oMinorPen, oStart.X, oStart.Y, oEnd.X, oEnd.Y);
							dbMinorY += dbMinorStep;
						}

						oMinorPen.Dispose();
					}

					dbY += m_oVerticalAxis.TickLength;
				}
				oPen.Dispose();
			}
			
			if (m_oChart.ReferenceGrid.VerticalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMajor.Thickness > 0)
			{
				// vertical major
				double dbX = m_oHorizontalAxis.TickLength;
				Pen oPen = new Pen(m_oChart.ReferenceGrid.VerticalMajor.Color, m_oChart.ReferenceGrid.VerticalMajor.Thickness);
				oPen.DashStyle = m_oChart.ReferenceGrid.VerticalMajor.DashStyle;
				for (int i = 0; i < m_oHorizontalAxis.MajorTicks - 1; i++)
				{
					// When CustomTicksX is set, each line takes its x from that array by index
					// instead of from the running sum.
					if (m_oHorizontalAxis.CustomTicksX != null)
						dbX = m_oHorizontalAxis.CustomTicksX[i];

					Point oStart = ShiftPoint(new Point((int)dbX, m_oVerticalAxis.TickShift));
					// Vertical lines run from TickShift to the bottom of the region.
					Point oEnd = ShiftPoint(new Point((int)dbX, m_Size.Height));
					Graphics.DrawLine(oPen, oStart.X, oStart.Y, oEnd.X, oEnd.Y);

					if (m_oHorizontalAxis.MinorTicks > 1 && i < m_oHorizontalAxis.MajorTicks && m_oChart.ReferenceGrid.VerticalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMinor.Thickness > 0)
					{
						// minor also
						double dbMinorStep = m_oHorizontalAxis.TickLength / m_oHorizontalAxis.MinorTicks;
						double dbMinorX = dbX + dbMinorStep;
						Pen oMinorPen = new Pen(m_oChart.ReferenceGrid.VerticalMinor.Color, m_oChart.ReferenceGrid.VerticalMinor.Thickness);
						oMinorPen.DashStyle = m_oChart.ReferenceGrid.VerticalMinor.DashStyle;
						for (int k = 0; k < m_oHorizontalAxis.MinorTicks - 1; k++)
						{
							oStart = ShiftPoint(new Point((int)dbMinorX, m_oVerticalAxis.TickShift));
							oEnd = ShiftPoint(new Point((int)dbMinorX, m_Size.Height));
							Graphics.DrawLine(oMinorPen, oStart.X, oStart.Y, oEnd.X, oEnd.Y);
							dbMinorX += dbMinorStep;
						}

						oMinorPen.Dispose();
					}

					dbX += m_oHorizontalAxis.TickLength;
				}
				oPen.Dispose();
			}
		}

	}
}
