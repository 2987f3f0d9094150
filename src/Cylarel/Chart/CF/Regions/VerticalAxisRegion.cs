/*
 * Draws a vertical axis: a title rotated by 90 degrees, a column of labels, major and minor ticks,
 * and the axis line. The constructor measures the title and every label to fix the region's width.
 * Prepare must run before the drawing helpers, because it sets the fields they read: the
 * value-axis cast, the tick shift and the tick height. A value axis centres labels on its ticks
 * and can sit on the right. Otherwise, ticks mark the bottom of each label band. GetBandRectangle
 * maps a value range to pixels with the same scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;


namespace Cylarel.Chart.CF.Regions
{
    internal class VerticalAxisRegion : BaseChartRegion, IAxisRegion
    {
        /// <summary>
        /// Pixel spacing placed between the title and the labels, and between the labels and the
        /// ticks.
        /// </summary>
        private const int DISTANCE = 2;

        #region Members
        private AxisDecoration m_oAxisDecoration;
        private int m_iMajorTicks;
        private int m_iMinorTicks;
        private Size m_Size;
        List<TextRegion> m_lstLabels = new List<TextRegion>();
        private TextRegion m_oHeader;
        #endregion

        #region Internal Members
        private Size m_TitleSize;
        private Size m_MaxLabelSize;
        private int m_iMaxTickLen;
        private ValueAxis m_oValueAxis;
        private int m_iTickShift;
        private int m_iHalfHeight;
        private double m_dTickHeight;
        #endregion

        public VerticalAxisRegion(AxisDecoration aoAxisDecoration, 
            int aiMajorTicks, int aiMinorTicks, List<object> aoLabels)
        {
            m_oAxisDecoration = aoAxisDecoration;
            m_iMajorTicks = aiMajorTicks;
            m_iMinorTicks = aiMinorTicks;

			m_oHeader = new TextRegion(
				aoAxisDecoration.Title,
				new Size(), 90);

			m_TitleSize = m_oHeader.TextSize;

            // create text items
			
			m_MaxLabelSize = new Size(0, 0);
			// The shared label settings are overwritten with each label's data before measuring,
			// so the largest width and height seen are kept for sizing every label.
			foreach (object loLabel in aoLabels)
			{
				// we need to recreate each time because the size changes, especially the area size
				aoAxisDecoration.Label.SetValue("Data", loLabel, false);
				TextRegion loText = new TextRegion(aoAxisDecoration.Label, new Size(0, 0), aoAxisDecoration.Label.Rotation );
				Size loSize = loText.TextSize;
				m_MaxLabelSize.Width = Math.Max(m_MaxLabelSize.Width, loSize.Width);
				m_MaxLabelSize.Height = Math.Max( m_MaxLabelSize.Height, loSize.Height);
				m_lstLabels.Add( loText );
			}

			m_iMaxTickLen = Math.Max( aoAxisDecoration.MajorTick.Length, aoAxisDecoration.MinorTick.Length );

			// Width is the sum of the title, the widest label, the longest tick, the line
			// thickness and two spacings; height starts as the height of the rotated title.
			m_Size = new Size(
				m_TitleSize.Width + m_MaxLabelSize.Width + m_iMaxTickLen + 
				aoAxisDecoration.Thickness + 2*DISTANCE,
				m_TitleSize.Height);
        }

        public override void Prepare()
        {
			m_oValueAxis = m_oAxisDecoration as ValueAxis;
			// On a value axis, ticks and the line are inset by half a label height so that the
			// first and last labels can be centred on the end ticks.
			m_iTickShift = m_oValueAxis != null ? m_MaxLabelSize.Height/2 : 0;
			m_iHalfHeight = m_oValueAxis != null ? m_MaxLabelSize.Height/2 : m_MaxLabelSize.Height;

			// e.g. a height of 300, labels 20 high on a value axis and 5 major ticks give a shift
			// of 10 and a tick height of 56.
			m_dTickHeight = (double)(m_Size.Height - 2*m_iTickShift)/m_iMajorTicks;

            // prepare 
			ShowHeader();
            ShowLabelsAndTicks();
            ShowLine();

        }

        private void ShowHeader()
        {
			this.AppendChild(m_oHeader);
			// The title box spans the region height less the shift; it is placed at x 0, or at the
			// right edge for a right-aligned value axis.
			m_oHeader.Size = new Size(m_TitleSize.Width, m_Size.Height - m_iTickShift );
			Point loStart = new Point(0,0);

			if (m_oValueAxis != null) 
			{
				loStart = m_oValueAxis.Alignment == AxisAlignment.Left ? loStart : new Point(m_Size.Width - m_TitleSize.Width, 0);
			}

			m_oHeader.Draw( loStart);
        }

        private void ShowLabelsAndTicks()
		{
			// Labels start after the title. Major ticks are right-aligned to the longest tick, so
			// major and minor ticks end at the same x.
			int liPosX = m_TitleSize.Width + DISTANCE;

			double ldPosY = 0;

			// second position for ticks
			int liTickX =  liPosX + m_MaxLabelSize.Width + DISTANCE +
				m_iMaxTickLen - m_oAxisDecoration.MajorTick.Length;
			
			// y position for ticks
			double ldTickY = m_oValueAxis != null ? ldPosY + m_iHalfHeight : m_dTickHeight;

			// if alignment is 1, switch ticks
			if (m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right)
			{
				// For right alignment the layout is mirrored: labels sit just left of the title,
				// and ticks start a spacing plus the longest tick length left of the labels.
				liPosX = m_Size.Width - m_TitleSize.Width - DISTANCE- m_MaxLabelSize.Width;
				liTickX = liPosX - DISTANCE - m_iMaxTickLen;
			}

			// creating pens and fonts
			
			Point oP1, oP2;
			 
			Pen oPen = new Pen( m_oAxisDecoration.Color, m_oAxisDecoration.MajorTick.Thickness);

			int liLabelIndex = 0;
			foreach (TextRegion oLabel in m_lstLabels)
			{
				if ( oLabel != null )
				{
					this.AppendChild( oLabel );

					// setup text size
					if( m_oValueAxis != null )
					{
						oLabel.Size = m_MaxLabelSize;
					}
					else
					{
						oLabel.Size = new Size( m_MaxLabelSize.Width, (int)m_dTickHeight );
					}
					oLabel.Draw( new Point( liPosX, (int)ldPosY));

					// draw ticks
					oP1 = ShiftPoint( new Point( liTickX, (int)ldTickY ) );
					oP2 = ShiftPoint( new Point( liTickX + m_oAxisDecoration.MajorTick.Length, (int)ldTickY ) );

					Graphics.DrawLine( oPen, oP1.X, oP1.Y, oP2.X, oP2.Y );

					// check to see if minor ticks need to be drawn ( they were the range of values is too small )
					if( m_iMinorTicks > 1 && liLabelIndex < m_iMajorTicks )
					{
						// Minor ticks split the interval below each major tick; e.g. 4 minor ticks
						// with height 56 draw 3 ticks at +14, +28 and +42. The liLabelIndex check
						// stops them below the last major tick.
						double ldMinorHeight = m_dTickHeight/m_iMinorTicks;
						double ldMinorY = ldTickY + ldMinorHeight;

						int liMinorTickX =  liPosX + m_MaxLabelSize.Width + DISTANCE + m_iMaxTickLen - m_oAxisDecoration.MinorTick.Length;

						if( m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right )
						{
							// On a right-aligned axis, minor ticks start at the same x as major
							// ticks instead of ending there.
							liMinorTickX = liTickX;
						}

						Pen oMinorPen = new Pen( m_oAxisDecoration.Color, m_oAxisDecoration.MinorTick.Thickness );

						for( int i=0; i<m_iMinorTicks-1; i++ )
						{
							oP1 = ShiftPoint( new Point( liMinorTickX, (int)ldMinorY ) );
							oP2 = ShiftPoint( new Point( liMinorTickX + m_oAxisDecoration.MinorTick.Length, (int)ldMinorY ) );

							Graphics.DrawLine( oMinorPen, oP1.X, oP1.Y, oP2.X, oP2.Y );

							ldMinorY += ldMinorHeight;
						}

						oMinorPen.Dispose();
					}

				}

                // move till next item
				ldPosY += m_dTickHeight;
				// Positions advance even for null labels, so later labels stay in line with their
				// ticks.
				ldTickY += m_dTickHeight;
				liLabelIndex ++;
			}
			
			oPen.Dispose();
        }

        private void ShowLine()
        {
			// establishing a line, which matches  the end of ticks and start of labels
			// if the thickness is not an even number, we need to move one pixel back
			int liLineX = m_Size.Width - (int)Math.Ceiling( (double)m_oAxisDecoration.Thickness/2 );

			if (m_oValueAxis != null && m_oValueAxis.Alignment == AxisAlignment.Right) 
			{
				liLineX = 0;
			}

			// e.g. thickness 3 puts the line's centre 2 pixels from the right edge. The line runs
			// between the shifted ends, matching the first and last major ticks of a value axis.
			Point oP1 = ShiftPoint( new Point( liLineX, m_iTickShift ) );
            Point oP2 = ShiftPoint( new Point( liLineX, m_Size.Height - m_iTickShift ) );

            // draw starting line
            Pen oPen = new Pen(m_oAxisDecoration.Color, m_oAxisDecoration.Thickness);
            Graphics.DrawLine(oPen, oP1.X, oP1.Y, oP2.X, oP2.Y);
			oPen.Dispose();
        }

		#region IAxisRegion Members and Public Properties

		public virtual Size Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

        public Size MaxLabelSize
        {
            get { return m_MaxLabelSize; }
        }

        public AxisDecoration Axis 
        {
            get { return m_oAxisDecoration; }
        }

        public int MajorTicks
        {
            get { return m_iMajorTicks; }
        }

        public int MinorTicks
        {
            get { return m_iMinorTicks; }
        }

        public int TickShift
        {
            get { return m_iTickShift ; }
        }

        public double TickLength
        {
            // Stays zero until Prepare has computed the tick height.
            get { return m_dTickHeight; }
        }

        /// <summary>
        /// Maps adMin..adMax onto aoArea, with y growing downward, using CalcMin..CalcMax for a
        /// value axis or 0..Count for a category list; e.g. area height 200, axis 0..100 and band
        /// 20..60 give y offset 80 and height 80.
        /// </summary>
        public Rectangle GetBandRectangle(Rectangle aoArea, double adMin, double adMax)
        {
            double ldMin = double.NaN;
            double ldMax = double.NaN;

            if (m_oValueAxis != null)
            {
                ldMin = m_oValueAxis.CalcMin;
                ldMax = m_oValueAxis.CalcMax;
            }
            else if (m_oAxisDecoration is CategoryList)
            {
                CategoryList loCategoryList = m_oAxisDecoration as CategoryList;
                ldMin = 0;
                ldMax = loCategoryList.Count;
            }

            double ldRange = ldMax - ldMin;

            return new Rectangle(
                aoArea.X + 1, // I don't know why, but we need 1 offset( different from HorizontalAxis
                aoArea.Y + aoArea.Height - (int)((adMax - ldMin) * aoArea.Height / ldRange),
                aoArea.Width,
                (int)((adMax - adMin) * aoArea.Height / ldRange));
        }
        #endregion
    }
}
