/*
 * Draws one legend entry: a small marker in the series' shape and fill, followed by the series
 * title to its right. The constructor measures the title and the marker to fix Size before
 * anything is drawn, and Prepare draws both at offsets that match that measurement.
 */
using System;
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Configuration;
using Cylarel.Chart.CF.Shapes;


namespace Cylarel.Chart.CF.Regions
{
	internal class LegendBlockRegion : BaseChartRegion
	{
		private const int BOX_DISTANCE = 2;

		private Legend m_oLegend;
		private Size m_Size;

		private int m_iBoxSize;
		private Size m_TextSize;

		public LegendBlockRegion(Legend aoLegend, Series aoSeries)
		{
			m_oLegend = aoLegend;
			m_oSeries = aoSeries;

			TextRegion oTextRegion = new TextRegion(m_oLegend, new Size(0,0));

			// The marker is 4 pixels plus the border width smaller than a line of text: a height
			// of 14 with border 1 gives 9, and the result is clamped at 0.
			m_iBoxSize = oTextRegion.MeasureString("A").Height - 4 - aoSeries.Fill.BorderWidth;
			m_iBoxSize = Math.Max(m_iBoxSize, 0);
			m_oLegend.SetValue("Data", m_oSeries.Title, false);
			m_TextSize = oTextRegion.MeasureString(m_oLegend.Text);

			// The width must match the text offset used in Prepare: text 60 wide and a box of 9
			// give 60 + 9 + 4 + 2 = 75.
			m_Size = new Size(m_TextSize.Width + m_iBoxSize + 4 + BOX_DISTANCE, Math.Max(m_TextSize.Height, m_iBoxSize + 4));
		}

		public override void Prepare()
		{
			if (m_iBoxSize > 0)
			{
				ShapeParameters oShapeParams = null;
				switch (m_oSeries.Shape)
				{
					case Shapes.ShapeType.Rectangle :
						oShapeParams = new RectangleParameters(new Rectangle(1, 1, m_iBoxSize, m_iBoxSize), 0, 0);
						break;
					case Shapes.ShapeType.Triangle :
						oShapeParams = new TriangleParameters(new Rectangle(1, 1, m_iBoxSize, m_iBoxSize), m_oSeries.Orientation);
						break;
					case Shapes.ShapeType.Rhomb :
						oShapeParams = new RhombParameters(new Rectangle(1, 1, m_iBoxSize, m_iBoxSize));
						break;
					default :
						oShapeParams = new RectangleParameters(new Rectangle(1, 1, m_iBoxSize, m_iBoxSize), 0, 0);
						break;
				}

				if (oShapeParams != null)
				{ 
					FilledRegion oFilledRegion = new FilledRegion(m_oSeries.Fill, oShapeParams);
					AppendChild(oFilledRegion);
					oFilledRegion.Draw(new Point(0, 2));
					oFilledRegion.Dispose();
				}
			}

			// Re-applies this series' title so that the text region built below formats it, rather
			// than whatever Data was last set on m_oLegend.
			m_oLegend.SetValue("Data", m_oSeries.Title, false);

			// text only
			int iBorderWidth = m_oLegend.BorderWidth;
			// The border and background color are cleared so the text region draws only text. Both
			// are restored afterwards because m_oLegend is the caller's object.
			m_oLegend.SetValue("BorderWidth", 0, false);
			Color oColor = m_oLegend.Color;
			m_oLegend.SetValue("Color", Color.Transparent, false);
			TextRegion oTextRegion = new TextRegion(m_oLegend, m_TextSize);
			AppendChild(oTextRegion);
			oTextRegion.Draw(new Point(m_iBoxSize + 4 + BOX_DISTANCE, 0));
			oTextRegion.Dispose();
			m_oLegend.SetValue("BorderWidth", iBorderWidth, false);
			m_oLegend.SetValue("Color", oColor, false);

			m_bIsReady = true;
		}

		public virtual Size Size
		{
			get { return m_Size ; }
		}
	
	}
}
