/*
 * Measures and draws the chart legend. The constructor fixes a grid of rows and columns and builds
 * one LegendEntry per group of SeriesPerElement series. It sizes the legend from the largest
 * entry, the title and the border. Prepare draws the title and then the entries row by row, using
 * the cell size and offsets set here, so its coordinates must stay in step with the constructor's
 * size arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Cylarel.Chart.CF.Layout;

class LegendLayout : SizedArea
{
    const int PADDING = 5;
    const int MARGIN = 0;

    private ChartSettings m_oChart;

    /// <summary>
    /// One grid cell: the widest entry plus PADDING by the tallest entry.
    /// </summary>
    private Size m_oBlockSize;
    private int m_iRows;
    private int m_iColumns;

    private RotatedText m_oTitle;

    private List<LegendEntry> m_oAllBlocks = new List<LegendEntry>();

    public LegendLayout(ChartSettings oChart)
        : base(oChart.Legend, new Size(0,0))
    {
        this.m_oChart = oChart;
        ChartTypeProperties ctp = new ChartTypeProperties(m_oChart.ChartType);
        int steps = ctp.SeriesPerElement;

        // With Rows and Columns both 0, side placements give one column, top and bottom placements
        // one row, and None gives an empty grid. The cell count rounds up: 5 series with steps 2 give
        // 3 cells.
        if (m_oChart.Legend.Rows == 0 && m_oChart.Legend.Columns == 0)
        {
            switch (m_oChart.Legend.Placement)
            {
                case LegendPlacement.None:
                    m_iColumns = 0;
                    m_iRows = 0;
                    break;
                case LegendPlacement.LeftTop:
                case LegendPlacement.LeftMiddle:
                case LegendPlacement.LeftBottom:
                case LegendPlacement.RightTop:
                case LegendPlacement.RightMiddle:
                case LegendPlacement.RightBottom:
                    m_iColumns = 1;
                    m_iRows = (int)Math.Ceiling((double)m_oChart.SeriesList.Count / steps);
                    break;
                case LegendPlacement.TopLeft:
                case LegendPlacement.TopCenter:
                case LegendPlacement.TopRight:
                case LegendPlacement.BottomLeft:
                case LegendPlacement.BottomCenter:
                case LegendPlacement.BottomRight:
                    m_iColumns = (int)Math.Ceiling((double)m_oChart.SeriesList.Count / steps);
                    m_iRows = 1;
                    break;
                default:
                    m_iColumns = 1;
                    m_iRows = (int)Math.Ceiling((double)m_oChart.SeriesList.Count / steps);
                    break;
            }
        }
        else if (m_oChart.Legend.Rows == 0)
        {
            // Rows round up: 7 series at steps 1 over 3 columns give 3 rows.
            m_iColumns = m_oChart.Legend.Columns;
            m_iRows = (int)Math.Ceiling((double)m_oChart.SeriesList.Count / (steps * m_iColumns));
        }
        else if (m_oChart.Legend.Columns == 0)
        {
            m_iRows = m_oChart.Legend.Rows;
            m_iColumns = (int)Math.Ceiling((double)m_oChart.SeriesList.Count / (m_iRows * steps));
        }
        else
        {
            // Both counts are used as given; entries beyond Rows times Columns are not drawn by
            // Prepare.
            m_iColumns = m_oChart.Legend.Columns;
            m_iRows = m_oChart.Legend.Rows;
        }

        Size size = new Size(0, 0);

        // One entry per group of steps series, built from the group's first series; 5 series at
        // steps 2 use series 0, 2 and 4.
        for (int s = 0; s < m_oChart.SeriesList.Count; s += steps)
        {
            Series series = m_oChart.SeriesList[s];

            LegendEntry block = new LegendEntry(m_oChart.Legend, series);

            m_oAllBlocks.Add(block);

            size.Width = Math.Max(size.Width, block.Size.Width);
            size.Height = Math.Max(size.Height, block.Size.Height);
        }

        size.Width += PADDING;

        m_oBlockSize = new Size(size.Width, size.Height);
        size.Width *= m_iColumns;
        size.Height *= m_iRows;

        // The title spans the grid width unless its text is wider, and adds a band above the
        // cells.
        m_oTitle = new RotatedText(m_oChart.SeriesList.Title, size);
        Size titleSize = m_oTitle.MeasureString(m_oChart.SeriesList.Title.Text);
        size.Height += titleSize.Height;
        size.Width = Math.Max(size.Width, titleSize.Width);

        m_oTitle.Size = new Size(size.Width, titleSize.Height);

        // Adds border and corner room on both sides, plus 4 width and 2 height when there is a
        // border; Prepare's start offsets use the same amounts. Example: 90x75 content with
        // BorderWidth 1 and RadiusX 3 becomes 102x79.
        size.Width = size.Width +
            m_oChart.Legend.BorderWidth * 2 +
            m_oChart.Legend.RadiusX * 2 +
            (m_oChart.Legend.BorderWidth != 0 ? 4 : 0);

        size.Height = size.Height +
            m_oChart.Legend.BorderWidth * 2 +
            (m_oChart.Legend.BorderWidth != 0 ? 2 : 0);

        Size = size;
    }

    public override void Prepare()
    {
        // With placement None nothing is prepared or drawn, matching the empty grid from the
        // constructor.
        if (m_oChart.Legend.Placement != LegendPlacement.None)
        {
            base.Prepare();

            // Draw title first.
            int x = (m_oChart.Legend.BorderWidth != 0 ? m_oChart.Legend.BorderWidth + 2 : 0) + m_oChart.Legend.RadiusX;
            int y = (m_oChart.Legend.BorderWidth != 0 ? m_oChart.Legend.BorderWidth + 1 : 0);

            AppendChild(m_oTitle);
            m_oTitle.Draw(new Point(x, y));
            y += m_oTitle.Size.Height;
            m_oTitle.Dispose();

            // Draw each block.
            ChartTypeProperties ctp = new ChartTypeProperties(m_oChart.ChartType);
            int steps = ctp.SeriesPerElement;

            // seriesIndex advances by steps per entry and ends both loops once it passes the last
            // series, while entryIndex picks the matching LegendEntry.
            int seriesIndex = 0;
            int entryIndex = 0;

            for (int r = 0; r < m_iRows; r++)
            {
                // Each row restarts at the left inner edge; cells advance by the cell width, rows
                // by the cell height.
                x = (m_oChart.Legend.BorderWidth != 0 ? m_oChart.Legend.BorderWidth + 2 : 0) + m_oChart.Legend.RadiusX;

                for (int c = 0; c < m_iColumns; c++)
                {
                    if (seriesIndex >= m_oChart.SeriesList.Count)
                    {
                        break;
                    }

                    LegendEntry block = m_oAllBlocks[entryIndex];

                    AppendChild(block);
                    block.Draw(new Point(x, y));
                    block.Dispose();
                    seriesIndex += steps;
                    entryIndex++;
                    x += m_oBlockSize.Width;
                }

                if (seriesIndex >= m_oChart.SeriesList.Count)
                {
                    break;
                }

                y += m_oBlockSize.Height;
            }
        }
    }
}
