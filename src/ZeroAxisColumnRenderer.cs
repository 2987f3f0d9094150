using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal partial class ZeroAxisColumnRenderer:ChartRenderer{
	public ZeroAxisColumnRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		if(this.m_oLayer.SeriesList.Count>1){
			this.m_bIsReady=true;
			int pairCount=this.m_oLayer.SeriesList.Count/2;
			// This is the same width rule as the column chart.
			Size size=new Size(Convert.ToInt32(Math.Ceiling((this.m_oCategoryAxis.TickLength-this.m_oChart.Element.Gap*(pairCount-1))/pairCount*this.m_oChart.ChartSpecific.Column.MaxWidth)),0);
			this.DrawZeroLine();
			Point location=new Point(0,0);
			double offset=this.m_oCategoryAxis.TickLength*((1.0-this.m_oChart.ChartSpecific.Column.MaxWidth)/2.0);
			for(int i=0;i<this.m_oLayer.CategoryList.Count;i=i+1){
				for(int j=0;j+1<this.m_oLayer.SeriesList.Count;j=j+2){
					Cylarel.Chart.CF.Layout.Category category=this.m_oLayer.CategoryList[i];
					Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[j];
					this.DrawColumn(category,series,offset,j/2,location,size);
					series=this.m_oLayer.SeriesList[j+1];
					this.DrawColumn(category,series,offset,j/2,location,size);
				}
				offset+=this.m_oCategoryAxis.TickLength;
			}
		}
	}
}
