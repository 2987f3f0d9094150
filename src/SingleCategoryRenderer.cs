using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal class SingleCategoryRenderer:ChartRenderer{
	protected Rectangle m_oGraphArea;
	public SingleCategoryRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,Cylarel.Chart.CF.Layout.Category category):base(settings,size,dataModel,null){
		m_oCategory = category;
	}
	public override void Prepare(){
		// The category title is written into the shared category label settings before rendering.
		// The value left behind is the title of the last area prepared.
		m_oChart.CategoryList.Label.SetValueInternal(ResourceStrings.jc, m_oCategory.Title, false);
		RotatedText titleText = new RotatedText(m_oChart.CategoryList.Label, new Size(m_Size.Width, 0));
		// For PieStacked the strip is measured but not drawn, so its height is still reserved
		// above the graph area.
		if (m_oLayer.ChartType != Cylarel.Chart.CF.Layout.ChartType.PieStacked)
		{
			AppendChild(titleText);
			titleText.Draw(new Point(0, 0));
		}
		// The graph area is whatever lies below the title strip. A strip taller than the area
		// gives a negative height.
		m_oGraphArea = new Rectangle(0, titleText.Size.Height, m_Size.Width, m_Size.Height - titleText.Size.Height);
	}
}
