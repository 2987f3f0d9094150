using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Lays out a horizontal axis strip: title, one label per entry, tick marks and the axis line.
/// </summary>
class HorizontalAxisRenderer : ChartRegion, IAxisRegion
{
	/// <summary>
	/// The size of the blank space between the title, the labels and the ticks.
	/// </summary>
	private const int BlankSpace = 2;
	
	private AxisDecoration m_oAxis;
	private int m_nMajorTicks;
	private int m_nMinorTicks;
	private Size m_Size;
	private RotatedText m_oTitle;
	private List<RotatedText> m_oLabels = new List<RotatedText>();
	private Size m_TitleSize;
	private Size m_MaxLabelSize;
	private int m_nMaxTickLength;
	private ChartType m_eChartType;
	private ChartSettings m_oChartSettings;
	private List<double> m_oCustomTicksX;
	private ValueAxis m_oValueAxis;
	private int m_nTickShift;
	private int m_nLabelShift;
	private double m_dTickLength;

	/// <summary>
	/// The list of custom tick locations on the x-axis.
	/// </summary>
	public List<double> CustomTicksX
	{
		get { return m_oCustomTicksX; }
	}

	/// <summary>
	/// Measures the title and the labels of a horizontal axis.
	/// </summary>
	/// <param name="oAxis">The axis which has to be drawn.</param>
	/// <param name="nMajorTicks">The number of major ticks on the axis.</param>
	/// <param name="nMinorTicks">The number of minor ticks in each major tick.</param>
	/// <param name="titles">The titles on the axis which have to be considered.</param>
	/// <param name="oChartSettings">The current chart settings.</param>
	public HorizontalAxisRenderer(AxisDecoration oAxis, int nMajorTicks, int nMinorTicks, List<object> titles, ChartSettings oChartSettings)
	{
		// For scatter XY charts the given titles are replaced by the distinct X values of every
		// other series, and one tick is made per distinct value.
		if (oChartSettings != null && oChartSettings.ChartType == ChartType.ScatterXY)
		{
			m_oCustomTicksX = new List<double>();
			titles = new List<object>();
			// Series are read in steps of two, so only the even-indexed series supply X values.
			for (int n = 0; n < oChartSettings.SeriesList.Count; n += 2)
			{
				Series series = oChartSettings.SeriesList[n];
				foreach (Category category in oChartSettings.CategoryList)
				{
					double value = oChartSettings.Data[category, series].Value;
					// One tick and one title per distinct value, so both lists line up; the title
					// stays null (no label) unless a category with ShowLabel set has the value.
					if (!m_oCustomTicksX.Contains(value))
					{
						titles.Add(category.ShowLabel ? (object)value : null);
						// Tick positions are kept in data units here and turned into pixels later
						// in PrepareLabelsAndTicks.
						m_oCustomTicksX.Add(value);
					}
					else if (category.ShowLabel)
						titles[m_oCustomTicksX.IndexOf(value)] = value;
				}	
			}
			// One more major tick than custom ticks, so the tick length divides the width into
			// Count + 1 steps; minor ticks are switched off.
			nMajorTicks = m_oCustomTicksX.Count + 1;
			nMinorTicks = 0;
			this.m_eChartType = oChartSettings.ChartType;
			m_oChartSettings = oChartSettings;
		}
		m_oAxis = oAxis;
		m_nMajorTicks = nMajorTicks;
		m_nMinorTicks = nMinorTicks;

		m_oTitle = new RotatedText(oAxis.Title, new Size(0, 0), 0);
		m_TitleSize = m_oTitle.TextSize;

		m_MaxLabelSize = new Size(0, 0);
		foreach (object title in titles)
		{
			// The shared axis label is reused as a template: each title is written into it in turn
			// and measured, keeping the widest and tallest size.
			oAxis.Label.SetValueInternal(ResourceStrings.LabelValue, title, false);
			RotatedText label = new RotatedText(oAxis.Label, new Size(0,0), oAxis.Label.Rotation);
			Size textSize = label.TextSize;
			m_MaxLabelSize.Width = Math.Max(m_MaxLabelSize.Width, textSize.Width);
			m_MaxLabelSize.Height = Math.Max(m_MaxLabelSize.Height, textSize.Height);

			m_oLabels.Add(label);
		}

		m_nMaxTickLength = Math.Max(oAxis.MajorTick.Length, oAxis.MinorTick.Length);

		// Height stacks title, tallest label, longest tick, axis thickness and two gaps; width is
		// the title width and can be set later through Size.
		m_Size = new Size(m_TitleSize.Width,
			m_TitleSize.Height + m_MaxLabelSize.Height + m_nMaxTickLength + oAxis.Thickness + 2 * HorizontalAxisRenderer.BlankSpace);
	}

	/// <summary>
	/// Prepare the axis.
	/// </summary>
	public override void Prepare()
	{
		m_oValueAxis = m_oAxis as ValueAxis;
		m_nTickShift = 0;
		// Value axis labels are centred on their tick, so they shift by half the widest label;
		// category labels shift by a full width.
		m_nLabelShift = m_oValueAxis != null ? m_MaxLabelSize.Width / 2 : m_MaxLabelSize.Width;
		// Example: a width of 300 with 4 major ticks gives a tick length of 75. A zero tick count
		// divides by zero here.
		m_dTickLength = (double)(m_Size.Width - (2 * m_nTickShift)) / m_nMajorTicks;

		PrepareTitle();

		PrepareLabelsAndTicks();

		PrepareAxisLine();
	}

	private void PrepareTitle()
	{
		base.AppendChild(m_oTitle);
		m_oTitle.Size = new Size(m_Size.Width - m_nTickShift, m_TitleSize.Height);
		// Titles sit at the bottom by default; only a left-aligned value axis places its title at
		// the top.
		Point locationTitle = new Point(0, m_Size.Height - m_TitleSize.Height);
		bool bIsOnTheLeft = m_oValueAxis == null || m_oValueAxis.Alignment == AxisAlignment.Left;
		if (m_oValueAxis != null)
			if (bIsOnTheLeft)
				locationTitle = new Point(0, 0);
			else
				locationTitle = new Point(0, m_Size.Height - m_TitleSize.Height);

		m_oTitle.Draw(locationTitle);
	}

	private void PrepareLabelsAndTicks()
	{

		// A value axis starts labels at the right end and walks leftward; a category axis starts
		// at 0 and walks rightward.
		double dLabelX = this.m_oValueAxis == null ? 0 : m_Size.Width - m_MaxLabelSize.Width / 2 - 1;
		int y = m_Size.Height - m_TitleSize.Height - m_MaxLabelSize.Height;
		double x = m_oValueAxis != null ? m_Size.Width : this.m_dTickLength;
		int tickY = m_oAxis.Thickness / 2;
		bool isScatterXY = m_eChartType == ChartType.ScatterXY;
		double multiplier = 1;
		if (isScatterXY)
			multiplier = m_Size.Width / m_oChartSettings.ChartSpecific.ScatterXY.XScale;

		bool bIsOnTheLeft = m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Left;
		if (bIsOnTheLeft)
		{
			y = m_TitleSize.Height + HorizontalAxisRenderer.BlankSpace;
			// On a left value axis the ticks hang below the labels, ending at the same line as the
			// longest tick.
			tickY = y + HorizontalAxisRenderer.BlankSpace + m_MaxLabelSize.Height + m_nMaxTickLength - m_oAxis.MajorTick.Length;
		}

		Pen majorPen = new Pen(m_oAxis.Color, m_oAxis.MajorTick.Thickness);
		int labelIndex = 0;
		foreach (RotatedText label in this.m_oLabels)
		{
			if (label != null)
			{
				base.AppendChild(label);
				if (m_oValueAxis != null)
					label.Size = m_MaxLabelSize;
				else
					label.Size = new Size((int)m_dTickLength, m_MaxLabelSize.Height);
			}

			if (isScatterXY)
			{
				// Converts the data value to a pixel position; the list entry is overwritten with
				// the pixel value, which GridRenderer later reads through CustomTicksX.
				x = Math.Round((m_oCustomTicksX[labelIndex] - m_oChartSettings.ChartSpecific.ScatterXY.CalcMin) * multiplier);
				m_oCustomTicksX[labelIndex] = x;
				// The label is centred on the scatter tick, half a tick length to its left.
				dLabelX = x - (this.m_dTickLength / 2);
			}

			if (label != null)
			{
				label.Draw(new Point((int)dLabelX, y));
				Point from = ShiftPoint(new Point((int)x, tickY));
				Point to = ShiftPoint(new Point((int)x, tickY + m_oAxis.MajorTick.Length));
				this.Graphics.DrawLine(majorPen, from.X, from.Y, to.X, to.Y);

				// Minor ticks are drawn backwards from each major tick, filling the gap before it;
				// scatter charts have none.
				if (this.m_nMinorTicks > 1 && labelIndex < this.m_nMajorTicks && !isScatterXY)
				{
					double dMinorTickLength = this.m_dTickLength / this.m_nMinorTicks;
					double minorX = x - dMinorTickLength;
					int minorY = m_oAxis.Thickness / 2;
					if (bIsOnTheLeft)
						minorY = y + HorizontalAxisRenderer.BlankSpace + m_MaxLabelSize.Height + m_nMaxTickLength - m_oAxis.MinorTick.Length;
					Pen minorPen = new Pen(m_oAxis.Color, m_oAxis.MinorTick.Thickness);
					for (int minorTickNumber = 0; minorTickNumber < this.m_nMinorTicks - 1; minorTickNumber++)
					{
						from = base.ShiftPoint(new Point((int)minorX, minorY));
						to = base.ShiftPoint(new Point((int)minorX, minorY + m_oAxis.MinorTick.Length));
						this.Graphics.DrawLine(minorPen, from.X, from.Y, to.X, to.Y);
						minorX = minorX - dMinorTickLength;
					}
					minorPen.Dispose();
				}
			}

			if (m_oValueAxis != null)
			{
				dLabelX = dLabelX - this.m_dTickLength;
				x = x - this.m_dTickLength;
			}
			else
			{
				dLabelX = dLabelX + this.m_dTickLength;
				x = x + this.m_dTickLength;
			}
			labelIndex++;
		}

		// Closing tick at position 0, as the label loop puts its first tick one step away from the
		// origin.
		Point pFrom = ShiftPoint(new Point(0, tickY));
		Point pTo = ShiftPoint(new Point(0, tickY + m_oAxis.MajorTick.Length));
		this.Graphics.DrawLine(majorPen, pFrom.X, pFrom.Y, pTo.X, pTo.Y);

		majorPen.Dispose();
	}

	private void PrepareAxisLine()
	{
		int y = m_Size.Height - m_TitleSize.Height - m_MaxLabelSize.Height - m_oAxis.Thickness / 2;

		// The axis line is drawn at the top of the region unless the value axis is on the left,
		// where it lies below labels and ticks.
		int axisY = 0;
		bool bIsOnTheLeft = m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Left;
		if (bIsOnTheLeft)
		{
			y = m_TitleSize.Height + HorizontalAxisRenderer.BlankSpace;
			axisY = y + HorizontalAxisRenderer.BlankSpace + m_MaxLabelSize.Height + m_nMaxTickLength + m_oAxis.Thickness / 2;
		}

		Point from = ShiftPoint(new Point(0, axisY));
		Point to = ShiftPoint(new Point(m_Size.Width - m_nTickShift, axisY));

		Pen axisPen = new Pen(m_oAxis.Color, m_oAxis.Thickness);
		this.Graphics.DrawLine(axisPen, from.X, from.Y, to.X, to.Y);
		axisPen.Dispose();
	}

	/// <summary>
	/// The size of the axis.
	/// </summary>
	public virtual Size Size
	{
		get { return this.m_Size; }
		set { this.m_Size = value; }
	}

	/// <summary>
	/// The size of the maximum label on the axis.
	/// </summary>
	public Size MaxLabelSize
	{
		get { return this.m_MaxLabelSize; }
	}

	/// <summary>
	/// The represented axis.
	/// </summary>
	public AxisDecoration Axis
	{
		get { return this.m_oAxis; }
	}

	/// <summary>
	/// The number of major ticks on the axis.
	/// </summary>
	public int MajorTicks
	{
		get { return this.m_nMajorTicks; }
	}

	/// <summary>
	/// The number of minor ticks in a major one.
	/// </summary>
	public int MinorTicks
	{
		get { return this.m_nMinorTicks; }
	}

	/// <summary>
	/// The thickness of the both ends of the axis.
	/// </summary>
	public int TickShift
	{
		get { return this.m_nTickShift; }
	}

	/// <summary>
	/// The shortest distance between two major ticks.
	/// </summary>
	public double TickLength
	{
		get { return this.m_dTickLength; }
	}

	/// <summary>
	/// Return the rectangle of the specified range.
	/// </summary>
	/// <param name="rectChart">The chart area bounds.</param>
	/// <param name="min">The low limit of the band.</param>
	/// <param name="max">The upper limit of the band.</param>
	/// <returns>The bounds of the specified band inside the chart.</returns>
	public Rectangle GetBandRectangle(Rectangle rectChart, double min, double max)
	{
		// Stays NaN for an axis that is neither a value axis nor a category list, which makes the
		// rectangle meaningless.
		double dRangeMin = double.NaN, dRangeMax = double.NaN;
		if (this.m_oValueAxis != null)
		{
			// A set negative minimum overrides the calculated one as the lower end of the range.
			dRangeMin = m_oValueAxis.IsNegativeMinSet ? m_oValueAxis.NegativeMin : m_oValueAxis.CalcMin;
			dRangeMax = m_oValueAxis.CalcMax;
		}
		else if (this.m_oAxis is CategoryList)
		{
			CategoryList categoryList = this.m_oAxis as CategoryList;
			dRangeMin = 0;
			dRangeMax = categoryList.Count;
		}

		double range = dRangeMax - dRangeMin;

		// Band bounds are proportional to the range. Example: min 2, max 4 on a range of 0..10
		// over 500 pixels gives x 100 past the chart's X and width 200.
		return new Rectangle(
			rectChart.X + (int)((min - dRangeMin) * rectChart.Width / range),
			rectChart.Y,
			(int)((max - min) * rectChart.Width / range),
			rectChart.Height);
	}
}
