/*
 * Lays out one legend row: a filled symbol in the series' shape, followed by the series title. The
 * constructor measures both parts through the Legend. Prepare draws them, clearing the Legend's
 * border width and color for the text and restoring them afterwards.
 */
using System.Drawing;
using System.Xml.XPath;
using System;
using Cylarel.Chart.CF.Layout;

internal class LegendEntry : ChartRegion
{
    private const int PADDING_HORIZONTAL = 2;
    private Legend m_oLegend;
    private Size m_Size;
    private int m_iSymbolSize;
    private Size m_TextSize;

    public LegendEntry(Legend oLegend, Series oSeries)
    {
        m_oLegend = oLegend;
        m_oSeries = oSeries;
        RotatedText formattedText = new RotatedText(m_oLegend, new Size(0, 0));
        // The symbol fits in the measured text height less 4 pixels of margin and the border
        // width. Example: text 16 high and border 2 give 10. A negative result becomes 0, and then
        // no symbol is drawn.
        m_iSymbolSize = formattedText.MeasureString(ResourceStrings.LegendSymbolSample).Height - 4 - oSeries.Fill.BorderWidth;
        m_iSymbolSize = Math.Max(m_iSymbolSize, 0);
        // The text is set to the series title before measuring, so the measured width is this
        // entry's.
        m_oLegend.SetValueInternal(ResourceStrings.LegendTextInit, m_oSeries.Title, false);
        m_TextSize = formattedText.MeasureString(m_oLegend.Text);
        // The width is the text, the symbol, its 4-pixel margin and the padding. The height is the
        // larger of the text height and the symbol plus 4.
        m_Size.Width = m_TextSize.Width + m_iSymbolSize + 4 + PADDING_HORIZONTAL;
        m_Size.Height = Math.Max(m_TextSize.Height, (m_iSymbolSize + 4));
    }

    public override void Prepare()
    {
        if (m_iSymbolSize > 0)
        {
            ShapeParameters oPrimitive = null;
            // Any shape other than a triangle or a rhomb is drawn as a rectangle.
            switch (m_oSeries.Shape)
            {
                case Cylarel.Chart.CF.Shapes.ShapeType.Rectangle:
                    oPrimitive = new RectangleShapeParameters(new Rectangle(1, 1, m_iSymbolSize, m_iSymbolSize), 0, 0);
                    break;
                case Cylarel.Chart.CF.Shapes.ShapeType.Triangle:
                    oPrimitive = new TriangleShapeParameters(new Rectangle(1, 1, m_iSymbolSize, m_iSymbolSize), m_oSeries.Orientation);
                    break;
                case Cylarel.Chart.CF.Shapes.ShapeType.Rhomb:
                    oPrimitive = new RhombShapeParameters(new Rectangle(1, 1, m_iSymbolSize, m_iSymbolSize));
                    break;
                default:
                    oPrimitive = new RectangleShapeParameters(new Rectangle(1, 1, m_iSymbolSize, m_iSymbolSize), 0, 0);
                    break;
            }

            if (oPrimitive != null)
            {
                ShapeArea oFilledPrimitive = new ShapeArea(m_oSeries.Fill, oPrimitive);
                this.AppendChild(oFilledPrimitive);
                // The shape's rectangle starts at 1,1 and is drawn at 0,2, inside the margin
                // reserved in the size.
                oFilledPrimitive.Draw(new Point(0, 2));
                oFilledPrimitive.Dispose();
            }
        }

        // The title is set again just before drawing, so the text read from the Legend is this
        // series' title whatever was assigned to it after the constructor ran.
        m_oLegend.SetValueInternal(ResourceStrings.LegendText, m_oSeries.Title, false);

        int iBorderWidth = m_oLegend.BorderWidth;
        // The border width and the color are saved, then cleared to 0 and transparent for the text
        // draw only. They must be restored after the draw.
        m_oLegend.SetValueInternal(ResourceStrings.LegendBorderWidthClear, 0, false);
        Color oColor = m_oLegend.Color;
        m_oLegend.SetValueInternal(ResourceStrings.LegendColorClear, Color.Transparent, false);

        RotatedText oText = new RotatedText(m_oLegend, m_TextSize);
        this.AppendChild(oText);
        // The text starts right of the symbol, its 4-pixel margin and the padding.
        oText.Draw(new Point(m_iSymbolSize + 4 + PADDING_HORIZONTAL, 0));
        oText.Dispose();

        m_oLegend.SetValueInternal(ResourceStrings.LegendBorderWidthRestore, iBorderWidth, false);
        m_oLegend.SetValueInternal(ResourceStrings.LegendColorRestore, oColor, false);
        m_bIsReady = true;
    }



    public virtual Size Size
    {
        get 
        {
            return m_Size; 
        }
    }
}
