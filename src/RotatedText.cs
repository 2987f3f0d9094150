/*
 * Measures and draws one line of formatted text at any angle inside a sized cell. The constructor
 * normalizes the angle and measures the unrotated text. It then takes the bounding size after
 * rotation and sets the cell height to it plus the border on both sides. Prepare first draws the
 * cell's background through the base class. It then draws the text into an aligned rectangle at 0
 * degrees, or, when rotated, from an anchor point with the graphics turned about it.
 */
using System;

using System.Drawing;
using Microsoft.WindowsCE.Forms;
using Cylarel.Chart.CF.Layout;

class RotatedText : SizedArea
{
	protected Size m_TextSize;
	protected Size m_TextOriginalSize;
	protected Size m_CellSize;
	protected int m_iRotation;

	protected String m_sText = "";

	/// <summary>
	/// Reference resolution against which font sizes are scaled to the device's vertical DPI.
	/// </summary>
	static int _LogPixelsY = 96;

	public RotatedText(FormattedData oData, Size oSize) : this(oData, oSize, 0)
	{
	}

	public RotatedText(FormattedData oData, Size oSize, int iRotation) : base(oData, oSize)
	{
		// Angles fold into 0 to 360: 450 gives 90, -90 gives 270 and -360 gives 360, which the
		// last rotated branch of Prepare handles.
		m_iRotation = iRotation >= 0 ? iRotation % 360 : 360 + iRotation % 360;

		m_CellSize = oSize;

		if (oData != null)
		{
			m_sText = oData.Text;
			m_TextOriginalSize = MeasureString(m_sText);
			m_TextSize = GetRotatedSize(m_TextOriginalSize);

			// Width stays as set by the base constructor; height is the rotated text height plus
			// the border above and below.
			Size newSize = new Size(m_Size.Width, m_TextSize.Height);
			newSize.Height += 2 * oData.BorderWidth;
			SetSize(newSize);
		}
		else
		{
			m_TextSize = new Size(0, 0);
			Size = new Size(0, 0);
		}
	}

	public Size MeasureString(String sText)
	{
		Size size = new Size(0, 0);
		FormattedData oData = m_oFill as FormattedData;

		if (oData != null)
		{
			// The scratch bitmap only supplies a Graphics to measure with; sizes are rounded up to
			// whole pixels.
			Bitmap bitmap = new Bitmap(10, 10);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			Font font = FormattedFont(graphics);
			SizeF measured = graphics.MeasureString(sText, font);
			size = new Size((int)Math.Ceiling(measured.Width), (int)Math.Ceiling(measured.Height));

			font.Dispose();
			graphics.Dispose();
			bitmap.Dispose();
		}

		return size;
	}

	private Font FormattedFont(System.Drawing.Graphics oGraphics)
	{
		FormattedData oData = m_oFill as FormattedData;
		if (oData != null)
		{
			LogFont logFont = new LogFont();
			// Font size scaled by device DPI over 96 into negative pixel height: size 9 at 192 DPI
			// gives -18, and the Font below uses 18 pixels.
			logFont.Height = (int)(-oData.Font.Size * oGraphics.DpiY / _LogPixelsY);
			logFont.Escapement = m_iRotation * 10;
			logFont.Orientation = logFont.Escapement;
			logFont.FaceName = oData.Font.Name;
			logFont.Italic = (byte)(oData.Font.Italic ? 0xFF : 0x00);
			logFont.StrikeOut = (byte)(oData.Font.Strikeout ? 0xFF : 0x00);
			logFont.Weight = oData.Font.Bold ? LogFontWeight.Bold : LogFontWeight.Normal;
			logFont.Underline = (byte)(oData.Font.Underline ? 0xFF : 0x00);

			logFont.CharSet = LogFontCharSet.Default;
			logFont.OutPrecision = LogFontPrecision.Default;
			logFont.ClipPrecision = LogFontClipPrecision.Default;
			logFont.Quality = LogFontQuality.ClearType;
			logFont.PitchAndFamily = LogFontPitchAndFamily.Default;

			// A GDI+ Font keeps no escapement, and Mono's Font.FromLogFont takes only its own
			// LOGFONT, so the font is made from the same face, height and style, and Prepare turns
			// the drawing instead.
			FontStyle style = (oData.Font.Bold ? FontStyle.Bold : FontStyle.Regular) | (oData.Font.Italic ? FontStyle.Italic : FontStyle.Regular)
				| (oData.Font.Underline ? FontStyle.Underline : FontStyle.Regular) | (oData.Font.Strikeout ? FontStyle.Strikeout : FontStyle.Regular);
			return new Font(logFont.FaceName, -logFont.Height, style, GraphicsUnit.Pixel);
		}
		return null;
	}

	public override void Prepare()
	{
		base.Prepare();

		FormattedData oData = m_oFill as FormattedData;
		if (oData != null)
		{
			SolidBrush oTextBrush = new SolidBrush(oData.Foreground);

			Point point = new Point();
			RectangleF rcDraw = new RectangleF();

			// Unrotated text fills a rectangle inset by the border width and centered vertically
			// on the text height.
			if (m_iRotation == 0)
			{
				rcDraw = this.ShiftRectangle(new RectangleF(oData.BorderWidth, (m_Size.Height - m_TextSize.Height) / 2, m_Size.Width - oData.BorderWidth * 2, m_TextSize.Height));
			}
			else
			{
				// Offsets that center the rotated bounding box in the cell; each quadrant below
				// finds where the text's start corner lies in that box.
				int xLeft = (m_Size.Width - m_TextSize.Width) / 2;
				int yTop = (m_Size.Height - m_TextSize.Height) / 2;

				if (0 <= m_iRotation && m_iRotation <= 90)
				{
					// At 90 degrees the sine term is zero, so the start lies on the box's bottom
					// edge and the text runs upward. Left alignment then moves it to the cell's
					// bottom, and Right to the box height from the top.
					point = new Point(xLeft, yTop + m_TextSize.Height - (int)(m_TextOriginalSize.Height * Math.Sin((90 - m_iRotation) * Math.PI / 180)));
					if (m_iRotation == 90)
						switch (oData.Alignment)
						{
							case TextAlignment.Left:
								point.Y = m_Size.Height; break;
							case TextAlignment.Right:
								point.Y = m_TextSize.Height; break;
						}
				}
				else if (90 < m_iRotation && m_iRotation <= 180)
				{
					// From 90 to 180 the start is on the bottom edge, moved right by the projected
					// width. At 180, alignment sets it to the cell's right edge or the box width.
					point = new Point(xLeft + (int)(m_TextOriginalSize.Width * Math.Cos((180 - m_iRotation) * Math.PI / 180)), yTop + m_TextSize.Height);
					if (m_iRotation == 180)
						switch (oData.Alignment)
						{
							case TextAlignment.Left:
								point.X = m_Size.Width; break;
							case TextAlignment.Right:
								point.X = m_TextSize.Width; break;
						}
				}
				else if (180 < m_iRotation && m_iRotation <= 270)
				{
					// From 180 to 270 the start is on the right edge, lowered by the projected
					// height. At 270, Left puts it at the top and Right at the cell height minus
					// the box height.
					point = new Point(xLeft + m_TextSize.Width, yTop + (int)(m_TextOriginalSize.Height * Math.Cos((m_iRotation - 180) * Math.PI / 180)));
					if (m_iRotation == 270)
						switch (oData.Alignment)
						{
							case TextAlignment.Left:
								point.Y = 0;
								break;
							case TextAlignment.Right:
								point.Y = m_Size.Height - m_TextSize.Height;
								break;
						}
				}
				else if (270 < m_iRotation && m_iRotation <= 360)
					point = new Point(xLeft + (int)(m_TextOriginalSize.Height * Math.Cos((m_iRotation - 270) * Math.PI / 180)), yTop);

				point = ShiftPoint(point);
			}


			StringFormat oStringFormat = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);
			if (m_iRotation == 0)
			{
				switch (oData.Alignment)
				{
					case TextAlignment.Left: oStringFormat.Alignment = StringAlignment.Near; break;
					case TextAlignment.Center: oStringFormat.Alignment = StringAlignment.Center; break;
					case TextAlignment.Right: oStringFormat.Alignment = StringAlignment.Far; break;
				}
			}

			Font font = FormattedFont(this.Graphics);

			if (m_iRotation == 0)
				Graphics.DrawString(m_sText, font, oTextBrush, rcDraw, oStringFormat);
			else
			{
				// The text turns about its start point, as a LOGFONT escapement turns it.
				Graphics.TranslateTransform(point.X, point.Y);
				// Negative because GDI+ turns clockwise for positive angles, while the angle here
				// turns counter-clockwise.
				Graphics.RotateTransform(-m_iRotation);
				Graphics.DrawString(m_sText, font, oTextBrush, 0, 0, oStringFormat);
				Graphics.ResetTransform();
			}

			font.Dispose();
			oTextBrush.Dispose();
		}
	}

	public int TextWidth(int iTextWidth, int iTextHeight, int iRotation)
	{
		if (iRotation == 0)
			return iTextWidth;
		double dAngle = (iRotation * Math.PI / 180);
		// Bounding width with each term truncated: 40 by 12 text at 90 degrees gives 0 + 12 = 12,
		// and TextHeight gives 0 + 40 = 40.
		return (int)Math.Abs(iTextWidth * Math.Cos(dAngle)) + (int)Math.Abs(iTextHeight * Math.Sin(dAngle));
	}

	public int TextHeight(int iTextWidth, int iTextHeight, int iRotation)
	{
		if (iRotation == 0)
			return iTextHeight;
		double dAngle = (iRotation * Math.PI / 180);
		return (int)Math.Abs(iTextHeight * Math.Cos(dAngle)) + (int)Math.Abs(iTextWidth * Math.Sin(dAngle));
	}

	public System.Drawing.Size GetRotatedSize(System.Drawing.Size textSize)
	{
		return new System.Drawing.Size((int)Math.Ceiling((double)this.TextWidth(textSize.Width, textSize.Height, m_iRotation)),
			(int)Math.Ceiling((double)this.TextHeight(textSize.Width, textSize.Height, m_iRotation)));
	}

	public virtual System.Drawing.Size TextSize
	{
		get { return m_TextSize; }
	}
}
