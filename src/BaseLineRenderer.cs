/*
 * Builds line-chart geometry. BaseLineRenderer keeps one map per series, plus one extra slot for
 * the zero line, from category index to a LineSegment. Each LineSegment gathers every SegmentPoint
 * that falls on its x pixel. It keeps the first and last point and the points with the largest and
 * smallest Y, which is enough to draw the vertical extent at that x and to see where a line breaks
 * on missing values. A stacked series finds its base in the HighPoint of the nearest lower series
 * at the same category, or else in the zero line.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.XPath;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;

internal partial class BaseLineRenderer : ChartRenderer
{
    /// <summary>
    /// Index i holds series i. The slot at SeriesList.Count holds the zero line, which GetBasePoint
    /// reads, so the array has one more entry than the series list. Each dictionary is keyed by
    /// category index.
    /// </summary>
    protected Dictionary<int, LineSegment>[] m_oSegments;
    protected StepLine m_oLineSettings;
    public BaseLineRenderer(ChartSettings oChart, Size oSizeOfLayer, ChartDataModel oDataSource, IAxisRegion oCategoryAxis, StepLine oLineSettings) : base(oChart, oSizeOfLayer, oDataSource, oCategoryAxis)
    {
        m_oLineSettings = oLineSettings;       
        m_oSegments = PrepareLineSegments(oSizeOfLayer);        
    }

    public override void Prepare()
    {
        // An empty series list draws nothing, not even the zero line.
        if (m_oChart.SeriesList.Count > 0)
            DrawZeroLine();
    }

    /// <summary>
    /// A point at or below the bottom edge moves up by half the line width. In a stacked chart, for
    /// every series but the last or when dSign is 1, it moves up by dSign times half the gap
    /// plus half the line width; otherwise a point at the top edge moves down by half the line width.
    /// </summary>
    protected Point DecreaseY(Point oPoint, double dSign, int iSeries, int iLineWidth)
    {
        // Y grows downward, so a Y at or past Height is the bottom edge. Example: Height 200, line
        // width 4 and Y 200 give 198. Integer halving drops the remainder, so a width of 3 moves
        // the point by 1.
        if (oPoint.Y >= m_Size.Height) 
            oPoint.Y -= iLineWidth / 2;
       	else
        {
            // The last series is shifted here only when dSign is 1. With dSign -1 it falls through
            // to the top-edge check instead.
            if (m_oLayer.ChartTypeProperties.IsStackedChart && (iSeries < m_oLayer.SeriesList.Count - 1 || dSign == 1))
            {
                // Example: Gap 9 and width 4 give 4.5 + 2 = 6.5. dSign 1 moves Y up by 6 and dSign
                // -1 moves it down by 6, because the cast truncates toward zero.
                oPoint.Y -= (int)(dSign * (m_oChart.Element.Gap / 2d + iLineWidth / 2d));
            }
            else
            {
                // Only a Y of 0 or 1 counts as the top edge.
                if (oPoint.Y <= 1)
                    oPoint.Y += iLineWidth / 2;
            }
        }

        return oPoint;
    }

    /// <summary>
    /// Returns the point that a stacked series starts from at this category, or null. The series
    /// below are searched from iSeries - 1 down to 0, and the first with a segment at iCategory
    /// wins, so a gap in the next lower series is skipped over.
    /// </summary>
    protected SegmentPoint GetBasePoint(Dictionary<int, LineSegment>[] oSegments, int iSeries, int iCategory, bool bAutoStartZero)
    {
        SegmentPoint oBasePoint = null;
        if (m_oLayer.ChartTypeProperties.IsStackedChart && iSeries > 0)
        {
            // use value of point one series higher
            for (int i = iSeries - 1; i >= 0; i--)
            {
                if (oSegments[i].ContainsKey(iCategory))
                {
                    LineSegment oPrevSegment = oSegments[i][iCategory];
                    // HighPoint is the point with the largest Y in that segment, which is the
                    // smallest value at this x.
                    oBasePoint = oPrevSegment.HighPoint;
                    break;
                }
            }
    
            if (oBasePoint == null)
            {
                // try to use the zero line
                if (bAutoStartZero)
                    oBasePoint = oSegments[m_oLayer.SeriesList.Count][iCategory].HighPoint;

            }
        }
        else if (bAutoStartZero && oSegments[m_oLayer.SeriesList.Count].ContainsKey(iCategory))
        {
            // use the zero line
            oBasePoint = oSegments[m_oLayer.SeriesList.Count][iCategory].HighPoint;
        }

        // Null means that no lower series covered this category and the zero line was not used.
        // Either bAutoStartZero was false or, without stacking, the zero line has no segment at
        // this category.
        return oBasePoint;
    }
}

/// <summary>
/// Collects the SegmentPoints mapped to one x pixel and keeps four roles. The first and last points
/// serve break detection. The points with the largest and smallest Y give the vertical span at this
/// x.
/// </summary>
internal class LineSegment
{
    private int m_X;
    private SegmentPoint m_First;
    private SegmentPoint m_High;
    private SegmentPoint m_Low;
    private SegmentPoint m_Last;

    /// <summary>
    /// Stays true while only one point has been inserted. Drawing then uses just that point.
    /// </summary>
    private bool m_bIsDirect = true;

    private ChartSettings m_oChart;
    private ChartDataModel m_oDataSource;
	private ChartRenderer m_oRenderer;
    private StepLine m_oLineSettings;
	private Series m_oSeries;

    public LineSegment(int x, ChartSettings oChart, ChartDataModel oDataSource, ChartRenderer oRenderer, StepLine oLineSettings)
    {
        m_X = x;
        m_oChart = oChart;
        m_oDataSource = oDataSource;
        m_oRenderer = oRenderer;
        m_oLineSettings = oLineSettings;
    }

    public void Insert(SegmentPoint oPoint)
    {
        // The first point fills all four roles, even when it has no coordinates.
        if (m_First == null)
        {
            m_First = m_High = m_Low = m_Last = oPoint;
            return;
        }
        
        m_bIsDirect = false;

        // A point with no coordinates (its value was NaN) can only become the last point, which
        // makes Status report a break at the end.
        if (!oPoint.Point.HasValue)
        {
            m_Last = oPoint;
            return;
        }
        
        // If the first point had no coordinates, the first point that has them takes over High and
        // Low. Example: Ys 50, 80 and 20 leave High at 80, Low at 20 and Last at 20.
        if (m_High.Point.HasValue)
        {
            if (m_High.Point.Value.Y < oPoint.Point.Value.Y)
                m_High = oPoint;
        }
        else
            m_High = oPoint;

        if (m_Low.Point.HasValue)
        {
            if (m_Low.Point.Value.Y > oPoint.Point.Value.Y)
                m_Low = oPoint;
        }
        else
        {
            m_Low = oPoint;
        }
        
        m_Last = oPoint;
    }

    public BrakeStatus Status
    {
        get
        {
            // When both ends lack coordinates, a break at the start is reported.
            if (!m_First.Point.HasValue)
                return BrakeStatus.BrakeAtStart;

            if (!m_Last.Point.HasValue)
                return BrakeStatus.BrakeAtEnd;

            return BrakeStatus.NoBrakes;
        }
    }
    
    /// <summary>
    /// Appends the points in the order first, high, low, last and skips any without coordinates, so
    /// the polyline covers the full vertical span before it moves on. A point that fills two roles
    /// is appended twice.
    /// </summary>
    public void AddSegment(List<Point> oPoints)
	{
        if (this.m_bIsDirect)
        {
            if (m_First.Point.HasValue)
            {
                oPoints.Add(m_First.Point.Value);
                return;
            }
            else
            {
                return;
            }
        } else
        {
            if (m_First.Point.HasValue)
                oPoints.Add(m_First.Point.Value);
            if (m_High.Point.HasValue)
                oPoints.Add(m_High.Point.Value);
            if (m_Low.Point.HasValue)
                oPoints.Add(m_Low.Point.Value);
            if (m_Last.Point.HasValue)
                oPoints.Add(m_Last.Point.Value);
        }
	}

    public int X
    {
        get
        {
            return m_X;
        }
    }

    /// <summary>
    /// Draws the marker and the value label for one point. This happens only when the point has
    /// coordinates and its value lies within the value axis range. When the public overload sets
    /// m_oSeries, that series replaces the point's own for fill and binding.
    /// </summary>
    private void ShowDataPointAndLabel(SegmentPoint point, bool showDataPoint, int dataPointSize, Size sizeOfLayer)
	{
		if (point.Point.HasValue && point.ShowDataPoint)
        {
		    Series  oSeries = (this.m_oSeries == null ? point.Series : this.m_oSeries);
            DataPoint data = null;
            // A point with an Original category is looked up in the chart's data by its originals.
            // Every other point is looked up in this layer's data.
            if (point.Category.Original != null)
                data = this.m_oChart.Data[point.Category.Original, point.Series.Original];
            else
                data = this.m_oDataSource.Data[point.Category, point.Series];

            Point oPoint = point.Point.Value;
            if (showDataPoint && data.ShowDataPoint)
            {
                ShapeParameters oPrimitive = m_oRenderer.CreateShape(oSeries, new Size(dataPointSize, dataPointSize));
                // A transparent marker draws nothing but still takes clicks for drill-down.
                ShapeArea oFilledPrimitive = new ShapeArea(m_oLineSettings.TransparentDataPoints ? new Fill(null) : oSeries.Fill, oPrimitive);
                m_oRenderer.AppendChild(oFilledPrimitive);
                // Offsetting by half the size centres the marker on the point.
                oFilledPrimitive.Draw(new Point(oPoint.X - dataPointSize / 2, oPoint.Y - dataPointSize / 2));
                oFilledPrimitive.BindCategorySeries(point.Category, oSeries);
            }
            
            if (m_oChart.Element.ShowValues && data.ShowLabel)
            {
			    RotatedText element = m_oDataSource.CreateLabel(point.Category, point.Series);
                m_oRenderer.AppendChild(element);
                element.Size = element.TextSize;
                if (element != null)
                {
                    ElementLabelLocation elementLabelLocation = data.LabelLocation;
                    switch (elementLabelLocation)
                    {
                        case ElementLabelLocation.Left:
                            // A Left label ends dataPointSize pixels left of the point and is
                            // centred on it vertically.
                            oPoint.X = (oPoint.X - dataPointSize) - element.TextSize.Width;
                            oPoint.Y = oPoint.Y - element.TextSize.Height / 2;
                            break;
                        case ElementLabelLocation.Right:
                            // A Right label flips to the left side when it would pass the layer's
                            // right edge. Example: layer width 300, x 280, marker 6 and text 30
                            // give 316, which is past 300, so x becomes 274 - 30 = 244.
                            oPoint.X = (oPoint.X + dataPointSize) + element.TextSize.Width > sizeOfLayer.Width ? (oPoint.X - dataPointSize) - element.TextSize.Width : oPoint.X + dataPointSize;
                            oPoint.Y = oPoint.Y - element.TextSize.Height / 2;
                            break;
                        case ElementLabelLocation.Top:
                            oPoint.X = oPoint.X - element.TextSize.Width / 2;
                            oPoint.Y = (oPoint.Y - dataPointSize) - element.TextSize.Height;
                            break;
                        case ElementLabelLocation.Bottom:
                            oPoint.X = oPoint.X - element.TextSize.Width / 2;
                            oPoint.Y = oPoint.Y + dataPointSize;
                            break;
                    }
    
                    // keep the label inside the layer
                    if (elementLabelLocation == ElementLabelLocation.Left || elementLabelLocation == ElementLabelLocation.Right)
                    {
                        // Side labels are held within the layer's height, and top and bottom
                        // labels within its width.
                        if (oPoint.Y < 0)
                            oPoint.Y = 0;
    
                        if (oPoint.Y > sizeOfLayer.Height - element.TextSize.Height)
                            oPoint.Y = sizeOfLayer.Height - element.TextSize.Height;
                    }
                    else if (elementLabelLocation == ElementLabelLocation.Top || elementLabelLocation == ElementLabelLocation.Bottom)
                    {
                        if (oPoint.X < 0)
                            oPoint.X = 0;
    
                        if (oPoint.X > sizeOfLayer.Width - element.TextSize.Width)
                            oPoint.X = sizeOfLayer.Width - element.TextSize.Width;
                    }
			        element.Draw(oPoint);
			        element.BindCategorySeries(point.Category, oSeries);
                }
            }
        }
	}

	/// <summary>
	/// Draws with seriesSettings in place of each point's series, then clears the override so later
	/// calls use the points' own series.
	/// </summary>
	public void ShowDataPointsAndLabels(bool showDataPoints, int dataPointSize, Size sizeOfLayer, Series seriesSettings)
	{
		this.m_oSeries = seriesSettings;
        this.ShowDataPointsAndLabels(showDataPoints, dataPointSize, sizeOfLayer);
		this.m_oSeries = null;
	}

    public void ShowDataPointsAndLabels(bool showDataPoints, int dataPointSize, Size sizeOfLayer)
    {
        // A direct segment has only its first point. Otherwise each of the four roles is drawn
        // once, so a point that fills two roles is drawn twice.
        if (this.m_bIsDirect)
        {
            this.ShowDataPointAndLabel(this.m_First, showDataPoints, dataPointSize, sizeOfLayer);
        }
        else
        {
            this.ShowDataPointAndLabel(this.m_First, showDataPoints, dataPointSize, sizeOfLayer);
            this.ShowDataPointAndLabel(this.m_High, showDataPoints, dataPointSize, sizeOfLayer);
            this.ShowDataPointAndLabel(this.m_Low, showDataPoints, dataPointSize, sizeOfLayer);
            this.ShowDataPointAndLabel(this.m_Last, showDataPoints, dataPointSize, sizeOfLayer);
        }
    }

    public SegmentPoint HighPoint
    {
		get
		{
			return this.m_High;
		}
    }
}
