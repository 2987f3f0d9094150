/*
 * Fills the area under each series of a line-type layer. After the base class builds the segments
 * of each series, Prepare chains the segments in X order into runs that contain no break. DrawArea
 * then closes each run into a polygon down to its base and fills it. Data points and value labels
 * are added afterwards for every series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

class AreaRenderer : BaseLineRenderer
{
	public AreaRenderer(ChartSettings oChart, Size oSize, ChartDataModel oLayer, IAxisRegion oCategoryAxis, Cylarel.Chart.CF.Layout.Line oSettings) 
		: base(oChart, oSize, oLayer, oCategoryAxis, oSettings)
	{
	}

	/// <summary>
	/// Prepare the area chart.
	/// </summary>
	public override void Prepare()
	{
		base.Prepare();

		// With a single category no run can have two points, so no area is drawn; data points and
		// labels below are still added.
		if (this.m_oLayer.CategoryList.Count > 1)
			for (int ser = 0; ser < this.m_oLayer.SeriesList.Count; ser++)
			{
				// drawing normal lines
				Series oSeries = this.m_oLayer.SeriesList[ser];

				Pen oPen = new Pen(oSeries.Fill.Color, this.m_oLineSettings.Thickness);

				List<LineSegment> oSegmentsList = new List<LineSegment>(this.m_oSegments[ser].Values);
				// Sorting by X makes each run go from left to right.
				oSegmentsList.Sort(delegate(LineSegment x, LineSegment y) { return x.X.CompareTo(y.X); });

				List<Point> nextLine = new List<Point>();
				foreach (LineSegment oSegment in oSegmentsList)
					switch (oSegment.Status)
					{
						case BrakeStatus.NoBrakes:
							oSegment.AddSegment(nextLine);
							break;

						// A break before this segment closes the current run, which is filled if
						// it has two or more points, and this segment starts the next run.
						case BrakeStatus.BrakeAtStart:
							if (nextLine.Count > 1)
								this.DrawArea(oPen, nextLine, ser);

							nextLine.Clear();

							oSegment.AddSegment(nextLine);

							break;

						case BrakeStatus.BrakeAtEnd:
							oSegment.AddSegment(nextLine);

							if (nextLine.Count > 1)
								this.DrawArea(oPen, nextLine, ser);

							nextLine.Clear();
							break;
					}
				// The last run has no break after it, so it is filled here.
				if (nextLine.Count > 1)
					this.DrawArea(oPen, nextLine, ser);

				oPen.Dispose();
			}

		// adding value labels and data points
		int outerCircleDiameter = Math.Max(7, this.m_oLineSettings.Thickness * 2);
		// The data-point circle is at least 7 pixels wide, or twice the line thickness when that
		// is larger: thickness 5 gives 10.
		if (this.m_oChart.Element.ShowValues || this.m_oLineSettings.ShowDataPoints)
			for (int ser = 0; ser < this.m_oLayer.SeriesList.Count; ser++)
			{
				Series oSeries = this.m_oLayer.SeriesList[ser];

				List<LineSegment> oSegmentsList = new List<LineSegment>(this.m_oSegments[ser].Values);
				oSegmentsList.Sort(delegate(LineSegment x, LineSegment y) { return x.X.CompareTo(y.X); });

				foreach (LineSegment oSegment in oSegmentsList)
					oSegment.ShowDataPointsAndLabels(this.m_oLineSettings.ShowDataPoints, outerCircleDiameter, this.m_Size);
			}
	}

	private void DrawArea(Pen oPen, List<Point> nextLine, int ser)
	{
		Series oSeries = this.m_oLayer.SeriesList[ser];

		// Walking backwards appends the base points in reverse X order, so the polygon goes out
		// along the line and returns along the base; points appended here lie past i and are not
		// visited again.
		for (int i = nextLine.Count - 1; i >= 0; i--)
		{
			Point currentPoint = nextLine[i];
			SegmentPoint basePoint = GetBasePoint(this.m_oSegments, ser, currentPoint.X, true);
			if (basePoint != null)
				if (basePoint.Point.HasValue)
				{
					// Stacked series after the first are lifted by the full pen width, others by
					// half of it: width 3 gives 3 or, after the cast, 1.
					int shift = (int)
						(this.m_oLayer.ChartTypeProperties.IsStackedChart && ser > 0
							? oPen.Width
							: oPen.Width / 2.0f);
					Point oShiftedPoint = new Point(basePoint.Point.Value.X, (basePoint.Point.Value.Y - shift));
					nextLine.Add(oShiftedPoint);
				}
		}

		nextLine.Add(nextLine[0]);

		Point[] points = this.ShiftPoints(nextLine.ToArray());
		
		this.Graphics.DrawLines(oPen, points);

		Brush oBrush = oSeries.Fill.GetBrush(PathShape.GetBounds(points));

		this.Graphics.FillPolygon(oBrush, points);

		oBrush.Dispose();
	}
}
