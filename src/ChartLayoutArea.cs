/*
 * Lays out one chart control surface: Prepare puts the title list at the top, the footer list at
 * the bottom, and sizes and places each chart in the space left between them. Titles and footers
 * share one width, inset by the border and the corner radius on each side, while the chart
 * container is inset only by the border. Draw stores the bitmap and location and runs Prepare only
 * when the bitmap is not null.
 */
using System.Drawing;

internal class ChartLayoutArea : SizedArea
{
    private Cylarel.Chart.CF.Layout.Charts m_oCharts;

    public ChartLayoutArea(Cylarel.Chart.CF.Layout.Charts oCharts, Size oArea)
        : base(oCharts.ControlLayout, oArea)
    {
        m_oCharts = oCharts;
    }

    public override void Prepare()
    {
        base.Prepare();

        // Example: width 300, BorderWidth 2 and RadiusX 10 give titles at x 12 with width 300 - 4
        // - 20 = 276; the height of 0 is passed on as given.
        int titlesLeft = m_oCharts.ControlLayout.BorderWidth + m_oCharts.ControlLayout.RadiusX;
        int titlesWidth = m_Size.Width - 2 * m_oCharts.ControlLayout.BorderWidth - 2*m_oCharts.ControlLayout.RadiusX;
        Size titlesSize = new Size(titlesWidth, 0);

        //Add titles
        TitleListArea titlesVisual = new TitleListArea(m_oCharts.ControlLayout.Titles, titlesSize);
        AppendChild(titlesVisual);
        titlesVisual.Draw(new Point(titlesLeft, m_oCharts.ControlLayout.Titles.Distance));

        //Add footers
        TitleListArea footersVisual = new TitleListArea(m_oCharts.ControlLayout.Footers, titlesSize);
        AppendChild(footersVisual);
        // The footer's own height is read here, before its Draw call, to set its bottom edge
        // Distance above the area's bottom.
        int footersTop = m_Size.Height - m_oCharts.ControlLayout.Footers.Distance - footersVisual.Size.Height;
        footersVisual.Draw(new Point(titlesLeft, footersTop));

        //Calculate charts container
        int contTop = m_oCharts.ControlLayout.Titles.Distance + titlesVisual.Size.Height;
        // The container spans from the bottom of the titles to the top of the footers, between the
        // left and right borders.
        Rectangle oContRect = new Rectangle(m_oCharts.ControlLayout.BorderWidth,
                                            contTop,
                                            m_Size.Width - 2 * m_oCharts.ControlLayout.BorderWidth - 1,
                                            m_Size.Height - contTop - m_oCharts.ControlLayout.Footers.Distance - footersVisual.Size.Height);

        //Add charts
        Point oChartLocation;
        Size oChartSize;
        ChartArea oChartVisual;

        foreach (Cylarel.Chart.CF.Layout.ChartSettings oChartLayout in m_oCharts)
        {
            // Each chart's Location and Size settings are resolved against the container
            // rectangle.
            oChartLocation = oChartLayout.Location.GetLocation(oContRect);
            oChartSize = oChartLayout.Size.GetSize(oContRect);
            oChartVisual = new ChartArea(oChartLayout, oChartSize);
            AppendChild(oChartVisual);
            oChartVisual.Draw(oChartLocation);
        }

        // The area is marked ready only after every child has been laid out.
        m_bIsReady = true;
    }

    public void Draw(Bitmap oRegionBitmap, Point oLocation)
    {
        m_RegionBitmap = oRegionBitmap;
        Location = oLocation;

        if (m_RegionBitmap != null)
            Prepare();
    }
}
