/*
 * Lays out a single-category chart by putting the category's title on top and leaving the rest of
 * the size for the graph area.
 */
using Cylarel.Chart.CF.Layout;
using System.Drawing;
using Cylarel.Chart.CF.Shapes;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Data;


namespace Cylarel.Chart.CF.ChartTypes
{
    /// <summary>
    /// Drawing procedures for donut and pie chart
    /// </summary>
    internal class SingleCategoryChart : ChartBase
    {
        protected Rectangle m_oGraphArea;

        public SingleCategoryChart(Layout.ChartSettings aoChart, Size aoSize, Layer aoLayer, Category aoCategory) : base(aoChart, aoSize, aoLayer, null)
        {
            m_oCategory = aoCategory;
        }

        /// <summary>
        /// Prepare the processing procedures for a donut or pie chart.
        /// </summary>
        public override void Prepare()
        {
            m_oChart.CategoryList.Label.SetValue("Data", m_oCategory.Title, false);
            TextRegion oTitle = new TextRegion(m_oChart.CategoryList.Label, new Size(m_Size.Width, 0));
            // PieStacked layers skip attaching and drawing the title here.
            if(m_oLayer.ChartType != ChartType.PieStacked)
            {
                AppendChild(oTitle);
                oTitle.Draw(new Point(0, 0));
            }
            // The title height is reserved whether or not the title was drawn: a 200x150 size with
            // a 20-pixel-high title gives a 200x130 graph area starting at y 20.
            m_oGraphArea = new Rectangle(0, oTitle.Size.Height, m_Size.Width, m_Size.Height - oTitle.Size.Height);
        }

    }
}
