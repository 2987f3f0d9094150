using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal class StepLineChart:BaseLineRenderer{
	public StepLineChart(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context,StepLine lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			for(int i=0;i<this.m_oLayer.SeriesList.Count;i=i+1){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[i];
				Pen pen=new Pen(series.Fill.Color,this.m_oLineSettings.Thickness);
				List<LineSegment> segments=new List<LineSegment>(this.m_oSegments[i].Values);
				segments.Sort(delegate(LineSegment first,LineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<Point> points=new List<Point>();
				foreach(LineSegment segment in segments){
					switch(segment.Status){
					case BrakeStatus.NoBrakes:
						segment.AddSegment(points);
						break;
					case BrakeStatus.BrakeAtStart:{
							Point[] shifted=this.ShiftPoints(points.ToArray());
							if(shifted.Length>1){
								this.DrawSteps(pen,shifted);
							}
							points.Clear();
							segment.AddSegment(points);
							break;
						}
					case BrakeStatus.BrakeAtEnd:{
							segment.AddSegment(points);
							Point[] shifted=this.ShiftPoints(points.ToArray());
							if(shifted.Length>1){
								this.DrawSteps(pen,shifted);
							}
							points.Clear();
							break;
						}
					}
				}
				Point[] remaining=this.ShiftPoints(points.ToArray());
				if(remaining.Length>1){
					this.DrawSteps(pen,remaining);
				}
				pen.Dispose();
			}
		}
		int markerSize=Math.Max(7,this.m_oLineSettings.Thickness*2);
		if(this.m_oChart.Element.ShowValues || this.m_oLineSettings.ShowDataPoints){
			for(int j=0;j<this.m_oLayer.SeriesList.Count;j=j+1){
				List<LineSegment> labelSegments=new List<LineSegment>(this.m_oSegments[j].Values);
				labelSegments.Sort(delegate(LineSegment first,LineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				foreach(LineSegment labelSegment in labelSegments){
					labelSegment.ShowDataPointsAndLabels(this.m_oLineSettings.ShowDataPoints,markerSize,this.m_Size);
				}
			}
		}
	}
	/// <summary>
	/// Each pair becomes start, corner and end, so interior points appear twice: n points give
	/// 3(n-1). Consecutive duplicates only add zero-length pieces.
	/// </summary>
	private void DrawSteps(Pen pen,Point[] points){
		List<Point> steps=new List<Point>();
		for(int i=0;i<points.Length-1;i=i+1){
			Point start=points[i];
			Point end=points[i+1];
			steps.Add(start);
			steps.Add(new Point(end.X,start.Y));
			steps.Add(end);
		}
		this.Graphics.DrawLines(pen,steps.ToArray());
	}
}
