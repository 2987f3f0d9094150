using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Licensing.ComponentModel;
/// <summary>
/// Reversal-line renderer. The line switches to the thick pen when a value rises above the last
/// shoulder. It switches to the thin pen when a value falls below the last waist. Values that stay
/// inside the range keep the current weight.
/// </summary>
internal class KagiChart:CategoryRenderer{
	public KagiChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		// Both loops below read Data[1,...] to find the first direction, so fewer than two
		// categories must skip drawing entirely.
		if(this.m_oLayer.CategoryList.Count>1){
			this.DrawZeroLine();
			System.Nullable<Point>[,] linePoints=this.PrepareLinePoints(this.m_Size);
			Cylarel.Chart.CF.Layout.Kagi kagi=this.m_oChart.ChartSpecific.Kagi;
			// Markers are never smaller than 8 pixels. For example, Thickness 3 gives max(8,6)=8
			// with halfMarker 4, and Thickness 5 gives 10 with halfMarker 5.
			double markerSize=(double)Math.Max(8,kagi.Thickness*2);
			int halfMarker=(int)(markerSize/2.0);
			Pen thickPen=new Pen(kagi.ThickColor,(float)kagi.Thickness);
			Pen thinPen=new Pen(kagi.ThinColor,(float)kagi.Thickness);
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
internal class LineChart:StepLineRenderer{
	public LineChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			for(int i=0;i<this.m_oLayer.SeriesList.Count;i=i+1){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[i];
				Pen pen=new Pen(series.Fill.Color,(float)this.m_oLineSettings.Thickness);
				// Segments come out of a keyed collection and are sorted by X so that the polyline
				// runs left to right.
				List<StepLineSegment> segments=new List<StepLineSegment>(this.m_oSegments[i].Values);
				segments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<Point> points=new List<Point>();
				foreach(StepLineSegment segment in segments){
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
				List<StepLineSegment> labelSegments=new List<StepLineSegment>(this.m_oSegments[j].Values);
				labelSegments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				foreach(StepLineSegment labelSegment in labelSegments){
					labelSegment.ShowDataPointsAndLabels(this.m_oLineSettings.ShowDataPoints,markerSize,this.m_Size);
				}
			}
		}
	}
}
internal class AreaChart:StepLineRenderer{
	public AreaChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){
	}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			// Series come in pairs. The even index is the upper edge and the next index is the
			// lower edge, so the series count must be even. Both lists are walked in step, and the
			// upper segment's break status decides for both.
			for(int seriesIndex=0;seriesIndex<this.m_oLayer.SeriesList.Count;seriesIndex=seriesIndex+2){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[seriesIndex];
				Pen pen=new Pen(series.Fill.Color,(float)this.m_oLineSettings.Thickness);
				List<StepLineSegment> upperSegments=new List<StepLineSegment>(this.m_oSegments[seriesIndex].Values);
				upperSegments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<StepLineSegment> lowerSegments=new List<StepLineSegment>(this.m_oSegments[seriesIndex+1].Values);
				lowerSegments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<Point> upperPoints=new List<Point>();
				List<Point> lowerPoints=new List<Point>();
				for(int i=0;i<upperSegments.Count;i=i+1){
					StepLineSegment upper=upperSegments[i];
					StepLineSegment lower=lowerSegments[i];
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
				List<StepLineSegment> segments=new List<StepLineSegment>(this.m_oSegments[index].Values);
				segments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				foreach(StepLineSegment current in segments){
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
/// <summary>
/// Draws the RangeColumn chart type: one column per pair of series, spanning from the lower to
/// the higher of the two values.
/// </summary>
internal class PlainChart:CategoryRenderer{
	public PlainChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context):base(settings,size,dataModel,context){}
	override public void Prepare(){
		if( m_oLayer.SeriesList.Count > 1 ){
			//Initialize the area.
			m_bIsReady = true;

			// Series are read in pairs; an odd last series is skipped by the check inside the
			// loop.
			int aiCountPerCategory = m_oLayer.SeriesList.Count/2;

			// Column width is the tick length minus the gaps between columns, split across the
			// pairs and scaled by MaxWidth.
			Size oSize = new Size( Convert.ToInt32( Math.Ceiling( (m_oCategoryAxis.TickLength - m_oChart.Element.Gap*(aiCountPerCategory-1))/aiCountPerCategory * m_oChart.ChartSpecific.Column.MaxWidth)), 0);

			this.DrawZeroLine();

			// Initializing the starting point
			Point oPoint = new Point(0, 0);

			// Centres the group of columns inside each category: half of the unused width goes
			// before the first column.
			double ldCategoryOffset = m_oCategoryAxis.TickLength * ( 1 - m_oChart.ChartSpecific.Column.MaxWidth ) / 2;

			for ( int i = 0; i < m_oLayer.CategoryList.Count; i++){
				for ( int j = 0; j < m_oLayer.SeriesList.Count; j += 2 ){
					if ( j + 1 < m_oLayer.SeriesList.Count ){
						Category loCategory  = (Category)m_oLayer.CategoryList[i];

						Series loSeries = (Series)m_oLayer.SeriesList[j];
						Series loSeriesNext = (Series)m_oLayer.SeriesList[j+1];

						double ldValueY = m_oLayer[loCategory, loSeries];
						double ldValueYNext = m_oLayer[loCategory, loSeriesNext];

						// area calculations done
						if ( !double.IsNaN( ldValueY ) && !double.IsNaN( ldValueYNext ) && (ldValueY != 0 || ldValueYNext != 0 ) ){
							double ldValueMin = Math.Min(ldValueY, ldValueYNext);
							double ldValueMax = Math.Max(ldValueY, ldValueYNext);

							// Getting the position on the Y-Axis
							oPoint.Y = (int)(m_Size.Height - (ldValueMax - m_oLayer.LowScale) *m_Size.Height / m_oLayer.Scale);
							oSize.Height	= (int)(Math.Abs(ldValueMax - ldValueMin)*m_Size.Height / m_oLayer.Scale); // the normal height

							// Getting the position on the X-Axis.
							oPoint.X = (int)( j == 0 ? ldCategoryOffset + j*oSize.Width/2 : ldCategoryOffset + j*oSize.Width/2 + m_oChart.Element.Gap*j/2 );

							// Drawing the rectangle
							ShapeParameters loParams = this.CreateShape(loSeries, oSize);
							ShapeArea loRange = new ShapeArea(loSeries.Fill, loParams );

							this.AppendChild(loRange);
							loRange.Draw(oPoint);
							loRange.BindCategorySeries(loCategory, loSeries);

							// Labels
							Cylarel.Chart.CF.Data.DataPoint loData = (Cylarel.Chart.CF.Data.DataPoint)m_oLayer.Data[loCategory, loSeries];

							// Creating the text labels.
							if ( m_oChart.Element.ShowValues && loData.ShowLabel ){
								// The label is built from both series of the pair.
								RotatedText loNumberFont = m_oLayer.CreateSeriesPairLabel(loCategory, loSeries, loSeriesNext);
								this.AppendChild(loNumberFont);
								loNumberFont.Size = oSize;
								loNumberFont.Draw( oPoint );
							}

						}
					}
				}
				// move to the next category
				ldCategoryOffset += m_oCategoryAxis.TickLength;
			}
		}
	}
}
/// <summary>
/// Draws the Renko chart type: one brick per category, from the three series per brick that
/// ChartDataModel builds for Renko.
/// </summary>
internal class SimpleChart:CategoryRenderer{
	public SimpleChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context):base(settings,size,dataModel,context){}
	/// <summary>
	/// Function to preprocess the region
	/// </summary>
	public override void Prepare(){
		// Nothing is drawn unless at least one brick has formed.
		if (m_oLayer.CategoryList.Count > 0){
			DrawZeroLine();

			// размер "секции" внутри одной категории

			Double tickLength = m_oCategoryAxis.TickLength;

			// Series are read in groups of three per brick, so a section is one third of the
			// tick width scaled by the column width. The height is one box size converted from
			// value units to pixels.
			Size sectionSize = new Size(
				(int)(3 * tickLength / m_oLayer.SeriesList.Count * this.m_oChart.ChartSpecific.Column.MaxWidth),
				(int)Math.Ceiling(this.m_oChart.ChartSpecific.Renko.BoxSize * this.m_Size.Height / this.m_oLayer.Scale));

			// сдвиг от левой границы области рисования
			Double left = tickLength * (1 - this.m_oChart.ChartSpecific.Column.MaxWidth) / 2;

			// The value at the bottom edge. ValueAxis keeps a negative minimum in NegativeMin and
			// leaves CalcMin at 0 then, so NegativeMin is the bottom when it is set.
			Double minValue = this.m_oLayer.ValueAxis.IsNegativeMinSet ? this.m_oLayer.ValueAxis.NegativeMin : this.m_oLayer.ValueAxis.CalcMin;

			for (int i = 0; i < this.m_oLayer.CategoryList.Count; i ++){
				Category oCategory = this.m_oLayer.CategoryList[i];

				// Each brick uses three consecutive series: the value at j, the top edge at
				// j + 1, and the direction at j + 2.
				for (int j = 0; j < this.m_oLayer.SeriesList.Count; j += 3){
					Series oSeries = this.m_oLayer.SeriesList[j];

					Double value = this.m_oLayer[oCategory.Index, j];

					// самый верхний пиксел: series j + 1 holds the brick's top edge
					Double bottom = this.m_Size.Height - (this.m_oLayer[oCategory.Index, j + 1] - minValue)
						* this.m_Size.Height / this.m_oLayer.Scale;

					// The x position counts bricks (j / 3) inside the category, offset from
					// the left margin of that category.
					Point location = new Point((int)(sectionSize.Width * j / 3 + left), (int)(bottom));

					// A box size that rounds to zero pixels draws no brick and no label.
					if(sectionSize.Height > 0){
						RectangleShapeParameters rectParam = new RectangleShapeParameters(new Rectangle(0, 0, sectionSize.Width, sectionSize.Height));

						// A positive direction value gives the white fill. Zero or negative
						// gives the black fill.
						Fill fill = this.m_oLayer.Data[oCategory.Index, j + 2] > 0 ? 
							this.m_oChart.ChartSpecific.Renko.WhiteFill : this.m_oChart.ChartSpecific.Renko.BlackFill;


						ShapeArea region = new ShapeArea(fill, rectParam);
						this.AppendChild(region);
						region.Draw(location);

						// Drill-down is set after drawing and is tied to the first series of
						// the group of three.
						region.BindCategorySeries(oCategory, oSeries);
					}

					if (this.m_oChart.Element.ShowValues && sectionSize.Height > 0){
						RotatedText oText = this.m_oLayer.CreateLabel(oCategory, oSeries);
						this.AppendChild(oText);

						oText.Size = sectionSize;
						oText.Draw(location);
					}
				}
				// переходим к новой категории, прибавляем "правый" отступ
				left += tickLength;
			}
		}
	}
}
internal class ScatterLineChart:StepLineRenderer{
	public ScatterLineChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context,Cylarel.Chart.CF.Layout.Line lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		// Only even-indexed series are drawn. The segments keep their collection order and are not
		// sorted by X, so points join in the order they were added.
		if(this.m_oLayer.CategoryList.Count>1 && ((ScatterXY)this.m_oLineSettings).ShowLine){
			for(int seriesIndex=0;seriesIndex<this.m_oLayer.SeriesList.Count;seriesIndex=seriesIndex+2){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[seriesIndex];
				Pen pen=new Pen(series.Fill.Color,(float)this.m_oLineSettings.Thickness);
				List<StepLineSegment> segments=new List<StepLineSegment>(this.m_oSegments[seriesIndex].Values);
				List<Point> points=new List<Point>();
				for(int i=0;i<segments.Count;i=i+1){
					StepLineSegment segment=segments[i];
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
				List<StepLineSegment> labelSegments=new List<StepLineSegment>(this.m_oSegments[index].Values);
				foreach(StepLineSegment labelSegment in labelSegments){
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
internal class StepLineChart:StepLineRenderer{
	public StepLineChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context,StepLine lineSettings):base(settings,size,dataModel,context,lineSettings){}
	public override void Prepare(){
		base.Prepare();
		if(this.m_oLayer.CategoryList.Count>1){
			for(int i=0;i<this.m_oLayer.SeriesList.Count;i=i+1){
				Cylarel.Chart.CF.Layout.Series series=this.m_oLayer.SeriesList[i];
				Pen pen=new Pen(series.Fill.Color,(float)this.m_oLineSettings.Thickness);
				List<StepLineSegment> segments=new List<StepLineSegment>(this.m_oSegments[i].Values);
				segments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				List<Point> points=new List<Point>();
				foreach(StepLineSegment segment in segments){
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
				List<StepLineSegment> labelSegments=new List<StepLineSegment>(this.m_oSegments[j].Values);
				labelSegments.Sort(delegate(StepLineSegment first,StepLineSegment second){
					return first.X.CompareTo(second.X);
				}
				);
				foreach(StepLineSegment labelSegment in labelSegments){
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
internal partial class ColumnChart:CategoryRenderer{
	public ColumnChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		if(this.m_oLayer.SeriesList.Count>1){
			this.m_bIsReady=true;
			int pairCount=this.m_oLayer.SeriesList.Count/2;
			// Each pair of series shares one column width. The tick length minus the gaps between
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
					this.DrawColumn(category,series,offset,j/2,location,size);
					series=this.m_oLayer.SeriesList[j+1];
					this.DrawColumn(category,series,offset,j/2,location,size);
				}
				offset+=this.m_oCategoryAxis.TickLength;
			}
		}
	}
}
internal partial class BarChart:CategoryRenderer{
	public BarChart(ChartSettings settings,Size size,ChartDataModel dataModel,ChartLayoutContext context):base(settings,size,dataModel,context){}
	public override void Prepare(){
		if(this.m_oLayer.SeriesList.Count>1){
			this.m_bIsReady=true;
			int pairCount=this.m_oLayer.SeriesList.Count/2;
			// This is the same width rule as the column chart, applied to the bar height.
			Size size=new Size(Convert.ToInt32(Math.Ceiling((this.m_oCategoryAxis.TickLength-this.m_oChart.Element.Gap*(pairCount-1))/pairCount*this.m_oChart.ChartSpecific.Column.MaxWidth)),0);
			this.DrawZeroLine();
			Point location=new Point(0,0);
			double offset=this.m_oCategoryAxis.TickLength*((1.0-this.m_oChart.ChartSpecific.Column.MaxWidth)/2.0);
			for(int i=0;i<this.m_oLayer.CategoryList.Count;i=i+1){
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
internal abstract class LicenseProviderBase{
	public abstract Cylarel.Chart.CF.Licensing.LicenseManager GetLicense(Type type,object instance,bool allowExceptions);
	public LicenseProviderBase(){
	}
}
namespace Cylarel.Chart.CF.Licensing{
	internal class MobileLicenseProvider:LicenseProviderBase{
		/// <summary>
		/// A licence is only built when the instance supplies keys. Otherwise the result is null,
		/// or a LicenseException when allowExceptions is set.
		/// </summary>
		public override LicenseManager GetLicense(Type type,object instance,bool allowExceptions){
			LicenseManager result=null;
			if(instance !=null && instance is ILicenseKeyProvider){
				try{
					result=new LicenseManager(type,(ILicenseKeyProvider)instance);
				}
				catch(Exception ex){
					if(allowExceptions){
						// Only the message of the failure is kept. The original exception is not
						// attached as an inner exception.
						throw new LicenseException(type,instance,ex.Message);
					}
					result=null;
				}
			}
			if(result==null && allowExceptions){
				throw new LicenseException(type,instance,ResourceStrings.ho);
			}
			return result;
		}
	}
}
namespace Cylarel.Chart.CF.Licensing.ComponentModel{
	public class LicenseException:Exception{
		private Type licensedType;
		private object instance;
		public LicenseException():base(ResourceStrings.akg){
		}
		public LicenseException(string message):base(message){
		}
		public LicenseException(Type type,object instance,String message):base(message){
			this.licensedType=type;
			this.instance=instance;
		}
		public Type LicensedType{
			get{
				return this.licensedType;
			}
		}
	}
}
namespace Cylarel.Chart.CF.Layout{
	public class Renko:BaseLayoutComponent{
		public Renko(BaseLayoutComponent parent):base(parent){
			this.RegisterProperty(ResourceStrings.xa,typeof(double),1.0);
			this.RegisterChild(ResourceStrings.xb,new Fill(this,ResourceStrings.xc));
			// The white and black fills are set in the constructor and again in SetDefaults, so
			// resetting to defaults restores these colours too.
			this.WhiteFill.SetValueInternal(ResourceStrings.xd,Color.White,false);
			this.RegisterChild(ResourceStrings.xe,new Fill(this,ResourceStrings.xf));
			this.BlackFill.SetValueInternal(ResourceStrings.xg,Color.Black,false);
		}
		internal override string XmlElementName{
			get{
				return ResourceStrings.xh;
			}
		}
		public override void SetDefaults(){
			base.SetDefaults();
			this.WhiteFill.SetValueInternal(ResourceStrings.xi,Color.White,false);
			this.BlackFill.SetValueInternal(ResourceStrings.xj,Color.Black,false);
		}
		public double BoxSize{
			get{
				return (double)this.GetValue(ResourceStrings.xk);
			}
			set{
				this.SetValue(ResourceStrings.xl,value);
			}
		}
		public Fill WhiteFill{
			get{
				return (Fill)this.GetChild(ResourceStrings.xm);
			}
		}
		public Fill BlackFill{
			get{
				return (Fill)this.GetChild(ResourceStrings.xn);
			}
		}
	}
}
internal class CategoryLabelArea:CategoryRenderer{
	protected Rectangle m_oGraphArea;
	public CategoryLabelArea(ChartSettings settings,Size size,ChartDataModel dataModel,Cylarel.Chart.CF.Layout.Category category):base(settings,size,dataModel,null){
		m_oCategory = category;
	}
	public override void Prepare(){
		// The category title is written into the shared category label settings before rendering.
		// The value left behind is the title of the last area prepared.
		m_oChart.CategoryList.Label.SetValueInternal(ResourceStrings.jc, m_oCategory.Title, false);
		RotatedText renderer = new RotatedText(m_oChart.CategoryList.Label, new Size(m_Size.Width, 0));
		// For PieStacked the strip is measured but not drawn, so its height is still reserved
		// above the graph area.
		if (m_oLayer.ChartType != Cylarel.Chart.CF.Layout.ChartType.PieStacked)
		{
			AppendChild(renderer);
			renderer.Draw(new Point(0, 0));
		}
		// The graph area is whatever lies below the title strip. A strip taller than the area
		// gives a negative height.
		m_oGraphArea = new Rectangle(0, renderer.Size.Height, m_Size.Width, m_Size.Height - renderer.Size.Height);
	}
}
