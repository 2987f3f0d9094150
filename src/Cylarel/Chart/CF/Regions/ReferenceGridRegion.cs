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

		/// <summary>
		/// Draws bands first, then grid lines over them. Default bands are laid out one per tick
		/// and cycle through GetNextBand. User-specified bands are placed by their Min and Max on
		/// the axis.
		/// </summary>
		public override void Prepare()
		{
			// create section for left/right bands if any
			int idx = 0;
			if (m_oChart.ReferenceGrid.VerticalBands.HasNoSpecificBand)
			{
				double dbW = 1;
				// One band per minor tick when there are minor ticks, otherwise one per major
				// tick. For example, a tick length of 30 with 3 minor ticks gives bands 10 wide, 3
				// × MajorTicks of them.
				double dbTickW = m_oHorizontalAxis.MinorTicks > 1 ? (double)m_oHorizontalAxis.TickLength / (double)m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.TickLength;
				int iLim = m_oHorizontalAxis.MinorTicks > 1 ? m_oHorizontalAxis.MajorTicks * m_oHorizontalAxis.MinorTicks : m_oHorizontalAxis.MajorTicks;

				Size oLSize = new Size((int)Math.Ceiling(dbTickW), m_Size.Height - m_oVerticalAxis.TickShift);
				for (int i = 0; i < iLim; i++)
				{
					Band oBand = m_oChart.ReferenceGrid.VerticalBands.GetNextBand(ref idx);
					TextRegion oTR = new TextRegion(oBand, oLSize, oBand.Rotation);
					oTR.Size = oLSize;
					AppendChild(oTR);

					oTR.Draw(new Point((int)dbW, m_oVerticalAxis.TickShift));
					dbW += dbTickW;
				}
			}

			// user-specified bands
			Rectangle oFullArea = new Rectangle(0,  m_oVerticalAxis.TickShift, m_Size.Width, m_Size.Height - m_oVerticalAxis.TickShift);
			foreach (Band oBand in m_oChart.ReferenceGrid.VerticalBands)
			{
				if (oBand.IsSpecific)
				{
					Rectangle rc = m_oHorizontalAxis.GetBandRectangle(oFullArea, oBand.Min, oBand.Max);
					TextRegion oTR = new TextRegion(oBand, rc.Size, oBand.Rotation);
					oTR.Size = rc.Size;
					AppendChild(oTR);

					oTR.Draw(rc.Location);
				}
			}

			// create section for top/bottom bands if any
			if (m_oChart.ReferenceGrid.HorizontalBands.HasNoSpecificBand)
			{
				// The band cursor restarts so that the horizontal bands cycle from their own first
				// band.
				idx = 0;
				double dbH = m_oVerticalAxis.TickShift;
				double dbTickW = m_oVerticalAxis.MinorTicks > 1 ? (double)m_oVerticalAxis.TickLength / (double)m_oVerticalAxis.MinorTicks : m_oVerticalAxis.TickLength;
				int iLim = m_oVerticalAxis.MinorTicks > 1 ? m_oVerticalAxis.MajorTicks * m_oVerticalAxis.MinorTicks : m_oVerticalAxis.MajorTicks;

				Size oLSize = new Size(m_Size.Width, (int)Math.Ceiling(dbTickW));
				for (int i = 0; i < iLim; i++)
				{
					Band oBand = m_oChart.ReferenceGrid.HorizontalBands.GetNextBand(ref idx);
					TextRegion oTR = new TextRegion(oBand, oLSize, oBand.Rotation);
					oTR.Size = oLSize;
					AppendChild(oTR);
					oTR.Draw(new Point(1, (int)dbH));
					dbH += dbTickW;
				}
			}

			// user-specified bands
			//	drawn after the vertical bands so that where both intersect
			//	the horizontal band lies above the others (it is the priority band).
			foreach (Band oBand in m_oChart.ReferenceGrid.HorizontalBands)
			{
				if (oBand.IsSpecific)
				{
					Rectangle rc = m_oVerticalAxis.GetBandRectangle(oFullArea, oBand.Min, oBand.Max);
					TextRegion oTR = new TextRegion(oBand, rc.Size, oBand.Rotation);
					oTR.Size = rc.Size;
					AppendChild(oTR);

					oTR.Draw(rc.Location);
				}
			}


			// grid lines

			if (m_oChart.ReferenceGrid.HorizontalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMajor.Thickness > 0)
			{
				// horizontal major
				double dbH = m_oVerticalAxis.TickShift;
				Pen op = new Pen(m_oChart.ReferenceGrid.HorizontalMajor.Color, m_oChart.ReferenceGrid.HorizontalMajor.Thickness);
				op.DashStyle = m_oChart.ReferenceGrid.HorizontalMajor.DashStyle;
				for (int i = 0; i < m_oVerticalAxis.MajorTicks; i++)
				{
					Point p1 = ShiftPoint(new Point(0, (int)dbH));
					Point p2 = ShiftPoint(new Point(m_Size.Width - 1, (int)dbH));
					Graphics.DrawLine(op, p1.X, p1.Y, p2.X, p2.Y);
					

					// Minor lines fill the MinorTicks - 1 positions strictly between two major
					// lines.
					if (m_oVerticalAxis.MinorTicks > 1 && i < m_oVerticalAxis.MajorTicks && m_oChart.ReferenceGrid.HorizontalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.HorizontalMinor.Thickness > 0)
					{
						// minor also
						double dbTW = (double)m_oVerticalAxis.TickLength / (double)m_oVerticalAxis.MinorTicks;
						double dbH2 = dbH + dbTW;
						Pen op2 = new Pen(m_oChart.ReferenceGrid.HorizontalMinor.Color, m_oChart.ReferenceGrid.HorizontalMinor.Thickness);
						op2.DashStyle = m_oChart.ReferenceGrid.HorizontalMinor.DashStyle;
						for (int k = 0; k < m_oVerticalAxis.MinorTicks - 1; k++)
						{
							p1 = ShiftPoint(new Point(0, (int)dbH2));
							p2 = ShiftPoint(new Point(m_Size.Width - 1, (int)dbH2));
							Graphics.DrawLine(op2, p1.X, p1.Y, p2.X, p2.Y);
							dbH2 += dbTW;
						}

						op2.Dispose();
					}

					dbH += m_oVerticalAxis.TickLength;
				}
				op.Dispose();
			}
			
			if (m_oChart.ReferenceGrid.VerticalMajor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMajor.Thickness > 0)
			{
				// vertical major
				double dbW = m_oHorizontalAxis.TickLength;
				Pen op = new Pen(m_oChart.ReferenceGrid.VerticalMajor.Color, m_oChart.ReferenceGrid.VerticalMajor.Thickness);
				op.DashStyle = m_oChart.ReferenceGrid.VerticalMajor.DashStyle;
				// Starts one tick length in and draws MajorTicks - 1 lines, so the left edge gets
				// no line. CustomTicksX, when set, replaces the computed position.
				for (int i = 0; i < m_oHorizontalAxis.MajorTicks - 1; i++)
				{
					if (m_oHorizontalAxis.CustomTicksX != null)
						dbW = m_oHorizontalAxis.CustomTicksX[i];

					Point p1 = ShiftPoint(new Point((int)dbW, m_oVerticalAxis.TickShift));
					Point p2 = ShiftPoint(new Point((int)dbW, m_Size.Height));
					Graphics.DrawLine(op, p1.X, p1.Y, p2.X, p2.Y);

					if (m_oHorizontalAxis.MinorTicks > 1 && i < m_oHorizontalAxis.MajorTicks && m_oChart.ReferenceGrid.VerticalMinor.Color != Color.Transparent && m_oChart.ReferenceGrid.VerticalMinor.Thickness > 0)
					{
						// minor also
						double dbTW = (double)m_oHorizontalAxis.TickLength / (double)m_oHorizontalAxis.MinorTicks;
						double dbW2 = dbW + dbTW;
						Pen op2 = new Pen(m_oChart.ReferenceGrid.VerticalMinor.Color, (float)m_oChart.ReferenceGrid.VerticalMinor.Thickness);
						op2.DashStyle = m_oChart.ReferenceGrid.VerticalMinor.DashStyle;
						for (int k = 0; k < m_oHorizontalAxis.MinorTicks - 1; k++)
						{
							p1 = ShiftPoint(new Point((int)dbW2, m_oVerticalAxis.TickShift));
							p2 = ShiftPoint(new Point((int)dbW2, m_Size.Height));
							Graphics.DrawLine(op2, p1.X, p1.Y, p2.X, p2.Y);
							dbW2 += dbTW;
						}

						op2.Dispose();
					}

					dbW += m_oHorizontalAxis.TickLength;
				}
				op.Dispose();
			}
		}

	}
}
