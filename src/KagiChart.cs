using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
/// <summary>
/// Reversal-line renderer. The line switches to the thick pen when a value rises above the last
/// shoulder. It switches to the thin pen when a value falls below the last waist. Values that stay
/// inside the range keep the current weight.
/// </summary>
internal class KagiChart:ChartRenderer{
	public KagiChart(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		// Both loops below read Data[1,...] to find the first direction, so fewer than two
		// categories must skip drawing entirely.
		if(this.m_oLayer.CategoryList.Count>1){
			this.DrawZeroLine();
			System.Nullable<Point>[,] linePoints=this.PrepareLinePoints(this.m_Size);
			Cylarel.Chart.CF.Layout.Kagi kagi=this.m_oChart.ChartSpecific.Kagi;
			// Markers are never smaller than 8 pixels. For example, Thickness 3 gives max(8,6)=8
			// with halfMarker 4, and Thickness 5 gives 10 with halfMarker 5.
			double markerSize=Math.Max(8,kagi.Thickness*2);
			int halfMarker=(int)(markerSize/2.0);
			Pen thickPen=new Pen(kagi.ThickColor,kagi.Thickness);
			Pen thinPen=new Pen(kagi.ThinColor,kagi.Thickness);
			for(int i=0;i<this.m_oLayer.SeriesList.Count;i=i+1){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[i];
				double previous=this.m_oLayer.Data[0,series.Index];
				double shoulder=double.NaN;
				double waist=double.NaN;
				Point waistPoint=new Point(0,0);
				Point shoulderPoint=new Point(0,0);
				// The first direction comes from the first two values and only chooses the
				// starting pen. Later iterations recompute it from previous and current.
				int direction=(this.m_oLayer.Data[0,series.Index]>this.m_oLayer.Data[1,series.Index])?-1:1;
				bool addCorner=true;
				List<Point> line=new List<Point>();
				Pen currentPen=(direction<0)?thinPen:thickPen;
				for(int j=1;j<this.m_oLayer.CategoryList.Count;j=j+1){
					Cylarel.Chart.CF.Layout.Category category=this.m_oLayer.CategoryList[j];
					double current=this.m_oLayer.Data[category.Index,series.Index];
					Point start=linePoints[j-1,i].Value;
					Point end=linePoints[j,i].Value;
					// A new polyline starts at the previous point. After a flush further down,
					// start is replaced by the break level instead.
					if(line.Count==0){
						line.Add(start);
					}
					direction=((previous>current)?-1:1);
					if(direction==-1){
						// The fall crosses below the last waist. The thick part is closed at the
						// waist level on the new X, and the rest of the drop continues in the thin
						// pen from that level.
						if(!double.IsNaN(waist) && current<waist){
							line.Add(new Point(end.X,start.Y));
							line.Add(new Point(end.X,waistPoint.Y));
							this.Graphics.DrawLines(currentPen,this.ShiftPoints(line.ToArray()));
							line.Clear();
							start=new Point(end.X,waistPoint.Y);
							currentPen=thinPen;
							// The horizontal corner is suppressed because start already sits at
							// end.X after the break.
							addCorner=false;
						}
						// A NaN previous value leaves the last shoulder and waist in place, so a
						// gap does not reset the break levels.
						if(!double.IsNaN(previous)){
							shoulder=previous;
							shoulderPoint=linePoints[j-1,i].Value;
							waist=current;
							waistPoint=linePoints[j,i].Value;
						}
					}
					else{
						// This mirrors the fall case: rising above the last shoulder closes the
						// thin part at the shoulder level and continues in the thick pen.
						if(!double.IsNaN(shoulder) && current>shoulder){
							line.Add(new Point(end.X,start.Y));
							line.Add(new Point(end.X,shoulderPoint.Y));
							this.Graphics.DrawLines(currentPen,this.ShiftPoints(line.ToArray()));
							line.Clear();
							start=new Point(end.X,shoulderPoint.Y);
							currentPen=thickPen;
							addCorner=false;
						}
						if(!double.IsNaN(previous)){
							waist=previous;
							waistPoint=linePoints[j-1,i].Value;
							shoulder=current;
							shoulderPoint=linePoints[j,i].Value;
						}
					}
					if(line.Count==0){
						line.Add(start);
					}
					// Each step is drawn as a horizontal move at the old level and then a vertical
					// move to the new value, which gives the right-angle reversal-line shape.
					if(addCorner){
						line.Add(new Point(end.X,start.Y));
					}
					line.Add(end);
					addCorner=true;
					previous=current;
				}
				// The last open polyline of the series is flushed here and always holds at least
				// two points.
				this.Graphics.DrawLines(currentPen,this.ShiftPoints(line.ToArray()));
			}
			thickPen.Dispose();
			thinPen.Dispose();
			if(kagi.ShowDataPoints || this.m_oChart.Element.ShowValues){
				for(int k=0;k<this.m_oLayer.SeriesList.Count;k=k+1){
					Cylarel.Chart.CF.Layout.Series pointSeries=this.m_oLayer.SeriesList[k];
					double previousValue=this.m_oLayer.Data[0,pointSeries.Index];
					double high=double.NaN;
					double low=double.NaN;
					// The marker pass repeats the shoulder/waist tracking of the line pass so that
					// each marker gets the colour of the line weight at that point.
					int pointDirection=(this.m_oLayer.Data[0,pointSeries.Index]>this.m_oLayer.Data[1,pointSeries.Index])?-1:1;
					Color pointColor=(pointDirection<0)?kagi.ThinColor:kagi.ThickColor;
					// Unlike the line pass, this starts at category 0 and skips categories without
					// a computed point. previousValue then advances only over points that exist.
					for(int l=0;l<this.m_oLayer.CategoryList.Count;l=l+1){
						if(linePoints[l,k].HasValue){
							Cylarel.Chart.CF.Layout.Category pointCategory=this.m_oLayer.CategoryList[l];
							double value=this.m_oLayer.Data[pointCategory.Index,pointSeries.Index];
							pointDirection=((previousValue>value)?-1:1);
							if(pointDirection==-1){
								if(!double.IsNaN(low) && value<low){
									pointColor=kagi.ThinColor;
								}
								if(!double.IsNaN(previousValue)){
									high=previousValue;
									low=value;
								}
							}
							else{
								if(!double.IsNaN(high) && value>high){
									pointColor=kagi.ThickColor;
								}
								if(!double.IsNaN(previousValue)){
									low=previousValue;
									high=value;
								}
							}
							Cylarel.Chart.CF.Data.DataPoint dataPoint=null;
							// Categories derived from other data point back through Original, so
							// the settings come from the chart's source data rather than the
							// layer.
							if(pointCategory.Original !=null){
								dataPoint=this.m_oChart.Data[pointCategory.Original,pointSeries.Original];
							}
							else{
								dataPoint=this.m_oLayer.Data[pointCategory,pointSeries];
							}
							Point location=linePoints[l,k].Value;
							if(kagi.ShowDataPoints && dataPoint.ShowDataPoint){
								Color markerColor=kagi.TransparentDataPoints?Color.Transparent:pointColor;
								ShapeParameters shape=this.CreateShape(pointSeries,new Size((int)markerSize,(int)markerSize));
								Fill fill=new Fill(null);
								fill.Color=markerColor;
								ShapeArea marker=new ShapeArea(fill,shape);
								this.AppendChild(marker);
								marker.Draw(new Point(location.X-halfMarker,location.Y-halfMarker));
								marker.BindCategorySeries(pointCategory,pointSeries);
							}
							if(this.m_oChart.Element.ShowValues && dataPoint.ShowLabel){
								RotatedText label=this.m_oLayer.CreateLabel(pointCategory,pointSeries);
								this.AppendChild(label);
								label.Size=label.TextSize;
								if(label !=null){
									Cylarel.Chart.CF.Layout.ElementLabelLocation labelLocation=dataPoint.LabelLocation;
									switch(labelLocation){
									case Cylarel.Chart.CF.Layout.ElementLabelLocation.Left:
										location.X=location.X-halfMarker-label.TextSize.Width;
										location.Y=location.Y-label.TextSize.Height/2;
										break;
									case Cylarel.Chart.CF.Layout.ElementLabelLocation.Right:
										// A right-hand label that would pass the plot's right edge
										// is flipped to the left of the marker.
										location.X=((location.X+halfMarker+label.TextSize.Width>this.m_Size.Width)?(location.X-halfMarker-label.TextSize.Width):(location.X+halfMarker));
										location.Y=location.Y-label.TextSize.Height/2;
										break;
									case Cylarel.Chart.CF.Layout.ElementLabelLocation.Top:
										location.X=location.X-label.TextSize.Width/2;
										location.Y=location.Y-halfMarker-label.TextSize.Height;
										break;
									case Cylarel.Chart.CF.Layout.ElementLabelLocation.Bottom:
										location.X=location.X-label.TextSize.Width/2;
										location.Y=location.Y+halfMarker;
										break;
									}
									// Side labels are clamped vertically and top or bottom labels
									// horizontally. A label taller or wider than the plot ends up
									// at a negative coordinate.
									if(labelLocation==Cylarel.Chart.CF.Layout.ElementLabelLocation.Left || labelLocation==Cylarel.Chart.CF.Layout.ElementLabelLocation.Right){
										if(location.Y<0){
											location.Y=0;
										}
										if(location.Y>this.m_Size.Height-label.TextSize.Height){
											location.Y=this.m_Size.Height-label.TextSize.Height;
										}
									}
									if(labelLocation==Cylarel.Chart.CF.Layout.ElementLabelLocation.Top || labelLocation==Cylarel.Chart.CF.Layout.ElementLabelLocation.Bottom){
										if(location.X<0){
											location.X=0;
										}
										if(location.X>this.m_Size.Width-label.TextSize.Width){
											location.X=this.m_Size.Width-label.TextSize.Width;
										}
									}
									label.Draw(location);
									label.BindCategorySeries(pointCategory,pointSeries);
								}
							}
							previousValue=value;
						}
					}
				}
			}
		}
	}
}
