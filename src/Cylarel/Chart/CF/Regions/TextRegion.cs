/*
 * Measures and draws one string inside a chart region, optionally rotated by a whole number of
 * degrees. The constructor normalizes the angle, measures the text with the rotated font on a
 * scratch bitmap, turns that into the bounding box of the rotated text, and sets the region's
 * height to that box plus top and bottom borders while keeping the width. Prepare then draws
 * either into an aligned rectangle (no rotation) or from a computed anchor point (rotated). Both
 * measuring and drawing need the fill to be FormattedData; any other fill gives a zero size and
 * draws no text.
 */
using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Cylarel.Chart.CF.Regions
{
	internal class TextRegion : RectangularRegion
	{
		protected string m_sText = "";	
		/// <summary>
		/// Reference DPI that font point sizes are scaled against when building the LogFont.
		/// </summary>
		private static int DPI = 96;
		protected Size m_TextSize;
		protected Size m_TextOriginalSize;
		protected Size m_CellSize;
		protected int m_iRotation;


		public TextRegion(FormattedData aoText, Size aoSize) : 
			this(aoText, aoSize, 0)
		{			
		}

		public TextRegion(FormattedData aoText, Size aoSize, int aiRotation) : 
			base(aoText, aoSize)
		{
			// Maps the angle into 0..359, e.g. 450 gives 90 and -90 gives 360 + (-90) = 270; a
			// negative multiple of 360 gives 360, which Prepare's last branch still covers.
			m_iRotation = aiRotation >= 0 ? aiRotation%360 : 360 + aiRotation%360;
			m_CellSize = aoSize;
			if(aoText != null)
			{
				m_sText = aoText.Text;
				m_TextOriginalSize = MeasureString(m_sText);
				m_TextSize = GetRotatedSize(m_TextOriginalSize);
				// Height becomes the rotated text height plus a border above and below, e.g. text
				// height 14 with border 1 gives 16.
				Size size = new Size(m_Size.Width, m_TextSize.Height);
				size.Height += 2*aoText.BorderWidth;
				SetSize(size);
			}
			else
			{
				m_TextSize = new Size(0, 0);
				Size = new Size(0, 0);
			}
		}

		public Size MeasureString(string asText)
		{
			Size oTextSize = new Size(0, 0);
			FormattedData oData = m_oFill as FormattedData;
			if(oData != null)
			{
				// The 10x10 bitmap only supplies a Graphics whose DpiY scales the font for
				// measuring.
				Bitmap oBmp = new Bitmap(10, 10);
				Graphics graphics = Graphics.FromImage(oBmp);

				Font oFont = GetRotatedFont(graphics);
				SizeF oSizeF = graphics.MeasureString(asText, oFont);
				oTextSize = new Size((int)Math.Ceiling(oSizeF.Width), (int)Math.Ceiling(oSizeF.Height));
				oFont.Dispose();
				graphics.Dispose();
				oBmp.Dispose();
			}
			return oTextSize;
		}
		private Font GetRotatedFont(Graphics aoGraphics)
		{
			FormattedData oData = this.m_oFill as FormattedData;		
			if(oData != null)
			{
				LogFont oLogFont = new LogFont();
				// Negative LOGFONT height asks for character height; e.g. 10 pt at DpiY 192 gives
				// -(10*192/96) = -20.
				oLogFont.Height = -(int)(oData.Font.Size*aoGraphics.DpiY/DPI);
				oLogFont.Escapement = m_iRotation*10; //degree*10
				// Orientation matches escapement so each glyph turns with the baseline.
				oLogFont.Orientation = oLogFont.Escapement;
				oLogFont.FaceName = oData.Font.Name;
				// Any nonzero byte sets the flag; 255 is used for true.
				oLogFont.Italic = (byte)(oData.Font.Italic?255:0);
				oLogFont.StrikeOut = (byte)(oData.Font.Strikeout?255:0);
				oLogFont.Weight = oData.Font.Bold?LogFontWeight.Bold:LogFontWeight.Normal;
				oLogFont.Underline = (byte)(oData.Font.Underline?255:0);
				oLogFont.CharSet  = LogFontCharSet.Default;
				oLogFont.OutPrecision = LogFontPrecision.Default;
				oLogFont.ClipPrecision = LogFontClipPrecision.Default;
				oLogFont.Quality = LogFontQuality.ClearType;
				oLogFont.PitchAndFamily = LogFontPitchAndFamily.Default;
				return Font.FromLogFont(oLogFont);
			}
			return null;
		}

		public override void Prepare()
		{
			base.Prepare ();
			FormattedData oData = this.m_oFill as FormattedData;		
			if(oData != null)
			{
				SolidBrush foreground = new SolidBrush(oData.Foreground);
				Point location = new Point(0, 0);
				RectangleF oTextRect = new RectangleF();
				if(m_iRotation == 0)
				{
					oTextRect = ShiftRectangle(new RectangleF(oData.BorderWidth, (m_Size.Height - m_TextSize.Height)/2, m_Size.Width - 2*oData.BorderWidth, m_TextSize.Height));
				}
				else
				{
					// Offsets centre the rotated bounding box inside the region.
					int iOffsetX = (m_Size.Width - m_TextSize.Width)/2;
					int iOffsetY = (m_Size.Height - m_TextSize.Height)/2;

					if(0 <= m_iRotation && m_iRotation <= 90)
					{
						// For 0..90 degrees the anchor sits low in the box, raised by the original
						// height times cos(angle); at 90 that term is 0, so Y is the bottom of the
						// centred box unless alignment overrides it below.
						location = new Point(iOffsetX, iOffsetY + m_TextSize.Height - (int) (m_TextOriginalSize.Height*Math.Sin((90 - m_iRotation)*Math.PI/180)));
						if(m_iRotation == 90 )
						{
							switch(oData.Alignment)
							{
								case TextAlignment.Left:
									location.Y = m_Size.Height;
									break;
								case TextAlignment.Right:
									location.Y = m_TextSize.Height;
									break;
							}
						}
					}
					else if(90 < m_iRotation && m_iRotation <= 180)
					{
						// For 91..180 degrees the anchor moves right by the original width times
						// cos(180 - angle) and sits at the bottom of the centred box.
						location = new Point(iOffsetX + (int) (m_TextOriginalSize.Width*Math.Cos((180 - m_iRotation)*Math.PI/180)), iOffsetY + m_TextSize.Height);
						if(m_iRotation == 180 )
						{
							switch(oData.Alignment)
							{
								case TextAlignment.Left:
									location.X = m_Size.Width;
									break;
								case TextAlignment.Right:
									location.X = m_TextSize.Width;
									break;
							}
						}
					}					
					else if(180 < m_iRotation && m_iRotation <= 270)
					{
						// For 181..270 degrees the anchor is the right edge of the box, lowered by
						// the original height times cos(angle - 180).
						location = new Point(iOffsetX + m_TextSize.Width, iOffsetY + (int) (m_TextOriginalSize.Height*Math.Cos((m_iRotation - 180)*Math.PI/180)));
						if(m_iRotation == 270 )
						{
							switch(oData.Alignment)
							{
								case TextAlignment.Left: 
									location.Y = 0;
									break;
								case TextAlignment.Right: 
									location.Y = m_Size.Height - m_TextSize.Height;
									break;
							}
						}
						
					}					
					else if(270 < m_iRotation && m_iRotation <= 360)
					{
						// For 271..360 degrees the anchor is the top of the box, shifted right by
						// the original height times cos(angle - 270).
						location = new Point(iOffsetX + (int) (m_TextOriginalSize.Height*Math.Cos((m_iRotation - 270)*Math.PI/180)), iOffsetY);
					}
					location = ShiftPoint(location);
				}
				
				// No wrapping or clipping, so rotated text drawn from a point is not cut;
				// alignment applies only when there is no rotation.
				StringFormat format = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);
				if(m_iRotation == 0)
				{
					switch(oData.Alignment)
					{
						case TextAlignment.Left:
							format.Alignment = StringAlignment.Near;
							break;
						case TextAlignment.Center:
							format.Alignment = StringAlignment.Center;
							break;
						case TextAlignment.Right:
							format.Alignment = StringAlignment.Far;
							break;
					}
				}

				Font oFont = GetRotatedFont(Graphics);
				if(m_iRotation == 0)
				{
					Graphics.DrawString(m_sText, oFont, foreground, oTextRect, format);
				}
				else
				{
					Graphics.DrawString(m_sText, oFont, foreground, location.X, location.Y, format);
				}				
				oFont.Dispose();

				foreground.Dispose();
			}
		}

		public int TextWidth(int aiWidth, int aiHeight, int aiAngle)
		{
			if(aiAngle == 0)
				return aiWidth;
			double radian = aiAngle*Math.PI/180;
			// Bounding-box width |w·cos| + |h·sin|, each term truncated; e.g. 100x20 at 90 degrees
			// gives 0 + 20 = 20.
			return (int)(Math.Abs(aiWidth*Math.Cos(radian))) + (int)(Math.Abs(aiHeight*Math.Sin(radian)));
		}		
		
		public int TextHeight(int aiWidth, int aiHeight, int aiAngle)
		{
			if(aiAngle == 0)
				return aiHeight;
			double radian = aiAngle*Math.PI/180;
			// Matching bounding-box height; e.g. 100x20 at 45 degrees gives 14 + 70 = 84.
			return (int)(Math.Abs(aiHeight*Math.Cos(radian))) + (int)(Math.Abs(aiWidth*Math.Sin(radian)));
		}

		public Size GetRotatedSize(Size aoSize)
		{
			Size oRotatedSize = new Size
				(
					(int)Math.Ceiling((double)TextWidth(aoSize.Width, aoSize.Height, m_iRotation)),
					(int)Math.Ceiling((double)TextHeight(aoSize.Width, aoSize.Height, m_iRotation))
				);
			return oRotatedSize;
		}
		/// <summary>
		/// Size of the rotated text's bounding box, not the original measurement.
		/// </summary>
		public virtual Size TextSize{get{return m_TextSize;}}

	}
}
