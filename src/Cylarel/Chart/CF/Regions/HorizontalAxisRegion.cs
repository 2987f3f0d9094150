using System;
using System.Collections.Generic;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;
using System.Drawing;

namespace Cylarel.Chart.CF.Regions
{
	/// <summary>
	/// Draws the horizontal axis of a chart: title, one label per tick slot, major and minor ticks,
	/// and the axis line. For scatter charts the tick positions come from the X values of the data.
	/// </summary>
	internal class HorizontalAxisRegion : BaseChartRegion,IAxisRegion
	{
		const int DISTANCE = 2;

		AxisDecoration m_oAxisDecoration;
		int m_iMajorTicks;
		int m_iMinorTicks;
		Size m_Size;
		TextRegion m_oHeader;
		Size m_TitleSize;
		Size m_MaxLabelSize;
		int m_iMaxTickLen;
		ChartType m_eChartType;
		ChartSettings m_oChart;
		List<double> m_oCustomTicksX;

        /// <summary>
        /// Gets the custom ticks X.
        /// </summary>
        /// <value>The custom ticks X.</value>
		public List<double> CustomTicksX
		{
			get { return m_oCustomTicksX; }
		}

		List<TextRegion> m_lstLabels = new List<TextRegion>();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="HorizontalAxisRegion"/> class.
		/// </summary>
		/// <param name="aoAxisDecoration">The axis decoration.</param>
		/// <param name="aiMajorTicks">The major tick count.</param>
		/// <param name="aiMinorTicks">The minor tick count.</param>
		/// <param name="aoLabels">The labels.</param>
		/// <param name="aoChart">The chart, or null for a value axis.</param>
		public HorizontalAxisRegion(AxisDecoration aoAxisDecoration, int aiMajorTicks, int aiMinorTicks, 
			List<object> aoLabels, ChartSettings aoChart)
		{
			// Scatter charts ignore the passed labels and tick counts. Every even-indexed series
			// (0, 2, 4, ...) is taken as an X series, and its distinct values become both the
			// labels and the custom tick positions.
			if(aoChart != null && aoChart.ChartType == ChartType.ScatterXY)
			{
				m_oCustomTicksX = new List<double>();
				aoLabels = new List<object>();
				for(int liSeries = 0; liSeries < aoChart.SeriesList.Count; liSeries += 2)
				{
					Series loXSeries = aoChart.SeriesList[liSeries];
					foreach(Category loCategory in aoChart.CategoryList)
					{
						double ldValue = aoChart.Data[loCategory, loXSeries].Value;
						// Duplicate X values give a single tick and a single label, so both lists
						// line up. The label stays null (hidden) unless a category with ShowLabel
						// set has the value.
						if(!m_oCustomTicksX.Contains(ldValue))
						{
							aoLabels.Add(loCategory.ShowLabel ? (object)ldValue : null);
							// The tick is stored in data units here. ShowLabelsAndTicks later
							// overwrites it with a pixel offset.
							m_oCustomTicksX.Add(ldValue);
						}
						else if(loCategory.ShowLabel) aoLabels[m_oCustomTicksX.IndexOf(ldValue)] = ldValue;
					}
				}
				// One more slot than ticks. For example, 4 distinct X values give 5 major slots,
				// so the tick width is the axis width divided by 5.
				aiMajorTicks = m_oCustomTicksX.Count + 1;
				aiMinorTicks = 0;
				m_eChartType = aoChart.ChartType;
				m_oChart = aoChart;
			}

			m_oAxisDecoration = aoAxisDecoration;
			m_iMajorTicks = aiMajorTicks;
			m_iMinorTicks = aiMinorTicks;

			m_oHeader = new TextRegion(aoAxisDecoration.Title, new Size(0,0), 0);
			m_TitleSize = m_oHeader.TextSize;

			m_MaxLabelSize = new Size(0,0);
			foreach(object loLabel in aoLabels)
			{
				// The shared label decoration is changed for each value before its TextRegion is
				// built, so each region must be created right after its SetValue call.
				aoAxisDecoration.Label.SetValue("Data", loLabel, false);

				TextRegion loRegion = new TextRegion( aoAxisDecoration.Label, new Size(0,0),aoAxisDecoration.Label.Rotation);
				Size loSize = loRegion.TextSize;
				m_MaxLabelSize.Width = Math.Max(m_MaxLabelSize.Width, loSize.Width);
				m_MaxLabelSize.Height = Math.Max(m_MaxLabelSize.Height, loSize.Height);
				
				m_lstLabels.Add( loRegion);
			}
			
			// The tick band is as tall as the longer of the two tick kinds, so major and minor
			// ticks both fit.
			m_iMaxTickLen = Math.Max(aoAxisDecoration.MajorTick.Length, aoAxisDecoration.MinorTick.Length);
			
			// The height stacks the title, the tallest label, the tick band, the line thickness
			// and two gaps of DISTANCE. The width is only the title width until a caller sets
			// Size.
			m_Size = new Size( m_TitleSize.Width, 
				m_TitleSize.Height + m_MaxLabelSize.Height + m_iMaxTickLen + aoAxisDecoration.Thickness + 2*DISTANCE);
		}

		ValueAxis m_oValueAxis;
		int m_iTickShift;
		int m_iHalfLabelWidth;
		double m_dTickWidth;

        /// <summary>
        /// Prepares this instance.
        /// </summary>
		public override void Prepare()
		{
			m_oValueAxis = m_oAxisDecoration as ValueAxis;
			m_iTickShift = 0;
			m_iHalfLabelWidth = m_oValueAxis != null ? m_MaxLabelSize.Width/2 : m_MaxLabelSize.Width;
			// Divides by m_iMajorTicks, so a zero major tick count gives an infinite width rather
			// than an exception.
			m_dTickWidth = (double)(m_Size.Width - 2*m_iTickShift)/m_iMajorTicks;
			
			ShowHeader();
			ShowLabelsAndTicks();
			ShowLine();
		}
		
		void ShowHeader()
		{
			AppendChild(m_oHeader);
			m_oHeader.Size = new Size(m_Size.Width - m_iTickShift, m_TitleSize.Height);
			Point loPos = new Point(0, m_Size.Height - m_TitleSize.Height);
			if(m_oValueAxis != null)
			{
				// A LEFT-aligned value axis puts the title at the top, with labels and ticks below
				// it. Otherwise the title sits at the bottom.
				loPos = m_oValueAxis.Alignment == HorizontalAlignment.LEFT ? 
					new Point(0,0) : 
					new Point(0, m_Size.Height - m_TitleSize.Height);
			}
			m_oHeader.Draw(loPos);
		}
		
		void ShowLabelsAndTicks()
		{
			// A value axis is walked from the right edge leftwards. A category axis is walked from
			// 0 rightwards, one tick width per label.
			double ldPos = (m_oValueAxis != null) ? m_Size.Width-m_MaxLabelSize.Width/2-1 : 0;
			int liTicksBase = m_Size.Height - m_TitleSize.Height - m_MaxLabelSize.Height;
			double ldEndPos = (m_oValueAxis != null) ? m_Size.Width: m_dTickWidth;
			int liTickUp = m_oAxisDecoration.Thickness/2;
			
			bool bIsScatter = m_eChartType == ChartType.ScatterXY;
			double ldScale = 1;
			// Pixels per X unit, used to place the scatter ticks. XScale must not be zero.
			if(bIsScatter)
			{
				ldScale = m_Size.Width / m_oChart.ChartSpecific.ScatterXY.XScale;
			}

			if(m_oValueAxis != null && m_oValueAxis.Alignment == HorizontalAlignment.LEFT)
			{
				liTicksBase = m_TitleSize.Height+DISTANCE;
				// In LEFT alignment the major tick's lower end meets the axis line drawn by
				// ShowLine, with the tick extending upward by its own length.
				liTickUp = liTicksBase + DISTANCE+m_MaxLabelSize.Height + m_iMaxTickLen - m_oAxisDecoration.MajorTick.Length;
			}

		
			Pen loPen = new Pen(m_oAxisDecoration.Color, m_oAxisDecoration.MajorTick.Thickness);
			int liLabelIndex = 0;
			foreach(TextRegion loRegion in m_lstLabels)
			{
				if(loRegion != null)
				{
					AppendChild(loRegion);
					if(m_oValueAxis != null )
					{
						loRegion.Size = m_MaxLabelSize;
					}
					else
					{
						loRegion.Size = new Size((int)m_dTickWidth, m_MaxLabelSize.Height);
					}
				}

				// liLabelIndex indexes m_oCustomTicksX by label position; the constructor keeps one
				// label per tick, so both lists line up.
				if(bIsScatter)
				{
					// Example: a tick at 30 with CalcMin 10 and a scale of 2 px per unit lands at
					// 40 px. The label is centred on it by starting half a tick width to the left.
					ldEndPos = Math.Round( (m_oCustomTicksX[liLabelIndex] - m_oChart.ChartSpecific.ScatterXY.CalcMin)* ldScale);
					m_oCustomTicksX[liLabelIndex] = ldEndPos; //In order to use it directly for drill down methods
					ldPos = ldEndPos - m_dTickWidth/2;
				}

				if(loRegion != null)
				{
					loRegion.Draw( new Point((int)ldPos, liTicksBase));
				
					Point loStart = ShiftPoint(new Point((int)ldEndPos, liTickUp));
					Point loEnd = ShiftPoint(new Point((int)ldEndPos, liTickUp + m_oAxisDecoration.MajorTick.Length));
					Graphics.DrawLine(loPen, loStart.X, loStart.Y, loEnd.X, loEnd.Y);
				
					// Minor ticks are drawn only between the current major tick and the previous
					// one, never for scatter charts. A minor count of n draws n-1 ticks.
					if(m_iMinorTicks > 1 && liLabelIndex < m_iMajorTicks && !bIsScatter)
					{
						double ldMinorPos = m_dTickWidth/ m_iMinorTicks;
						double ldMinorStartPos = ldEndPos- ldMinorPos;
					
						int liMinorTickUp = m_oAxisDecoration.Thickness/2;
						if(m_oValueAxis != null && m_oValueAxis.Alignment == HorizontalAlignment.LEFT)
						{
							liMinorTickUp = liTicksBase + DISTANCE+m_MaxLabelSize.Height + m_iMaxTickLen - m_oAxisDecoration.MinorTick.Length;
						}
						Pen loMinorPen = new Pen(m_oAxisDecoration.Color, m_oAxisDecoration.MinorTick.Thickness);
						for(int i = 0; i < m_iMinorTicks-1; i++)
						{
							loStart = ShiftPoint(new Point((int)ldMinorStartPos, liMinorTickUp));
							loEnd = ShiftPoint(new Point((int)ldMinorStartPos, liMinorTickUp + m_oAxisDecoration.MinorTick.Length));
							Graphics.DrawLine(loMinorPen, loStart.X, loStart.Y, loEnd.X, loEnd.Y);
							ldMinorStartPos -= ldMinorPos;
						}
						loMinorPen.Dispose();
					}
				}
				if(m_oValueAxis != null)
				{
					ldPos -= m_dTickWidth;
					ldEndPos -= m_dTickWidth;
				}
				else
				{
					ldPos += m_dTickWidth;
					ldEndPos += m_dTickWidth;
				}
				liLabelIndex++;
			}
			//Finally, the last tick...
			Point loLast = ShiftPoint(new Point(0, liTickUp));
			Point loLastEnd = ShiftPoint(new Point(0, liTickUp + m_oAxisDecoration.MajorTick.Length));
			Graphics.DrawLine(loPen, loLast.X, loLast.Y, loLastEnd.X, loLastEnd.Y);
			loPen.Dispose();
		}
				
		void ShowLine()
		{
			int liPos = 0;
			if(m_oValueAxis != null && m_oValueAxis.Alignment == HorizontalAlignment.LEFT)
			{
				liPos = m_TitleSize.Height + DISTANCE;
				// This must match the tick baseline used in ShowLabelsAndTicks, so the ticks meet
				// the line.
				liPos = liPos + DISTANCE+m_MaxLabelSize.Height + m_iMaxTickLen + m_oAxisDecoration.Thickness/2;
			}
			Point loStart = ShiftPoint(new Point(0,liPos));
			Point loEnd = ShiftPoint(new Point(m_Size.Width - m_iTickShift, liPos));

			Pen loPen = new Pen(m_oAxisDecoration.Color, m_oAxisDecoration.Thickness);
			Graphics.DrawLine(loPen, loStart.X, loStart.Y, loEnd.X, loEnd.Y);
			loPen.Dispose();
			
		}

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
		public virtual Size Size
		{
			get{ return m_Size; }
			set {m_Size = value;}
		}

        /// <summary>
        /// Gets the size of the max label.
        /// </summary>
        /// <value>The size of the max label.</value>
		public Size MaxLabelSize
		{
			get{ return m_MaxLabelSize; }
		}

        /// <summary>
        /// Gets the axis.
        /// </summary>
        /// <value>The axis.</value>
		public AxisDecoration Axis
		{
			get{ return m_oAxisDecoration; }
		}

        /// <summary>
        /// Gets the major ticks.
        /// </summary>
        /// <value>The major ticks.</value>
		public int MajorTicks
		{
			get{ return m_iMajorTicks; }
		}

        /// <summary>
        /// Gets the minor ticks.
        /// </summary>
        /// <value>The minor ticks.</value>
		public int MinorTicks
		{
			get{ return m_iMinorTicks; }
		}

        /// <summary>
        /// Gets the tick shift.
        /// </summary>
        /// <value>The tick shift.</value>
		public int TickShift
		{
			get{ return m_iTickShift; }
		}

        /// <summary>
        /// Gets the length of the tick.
        /// </summary>
        /// <value>The length of the tick.</value>
		public double TickLength
		{
			// Despite its name, this is the pixel width of one major tick slot, as computed in
			// Prepare.
			get{ return m_dTickWidth; }
		}

		/// <summary>
		/// Gets the band rectangle.
		/// </summary>
		/// <param name="aoArea">The plot area.</param>
		/// <param name="adMin">The band minimum.</param>
		/// <param name="adMax">The band maximum.</param>
		/// <returns></returns>
		public Rectangle GetBandRectangle(Rectangle aoArea, double adMin, double adMax)
		{
			double ldMin = double.NaN, ldMax = double.NaN;
			
			if (m_oValueAxis != null)
			{
				ldMin = m_oValueAxis.CalcMin;
				ldMax = m_oValueAxis.CalcMax;
			}
			else if (m_oAxisDecoration as CategoryList != null)
			{
				CategoryList loList = m_oAxisDecoration as CategoryList;
				ldMin = 0;
				ldMax = loList.Count;
			}

			// When the decoration is neither a value axis nor a category list, the range is NaN
			// and the integer casts give undefined sizes.
			double ldRange = ldMax - ldMin;
			return	new Rectangle
				(aoArea.X + (int)((adMin - ldMin) * aoArea.Width / ldRange), 
				aoArea.Y, 
				(int)((adMax - adMin) * aoArea.Width / ldRange),
				aoArea.Height);
		}
	}
}
