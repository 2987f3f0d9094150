using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal class ScatterLineChart:BaseLineRenderer{
	public ScatterLineChart(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		// Only even-indexed series are drawn. The segments keep their collection order and are not
		// sorted by X, so points join in the order they were added.
		if(this.m_oLayer.CategoryList.Count>1 && ((ScatterXY)this.m_oLineSettings).ShowLine){
			for(int seriesIndex=0;seriesIndex<this.m_oLayer.SeriesList.Count;seriesIndex=seriesIndex+2){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[seriesIndex];
				Pen pen=new Pen(series.Fill.Color,this.m_oLineSettings.Thickness);
				List<LineSegment> segments=new List<LineSegment>(this.m_oSegments[seriesIndex].Values);
				List<Point> points=new List<Point>();
				for(int i=0;i<segments.Count;i=i+1){
					LineSegment segment=segments[i];
					switch(segment.Status){
					case BrakeStatus.NoBrakes:
						segment.AddSegment(points);
						break;
					case BrakeStatus.BrakeAtStart:
						if(points.Count>1){
							this.DrawScatterLine(pen,points,seriesIndex);
						}
						points.Clear();
						segment.AddSegment(points);
						break;
					case BrakeStatus.BrakeAtEnd:
						segment.AddSegment(points);
						if(points.Count>1){
							this.DrawScatterLine(pen,points,seriesIndex);
						}
						points.Clear();
						break;
					}
				}
				if(points.Count>1){
					this.DrawScatterLine(pen,points,seriesIndex);
				}
				pen.Dispose();
			}
		}
		int markerSize=Math.Max(7,this.m_oLineSettings.Thickness*2);
		if(this.m_oChart.Element.ShowValues || this.m_oLineSettings.ShowDataPoints){
			for(int index=0;index<this.m_oLayer.SeriesList.Count;index=index+2){
				Cylarel.Chart.CF.Layout.Series datapointSeries=this.m_oLayer.SeriesList[index];
				List<LineSegment> labelSegments=new List<LineSegment>(this.m_oSegments[index].Values);
				foreach(LineSegment labelSegment in labelSegments){
					labelSegment.ShowDataPointsAndLabels(this.m_oLineSettings.ShowDataPoints,markerSize,this.m_Size,datapointSeries);
				}
			}
		}
	}
	private void DrawScatterLine(Pen pen,List<Point> points,int seriesIndex){
		Point[] shifted=this.ShiftPoints(points.ToArray());
		if(((ScatterXY)this.m_oLineSettings).StepLine){
			// Step mode inserts one corner between each pair of points, giving 2n-1 points. For
			// example p0,p1,p2 becomes p0,(x1,y0),p1,(x2,y1),p2. The caller guarantees n ≥ 2.
			Point[] steps=new Point[shifted.Length*2-1];
			for(int i=0;i<shifted.Length;i=i+1){
				int stepIndex=i*2;
				steps[stepIndex]=shifted[i];
				if(i==shifted.Length-1){
					break;
				}
				Point corner=shifted[i+1];
				corner.Y=shifted[i].Y;
				steps[stepIndex+1]=corner;
			}
			shifted=steps;
		}
		this.Graphics.DrawLines(pen,shifted);
	}
}
