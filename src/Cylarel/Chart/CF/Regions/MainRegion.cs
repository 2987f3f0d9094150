/*
 * Lays out the whole control: titles at the top, footers at the bottom, and each configured chart
 * inside the area between them, all added as child regions. Draw supplies the target bitmap and
 * location and then runs Prepare.
 */
using System.Drawing;

namespace Cylarel.Chart.CF.Regions
{
    internal class MainRegion : RectangularRegion
    {
        private Layout.Charts m_Charts;

        public MainRegion(Layout.Charts aoCharts, Size aoSize)
            : base(aoCharts.ControlLayout, aoSize)
        {
            this.m_Charts = aoCharts;
        }

        public override void Prepare()
        {
            base.Prepare();

            //Titles...
            int liX = m_Charts.ControlLayout.BorderWidth + m_Charts.ControlLayout.RadiusX;
            // Titles and footers are inset on each side by the border width plus the corner
            // radius; for example, width 400, border 2 and radius 8 give x 10 and width 380.
            int liWidth = m_Size.Width - 2 * m_Charts.ControlLayout.BorderWidth - 2 * m_Charts.ControlLayout.RadiusX;

            Size loSize = new Size(liWidth, 0);

            TitlesRegion loTitles = new TitlesRegion(m_Charts.ControlLayout.Titles, loSize);
            AppendChild(loTitles);
            loTitles.Draw(new Point(liX, m_Charts.ControlLayout.Titles.Distance));

            //Footers...
            TitlesRegion loFooters = new TitlesRegion(m_Charts.ControlLayout.Footers, loSize);
            AppendChild(loFooters);

            // The footer's height is read before the footer is drawn. For example, region height
            // 300, distance 5 and footer height 20 put its top at 275.
            int liY = m_Size.Height - m_Charts.ControlLayout.Footers.Distance - loFooters.Size.Height;
            loFooters.Draw(new Point(liX, liY));

            //Chart area...
            int liChartTop = m_Charts.ControlLayout.Titles.Distance + loTitles.Size.Height;
            // The chart area runs from below the titles to above the footers and is inset by the
            // border on both sides, with one pixel less width.
            Rectangle loChartArea = new Rectangle(
                m_Charts.ControlLayout.BorderWidth,
                liChartTop,
                m_Size.Width - 2 * m_Charts.ControlLayout.BorderWidth - 1,
                m_Size.Height - liChartTop - m_Charts.ControlLayout.Footers.Distance - loFooters.Size.Height);

            foreach (Layout.ChartSettings loChart in this.m_Charts)
            {
                // Each chart's location and size are resolved against that area.
                Point loPoint = loChart.Location.GetLocation(loChartArea);
                Size loChartSize = loChart.Size.GetSize(loChartArea);
                ChartRegion loRegion = new ChartRegion(loChart, loChartSize);
                AppendChild(loRegion);
                loRegion.Draw(loPoint);
            }

            m_bIsReady = true;
        }

        public void Draw(Bitmap aoParentBitmap, Point aoLocation)
        {
            m_RegionBitmap = aoParentBitmap;
            this.Location = aoLocation;

            // Prepare runs only when a bitmap was given; with null, the location is still stored,
            // but nothing is laid out.
            if (m_RegionBitmap != null)
            {
                Prepare();
            }
        }
    }
}
