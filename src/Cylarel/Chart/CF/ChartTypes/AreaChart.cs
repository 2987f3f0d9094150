/*
 * Draws area series. After the base preparation, each series' segments are ordered by X and
 * chained into runs of points. Each run is then closed down to its base line and filled. Data
 * point markers and labels are added last. Prepare splits the runs wherever a segment reports a
 * break and hands each run of two or more points to DrawLines, which reads the shared segment
 * table for base points and paints on the shared Graphics.
 */
using System;
using System.Collections.Generic;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Layout;
using System.Drawing;
using System.Windows.Forms;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.ChartTypes
{
    /// <summary>
    /// Represents Area Chart
    /// </summary>
    internal class AreaChart : BaseLineChart
    {
        #region Constructor
        /// <summary>
        /// Constructor for Area Chart
        /// </summary>
        /// <param name="aoChart">Chart Settings</param>
        /// <param name="aoSize">Size of the element</param>
        /// <param name="aoLayer">Layer</param>
        /// <param name="aoCategoryAxis">Category Axis</param>
        /// <param name="aoLineSettings">Line settings</param>
        public AreaChart(ChartSettings aoChart, Size aoSize, Layer aoLayer,
               IAxisRegion aoCategoryAxis, Line aoLineSettings)
            : base(aoChart, aoSize, aoLayer, aoCategoryAxis, aoLineSettings)
        {
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Standard overridden method to prepare chart
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            // Areas need at least two categories; with only one, just the markers and labels below
            // are drawn.
            if (m_oLayer.CategoryList.Count > 1)
            {
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Series loSeries = m_oLayer.SeriesList[i];
                    Pen loPen = new Pen(loSeries.Fill.Color, m_oLineSettings.Thickness);
                    // The segments are copied into a list so they can be sorted by X without
                    // changing the shared table; the runs must go left to right for the polygon to
                    // be built correctly.
                    List<LineChartXSegment> loSegments =
                      new List<LineChartXSegment>(m_oSegments[i].Values);

                    loSegments.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY)
                    {
                        return aoX.X.CompareTo(aoY.X);
                    });

                    List<Point> loCurve = new List<Point>();
                    foreach (LineChartXSegment loSeg in loSegments)
                    {
                        // BrakeAtStart closes the current run before the segment starts a new one,
                        // while BrakeAtEnd adds the segment first and then closes the run; a run
                        // of a single point is dropped since it encloses no area.
                        switch (loSeg.Status)
                        {
                            case SegmentStatus.NoBrakes:
                                loSeg.AddSegment(loCurve);
                                break;
                            case SegmentStatus.BrakeAtStart:
                                if (loCurve.Count > 1)
                                    DrawLines(loPen, loCurve, i);
                                loCurve.Clear();
                                loSeg.AddSegment(loCurve);
                                break;
                            case SegmentStatus.BrakeAtEnd:
                                loSeg.AddSegment(loCurve);
                                if (loCurve.Count > 1)
                                    DrawLines(loPen, loCurve, i);
                                loCurve.Clear();
                                break;
                        }
                    }
                    // Flushes the run still open after the last segment.
                    if (loCurve.Count > 1)
                        DrawLines(loPen, loCurve, i);
                    loPen.Dispose();
                }
            }

            // Marker radius is twice the line thickness with a floor of 7: thickness 2 gives 7,
            // thickness 5 gives 10.
            int liRadius = Math.Max(7, m_oLineSettings.Thickness * 2);

            if (m_oChart.Element.ShowValues || m_oLineSettings.ShowDataPoints)
            {
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Series loSeries = m_oLayer.SeriesList[i];
                    List<LineChartXSegment> loSegments =
                      new List<LineChartXSegment>(m_oSegments[i].Values);

                    loSegments.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY)
                    {
                        return aoX.X.CompareTo(aoY.X);
                    });

                    foreach (LineChartXSegment loSeg in loSegments)
                    {
                        loSeg.ShowDataPointsAndLabels(m_oLineSettings.ShowDataPoints, liRadius, m_Size);
                    }
                }
            }
        }

        private void DrawLines(Pen aoPen, List<Point> aoCurve, int aiSeries)
        {
            Series loSeries = m_oLayer.SeriesList[aiSeries];
            // Walks the run backwards, appending each point's base point so the polygon returns
            // along the base toward the start; the start index is evaluated once, so appended
            // points are not revisited. For example, run (10,50),(20,40) with bases at Y 100 and
            // pen width 2 gains (20,99),(10,99).
            for (int i = aoCurve.Count - 1; i >= 0; i--)
            {
                Point loPoint = aoCurve[i];
                LinePoint loBasePoint = GetBasePoint(m_oSegments, aiSeries, loPoint.X, true);
                if (loBasePoint != null && loBasePoint.Point != null)
                {
                    // Stacked series above the first lift the base edge by the full pen width, all
                    // others by half; the int cast happens before the division, so width 3 gives
                    // 1.
                    int liShift = m_oLayer.ChartTypeProperties.IsStackedChart && aiSeries > 0 ? (int)aoPen.Width : (int)aoPen.Width / 2;
                    Point loAddPoint = new Point(loBasePoint.Point.Value.X, loBasePoint.Point.Value.Y - liShift);
                    aoCurve.Add(loAddPoint);
                }
            }
            // Repeating the first point closes the outline.
            aoCurve.Add(aoCurve[0]);
            Point[] laPoints = ShiftPoints(aoCurve.ToArray());
            // The outline is drawn before the fill, and the brush is sized to the polygon's
            // bounds.
            Graphics.DrawLines(aoPen, laPoints);
            Brush loBrush = loSeries.Fill.GetBrush(PathShape.GetBounds(laPoints));
            Graphics.FillPolygon(loBrush, laPoints);
            loBrush.Dispose();
        }
        #endregion
    }
}
