using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
internal class RangeAreaRenderer:BaseLineRenderer{
	public RangeAreaRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){
	}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			// Series come in pairs. The even index is the upper edge and the next index is the
			// lower edge, so the series count must be even. Both lists are walked in step, and the
			// upper segment's break status decides for both.
			for(int seriesIndex=0;seriesIndex<this.m_oLayer.SeriesList.Count;seriesIndex=seriesIndex+2){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[seriesIndex];
				Pen pen=new Pen(series.Fill.Color,this.m_oLineSettings.Thickness);
				List<LineSegment> upperSegments=new List<LineSegment>(this.m_oSegments[seriesIndex].Values);
				upperSegments.Sort(delegate(LineSegment first,LineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<LineSegment> lowerSegments=new List<LineSegment>(this.m_oSegments[seriesIndex+1].Values);
				lowerSegments.Sort(delegate(LineSegment first,LineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<Point> upperPoints=new List<Point>();
				List<Point> lowerPoints=new List<Point>();
				for(int i=0;i<upperSegments.Count;i=i+1){
					LineSegment upper=upperSegments[i];
					LineSegment lower=lowerSegments[i];
					switch(upper.Status){
					case BrakeStatus.NoBrakes:
						upper.AddSegment(upperPoints);
						lower.AddSegment(lowerPoints);
						break;
					case BrakeStatus.BrakeAtStart:
						if(upperPoints.Count>1){
							this.DrawArea(pen,upperPoints,lowerPoints,seriesIndex);
						}
						upperPoints.Clear();
						lowerPoints.Clear();
						upper.AddSegment(upperPoints);
						lower.AddSegment(lowerPoints);
						break;
					case BrakeStatus.BrakeAtEnd:
						upper.AddSegment(upperPoints);
						lower.AddSegment(lowerPoints);
						if(upperPoints.Count>1){
							this.DrawArea(pen,upperPoints,lowerPoints,seriesIndex);
						}
						upperPoints.Clear();
						lowerPoints.Clear();
						break;
					}
				}
				if(upperPoints.Count>1){
					this.DrawArea(pen,upperPoints,lowerPoints,seriesIndex);
				}
				pen.Dispose();
			}
		}
		int markerSize=Math.Max(7,this.m_oLineSettings.Thickness*2);
		if(this.m_oChart.Element.ShowValues || this.m_oLineSettings.ShowDataPoints){
			for(int index=0;index<this.m_oLayer.SeriesList.Count;index=index+1){
				Cylarel.Chart.CF.Layout.Series datapointSeries=this.m_oLayer.SeriesList[index];
				List<LineSegment> segments=new List<LineSegment>(this.m_oSegments[index].Values);
				segments.Sort(delegate(LineSegment first,LineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				foreach(LineSegment current in segments){
					// Markers for a lower edge are drawn with its upper partner's series, so both
					// edges of a band look the same.
					current.ShowDataPointsAndLabels(this.m_oLineSettings.ShowDataPoints,markerSize,this.m_Size,(index%2==0)?datapointSeries:this.m_oLayer.SeriesList[index-1]);
				}
			}
		}
	}
	/// <summary>
	/// The polygon is built in place in upperPoints. The lower edge is appended in reverse and the
	/// first point is repeated to close it. For 3 upper points the result is 3 + 3 + 1 = 7 points.
	/// lowerPoints must hold at least as many points as upperPoints.
	/// </summary>
	private void DrawArea(Pen pen,List<Point> upperPoints,List<Point> lowerPoints,int seriesIndex){
		Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[seriesIndex];
		int count=upperPoints.Count;
		for(int i=count-1;i>-1;i=i-1){
			upperPoints.Add(lowerPoints[i]);
		}
		upperPoints.Add(upperPoints[0]);
		Point[] polygon=this.ShiftPoints(upperPoints.ToArray());
		this.Graphics.DrawLines(pen,polygon);
		Brush brush=series.Fill.GetBrush(PathShape.GetBounds(polygon));
		this.Graphics.FillPolygon(brush,polygon);
		brush.Dispose();
	}
}
