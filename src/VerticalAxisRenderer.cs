/*
 * Lays out and draws a vertical axis from left to right as title, labels, ticks and axis line. The
 * layout is mirrored when a value axis is aligned right. The constructor measures the title turned
 * 90 degrees and every label to derive the width; the height is the title's rotated height until
 * Size is set. Prepare works out where ticks start and how far apart they are, then draws title,
 * labels with ticks, and axis line in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

 class VerticalAxisRenderer : ChartRegion, IAxisRegion
{
	 const int m_iLabelPadding = 2;

	 AxisDecoration m_oAxis;

	 int m_iMajorTickCount;
	 int m_iMinorTickCount;

	 System.Drawing.Size m_Size;
	 RotatedText m_TitleRenderer;

	 System.Drawing.Size m_TitleSize;
	 System.Drawing.Size m_MaxLabelSize;
	 int m_iTickLength;

	 List<RotatedText> m_LabelRenderers = new List<RotatedText>();

	 ValueAxis m_oValueAxis;
	 int m_iTickStart;
	 int m_iTickFinish;
	 double m_dTickLength;

	 public VerticalAxisRenderer(AxisDecoration oAxis, int iMajorTickCount, int iMinorTickCount, List<Object> oLabels)
	{
		m_oAxis = oAxis;
		m_iMajorTickCount = iMajorTickCount;
		m_iMinorTickCount = iMinorTickCount;

		m_TitleRenderer = new RotatedText(oAxis.Title, new Size(0, 0), 90);
		m_TitleSize = m_TitleRenderer.TextSize;

		m_MaxLabelSize = new Size(0, 0);

		foreach (Object oLabel in oLabels)
		{
			// The axis's single Label component is reused: its value is set per entry, and each
			// RotatedText takes its text in its constructor, so every renderer keeps its own
			// string.
			oAxis.Label.SetValueInternal(ResourceStrings.label_value, oLabel, false);	
			RotatedText label = new RotatedText(oAxis.Label, new Size(0, 0), oAxis.Label.Rotation);
			Size size = label.TextSize;
			m_MaxLabelSize.Width = Math.Max(m_MaxLabelSize.Width, size.Width);
			m_MaxLabelSize.Height = Math.Max(m_MaxLabelSize.Height, size.Height);
			m_LabelRenderers.Add(label);
		}

		m_iTickLength = Math.Max(oAxis.MajorTick.Length, oAxis.MinorTick.Length);
		// Title 14, widest label 30, longest tick 5, thickness 1 and padding 2 on each side give a
		// width of 54.
		m_Size = new Size(m_TitleSize.Width + m_MaxLabelSize.Width + m_iTickLength + oAxis.Thickness + m_iLabelPadding * 2, m_TitleSize.Height);
	
	}

	public override void Prepare()
	{
		bool isValueAxis = (m_oAxis is ValueAxis);
		m_oValueAxis = m_oAxis as ValueAxis;

		// Value-axis ticks run from half a label height below the top to half above the bottom, so
		// labels center on them; category ticks start at 0 and mark band edges. With height 200,
		// label height 20 and 4 major ticks, a value axis gets start 10 and spacing 45.
		m_iTickStart = isValueAxis ? m_MaxLabelSize.Height / 2 : 0;
		m_iTickFinish = isValueAxis ? m_MaxLabelSize.Height / 2 : m_MaxLabelSize.Height;

		m_dTickLength = (double)(m_Size.Height - m_iTickStart * 2) / m_iMajorTickCount;

		DrawTitle();
		DrawLabels();
		DrawAxis();

	}

	private void DrawTitle()
	{
		AppendChild(m_TitleRenderer);
		m_TitleRenderer.Size = new Size(m_TitleSize.Width, m_Size.Height - m_iTickStart);

		Point point = new Point(0, 0);
		if (m_oValueAxis != null)
			point = m_oValueAxis.Alignment == AxisAlignment.Left ? new Point(0, 0) : new Point(m_Size.Width - m_TitleSize.Width, 0);
		m_TitleRenderer.Draw(point);
	}

	private void DrawLabels()
	{
		int labelX = m_TitleSize.Width + m_iLabelPadding;
		double labelY = 0;
		// Major ticks end where the longest tick ends, so shorter major and minor ticks line up on
		// the axis side.
		int tickX = labelX + m_MaxLabelSize.Width + m_iLabelPadding + m_iTickLength - m_oAxis.MajorTick.Length;
		// A value axis puts its first tick at the first label's center; a category axis puts it at
		// the bottom of the first band.
		double tickY = m_oValueAxis != null ? labelY + m_iTickFinish : m_dTickLength;

		if (m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right)
		{
			labelX = m_Size.Width - m_TitleSize.Width - m_iLabelPadding - m_MaxLabelSize.Width;
			tickX = labelX - m_iLabelPadding - m_iTickLength;
		}

		Point begin, finish;
		Pen pen = new Pen(m_oAxis.Color, m_oAxis.MajorTick.Thickness);
		int iTick = 0;

		foreach (RotatedText label in m_LabelRenderers)
		{
			if (label != null)
			{
				AppendChild(label);
				if (m_oValueAxis != null)
					label.Size = m_MaxLabelSize;
				else
					label.Size = new System.Drawing.Size(m_MaxLabelSize.Width, (int)m_dTickLength);

				label.Draw(new Point(labelX, (int)labelY));

				begin = this.ShiftPoint(new Point(tickX, (int)tickY));
				finish = this.ShiftPoint(new Point(tickX + m_oAxis.MajorTick.Length, (int)tickY));
				Graphics.DrawLine(pen, begin.X, begin.Y, finish.X, finish.Y);

				// Each major interval splits into m_iMinorTickCount parts with one fewer minor
				// tick between them: spacing 45 and 3 parts give ticks 15 and 30 below the major
				// tick. No minor ticks follow a tick at index m_iMajorTickCount or later.
				if (m_iMinorTickCount > 1 && iTick < m_iMajorTickCount)
				{
					double dMinorTick = m_dTickLength / m_iMinorTickCount;
					double dMinorY = tickY + dMinorTick;

					int tickMinorX = labelX + m_MaxLabelSize.Width + m_iLabelPadding + m_iTickLength - m_oAxis.MinorTick.Length;

					if (m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right)
						tickMinorX = tickX;

					Pen minorPen = new Pen(m_oAxis.Color, m_oAxis.MinorTick.Thickness);
					for (int j = 0; j < m_iMinorTickCount - 1; j++)
					{
						begin = this.ShiftPoint(new Point(tickMinorX, (int)dMinorY));
						finish = this.ShiftPoint(new Point(tickMinorX + m_oAxis.MinorTick.Length, (int)dMinorY));
						Graphics.DrawLine(minorPen, begin.X, begin.Y, finish.X, finish.Y);
						dMinorY += dMinorTick;
					}
					minorPen.Dispose();
				}
			}

			labelY += m_dTickLength;
			tickY += m_dTickLength;

			iTick++;
		}

		pen.Dispose();
	}

	private void DrawAxis()
	{
		// Half the thickness, rounded up: a thickness of 3 gives 2.
		int x = m_Size.Width - (int)Math.Ceiling((double)m_oAxis.Thickness / 2);
		// A right-aligned value axis draws its line at the left edge, next to its ticks.
		if (m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right)
			x = 0;
		Point begin = this.ShiftPoint(new Point(x, m_iTickStart));
		Point finish = this.ShiftPoint(new Point(x, m_Size.Height - m_iTickStart));
		Pen axisPen = new Pen(m_oAxis.Color, m_oAxis.Thickness);
		Graphics.DrawLine(axisPen, begin.X, begin.Y, finish.X, finish.Y);

		axisPen.Dispose();
	}


	#region Properties
	public virtual System.Drawing.Size Size
	{
		get { return m_Size; }
		set { m_Size = value; }
	}

	public System.Drawing.Size MaxLabelSize
	{
		get { return m_MaxLabelSize; }
	}

	public AxisDecoration Axis
	{
		get { return m_oAxis; }
	}

	public int MajorTicks
	{
		get { return m_iMajorTickCount; }
	}

	public int MinorTicks
	{
		get { return m_iMinorTickCount; }
	}

	public int TickShift
	{
		get { return m_iTickStart; }
	}

	public double TickLength
	{
		get { return m_dTickLength; }
	}
	#endregion

	
	public Rectangle GetBandRectangle(Rectangle oBounds, double dFrom, double dTo)
	{
		double dMin = double.NaN;
		double dMax = double.NaN;

		if (m_oValueAxis != null)
		{
			// A set negative minimum replaces the calculated one as the low end.
			if (m_oValueAxis.IsNegativeMinSet)
			{
				dMin = m_oValueAxis.NegativeMin;
			}
			else
			{
				dMin = m_oValueAxis.CalcMin;
			}

			dMax = m_oValueAxis.CalcMax;
		}
		else if (m_oAxis is CategoryList)
		{
			CategoryList categoryList = m_oAxis as CategoryList;
			dMin = 0;
			dMax = categoryList.Count;
		}

		double dRange = dMax - dMin;
		
		// Pixel rows grow downward, so the top comes from the band's upper value measured up from
		// the bottom: bounds height 100, range 0 to 50 and band 10 to 20 give top 60 and height
		// 20. The x is moved in by one pixel.
		return new Rectangle(oBounds.X + 1, oBounds.Y + oBounds.Height - (int)((dTo - dMin) * oBounds.Height / dRange), 
			oBounds.Width, (int)((dTo - dFrom) * oBounds.Height / dRange));
	}
}
