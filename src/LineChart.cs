using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal class LineChart:BaseLineRenderer{
	public LineChart(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			for(int i=0;i<this.m_oLayer.SeriesList.Count;i=i+1){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[i];
				Pen pen=new Pen(series.Fill.Color,this.m_oLineSettings.Thickness);
				// Segments come out of a keyed collection and are sorted by X so that the polyline
				// runs left to right.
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
					// A break before this segment flushes what has been collected so far, and this
					// segment starts a new run. Runs of a single point are not drawn.
					case BrakeStatus.BrakeAtStart:{
							Point[] shifted=this.ShiftPoints(points.ToArray());
							if(shifted.Length>1){
								this.Graphics.DrawLines(pen,shifted);
							}
							points.Clear();
							segment.AddSegment(points);
							break;
						}
					// A break after this segment ends the run including the segment itself.
					case BrakeStatus.BrakeAtEnd:{
							segment.AddSegment(points);
							Point[] shifted=this.ShiftPoints(points.ToArray());
							if(shifted.Length>1){
								this.Graphics.DrawLines(pen,shifted);
							}
							points.Clear();
							break;
						}
					}
				}
				Point[] remaining=this.ShiftPoints(points.ToArray());
				if(remaining.Length>1){
					this.Graphics.DrawLines(pen,remaining);
				}
				pen.Dispose();
			}
		}
		// Line-type markers are at least 7 pixels, for example Thickness 2 gives 7 and Thickness 5
		// gives 10.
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
}
