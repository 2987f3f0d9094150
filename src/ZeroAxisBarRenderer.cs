using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal partial class ZeroAxisBarRenderer:ChartRenderer{
	public ZeroAxisBarRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		if(this.m_oLayer.SeriesList.Count>1){
			this.m_bIsReady=true;
			int pairCount=this.m_oLayer.SeriesList.Count/2;
			// Each pair of series shares one bar height. The tick length minus the gaps between
			// pairs is split across the pairs and scaled by MaxWidth, then rounded up. For
			// example, tick 60, gap 4, 2 pairs and MaxWidth 0.8 give ceil(56/2*0.8)=ceil(22.4)=23.
			Size size=new Size(0,Convert.ToInt32(Math.Ceiling((this.m_oCategoryAxis.TickLength-this.m_oChart.Element.Gap*(pairCount-1))/pairCount*this.m_oChart.ChartSpecific.Column.MaxWidth)));
			this.DrawZeroLine();
			Point location=new Point(0,0);
			// The group is centred in its tick. With tick 60 and MaxWidth 0.8, it starts 60*0.1=6
			// pixels in.
			double offset=this.m_oCategoryAxis.TickLength*((1.0-this.m_oChart.ChartSpecific.Column.MaxWidth)/2.0);
			for(int i=0;i<this.m_oLayer.CategoryList.Count;i=i+1){
				// Series are read in pairs, and an odd last series is skipped. Both series of a
				// pair are drawn in the same slot j/2.
				for(int j=0;j+1<this.m_oLayer.SeriesList.Count;j=j+2){
					Cylarel.Chart.CF.Layout.Category category=this.m_oLayer.CategoryList[i];
					Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[j];
					this.DrawBar(category,series,offset,j/2,location,size);
					series=this.m_oLayer.SeriesList[j+1];
					this.DrawBar(category,series,offset,j/2,location,size);
				}
				offset+=this.m_oCategoryAxis.TickLength;
			}
		}
	}
}
