using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cylarel.Chart.CF.Regions
{
    /// <summary>
    /// Region that contains all the legends for a chart.
    /// </summary>
    internal class LegendRegion : RectangularRegion
    {
        /// <summary>
        /// Space between each legend item in a block that contains a row of legend items.
        /// </summary>
        private const int BLOCK_HORIZONTAL_PADDINGS = 5;

        /// <summary>
        /// Vertical space between rows of legend blocks.
        /// </summary>
        private const int BLOCK_VERTICAL_PADDINGS = 0;

        /// <summary>
        /// Chart object model
        /// </summary>
        private Layout.ChartSettings m_oChart;

        /// <summary>
        /// Size of the legend block.
        /// </summary>
        private Size m_oBlockSize;

        /// <summary>
        /// Row count in the entire legend region
        /// (This is different from the row count in each block.)
        /// </summary>
        private int m_iRowCount;

        /// <summary>
        /// Column count in the entire legend region.
        /// (This is different from the column count in each block.)
        /// </summary>
        private int m_iColumnCount;

        /// <summary>
        /// Legend title region
        /// </summary>
        private TextRegion m_oHeader;

        /// <summary>
        /// List of legend block regions that make up the legend
        /// </summary>
        private List<LegendBlockRegion> m_lstBlocks = new List<LegendBlockRegion>();

        /// <summary>
        /// Create a region for the legend
        /// </summary>
        /// <param name="aoChart">Chart settings</param>
        public LegendRegion(Layout.ChartSettings aoChart) : base(aoChart.Legend, new Size(0, 0))
        {
            // The constructor only measures; nothing is drawn until Prepare, which walks the same
            // blocks in the same row-major order.
            m_oChart = aoChart;

            //Determine number of elements per row and the number of elements per column
            Layout.ChartTypeProperties oChartTypeProperties = new Layout.ChartTypeProperties(aoChart.ChartType);
            // Some chart types show one legend entry per group of series, so counts below are in
            // entries, not series. Integer division drops a trailing partial group, e.g. 7 series
            // with 2 per element give 3 rows.
            int iSeriesPerElement = oChartTypeProperties.SeriesPerElement;
            // Explicit Rows or Columns settings take priority over placement; placement only
            // decides the shape when both are zero.
            if (aoChart.Legend.Rows == 0 && aoChart.Legend.Columns == 0)
            {
                switch (aoChart.Legend.Placement)
                {
                    case Layout.LegendPlacement.None:
                        m_iColumnCount = 0;
                        m_iRowCount = 0;
                        break;
                    case Layout.LegendPlacement.LeftTop:
                    case Layout.LegendPlacement.LeftMiddle:
                    case Layout.LegendPlacement.LeftBottom:
                    case Layout.LegendPlacement.RightTop:
                    case Layout.LegendPlacement.RightMiddle:
                    case Layout.LegendPlacement.RightBottom:
                        // Side placements stack entries in one column so the legend grows downward
                        // beside the plot.
                        m_iColumnCount = 1; //column positioning
                        m_iRowCount = (int)Math.Ceiling((double)aoChart.SeriesList.Count / iSeriesPerElement);
                        break;
                    case Layout.LegendPlacement.TopLeft:
                    case Layout.LegendPlacement.TopCenter:
                    case Layout.LegendPlacement.TopRight:
                    case Layout.LegendPlacement.BottomLeft:
                    case Layout.LegendPlacement.BottomCenter:
                    case Layout.LegendPlacement.BottomRight:
                        // Top and bottom placements lay every entry in a single row so the legend
                        // grows sideways.
                        m_iColumnCount = (int)Math.Ceiling((double)aoChart.SeriesList.Count / iSeriesPerElement);
                        m_iRowCount = 1;  // single row positioning
                        break;
                    default:
                        m_iColumnCount = 1;
                        m_iRowCount = (int)Math.Ceiling((double)aoChart.SeriesList.Count / iSeriesPerElement);
                        break;
                }
            }
            else
            {
                if (aoChart.Legend.Rows == 0)
                {
                    m_iColumnCount = aoChart.Legend.Columns;
                    // Rows are rounded up so a partial last row still gets space, e.g. 5 entries
                    // in 2 columns give 3 rows.
                    m_iRowCount = (int)Math.Ceiling((double)aoChart.SeriesList.Count / (iSeriesPerElement * m_iColumnCount));
                }
                else if (aoChart.Legend.Columns == 0)
                {
                    m_iRowCount = aoChart.Legend.Rows;
                    m_iColumnCount = (int)Math.Ceiling((double)aoChart.SeriesList.Count / (iSeriesPerElement * m_iRowCount));
                }
                else
                {
                    // With both counts fixed, entries beyond Rows times Columns get no slot and
                    // Prepare stops drawing at the last cell.
                    m_iColumnCount = aoChart.Legend.Columns;
                    m_iRowCount = aoChart.Legend.Rows;
                }
            }

            //Create all legend block regions
            Size oLegendSize = new Size(0, 0);
            Layout.Series oSeries = null;
            LegendBlockRegion oBlockRegion = null;
            // Only the first series of each group gets a block, matching the stride used when
            // drawing.
            for (int j = 0; j < aoChart.SeriesList.Count; j += iSeriesPerElement)
            {
                oSeries = aoChart.SeriesList[j];
                oBlockRegion = new LegendBlockRegion(aoChart.Legend, oSeries);
                m_lstBlocks.Add(oBlockRegion);
                oLegendSize.Width = Math.Max(oLegendSize.Width, oBlockRegion.Size.Width);
                oLegendSize.Height = Math.Max(oLegendSize.Height, oBlockRegion.Size.Height);
            }
            // Every cell is sized to the widest and tallest block, so the grid lines up even when
            // labels differ in length.
            oLegendSize.Width += BLOCK_HORIZONTAL_PADDINGS;
            oLegendSize.Height = oLegendSize.Height + BLOCK_VERTICAL_PADDINGS;
            m_oBlockSize = new Size(oLegendSize.Width, oLegendSize.Height);
            oLegendSize.Width *= m_iColumnCount;
            oLegendSize.Height *= m_iRowCount;

            // The header spans the full grid width and widens the legend if its title is longer
            // than the grid.
            m_oHeader = new TextRegion(aoChart.SeriesList.Title, oLegendSize);
            Size oHeaderSize = m_oHeader.MeasureString(aoChart.SeriesList.Title.Text);
            oLegendSize.Height += oHeaderSize.Height;
            oLegendSize.Width = Math.Max(oLegendSize.Width, oHeaderSize.Width);
            m_oHeader.Size = new Size(oLegendSize.Width, oHeaderSize.Height);

            // The extra 4 and 2 pixels reserve the inner gap next to a visible border and must
            // match the offsets used in Prepare.
            oLegendSize.Width = oLegendSize.Width + aoChart.Legend.BorderWidth * 2 + aoChart.Legend.RadiusX * 2 + (aoChart.Legend.BorderWidth == 0 ? 0 : 4);
            oLegendSize.Height = oLegendSize.Height + aoChart.Legend.BorderWidth * 2 + (aoChart.Legend.BorderWidth == 0 ? 0 : 2);
            Size = oLegendSize;
        }

        /// <summary>
        /// Start to prepare the legend region so that
        /// it can be drawn later
        /// </summary>
        public override void Prepare()
        {
            if (m_oChart.Legend.Placement != Layout.LegendPlacement.None)
            {
                base.Prepare();

                //Calculate the staring point for legend blocks
                int x = (m_oChart.Legend.BorderWidth == 0 ? 0 : m_oChart.Legend.BorderWidth + 2) + m_oChart.Legend.RadiusX;
                // Start offsets mirror the padding added in the constructor: border plus 2
                // horizontally, border plus 1 vertically, none without a border.
                int y = m_oChart.Legend.BorderWidth == 0 ? 0 : m_oChart.Legend.BorderWidth + 1;

                //Draw legend header
                AppendChild(m_oHeader);
                m_oHeader.Draw(new Point(x, y));
                y += m_oHeader.Size.Height;
                // The header is disposed right after drawing; it is not redrawn from this region
                // afterwards.
                m_oHeader.Dispose();
                //Draw all legend blocks
                Layout.ChartTypeProperties oChartTypeProperties = new Layout.ChartTypeProperties(m_oChart.ChartType);
                int iSeriesPerElement = oChartTypeProperties.SeriesPerElement;
                int iSeriesIndex = 0, iBlockIndex = 0;
                for (int j = 0; j < m_iRowCount; j++)
                {
                    // Each row restarts at the left inset so columns line up under each other.
                    x = (m_oChart.Legend.BorderWidth == 0 ? 0 : m_oChart.Legend.BorderWidth + 2) + m_oChart.Legend.RadiusX;
                    for (int l = 0; l < m_iColumnCount; l++)
                    {
                        // The series counter stops the grid once every entry is drawn, so unused
                        // cells of a fixed grid stay empty.
                        if (iSeriesIndex >= m_oChart.SeriesList.Count)
                        {
                            break;
                        }
                        LegendBlockRegion oBlockRegion = m_lstBlocks[iBlockIndex];
                        AppendChild(oBlockRegion);
                        oBlockRegion.Draw(new Point(x, y));
                        oBlockRegion.Dispose();
                        iSeriesIndex += iSeriesPerElement;
                        iBlockIndex++;
                        x += m_oBlockSize.Width;
                    }
                    if (iSeriesIndex >= m_oChart.SeriesList.Count)
                    {
                        break;
                    }
                    y += m_oBlockSize.Height;
                }
            }
        }
    }
}
