/*
 * Draws scatter X-Y series as optional connecting lines, plain or stepped, followed by data point
 * markers and labels. Prepare reads only even-indexed series, joins their segments into runs split
 * at break statuses, and passes each run of two or more points to DrawLines. DrawLines shifts the
 * points and strokes them with no fill. Both steps read the segment table and size held by the
 * base class.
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
    /// Represents Scatter X-Y chart
    /// </summary>
    internal class ScatterXYChart : BaseLineChart
    {
        #region Constructors
        /// <summary>
        /// Constructor for class
        /// </summary>
        /// <param name="aoChart">Chart settings</param>
        /// <param name="aoSize">Size of graph element</param>
        /// <param name="aoLayer">Layer</param>
        /// <param name="aoCategoryAxis">Category Axis</param>
        /// <param name="aoLineSettings">Line settings</param>
        public ScatterXYChart(ChartSettings aoChart, Size aoSize, Layer aoLayer,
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

            // Lines need more than one category and the ScatterXY ShowLine flag; the cast throws
            // InvalidCastException if the line settings are another type.
            if (m_oLayer.CategoryList.Count > 1 && ((ScatterXY)m_oLineSettings).ShowLine)
            {
                // The index steps by two, so series 0, 2, 4 and so on are drawn here and the ones
                // between are skipped.
                for (int i = 0; i < m_oLayer.SeriesList.Count; i += 2)
                {
                    Series loSeries = m_oLayer.SeriesList[i];
                    Pen loPen = new Pen(loSeries.Fill.Color, m_oLineSettings.Thickness);
                    // Unlike the area chart, segments are not sorted by X, so each run follows the
                    // order in which the table yields them.
                    List<LineChartXSegment> loSegments =
                      new List<LineChartXSegment>(m_oSegments[i].Values);
                    List<Point> loCurve = new List<Point>();
                    for (int j = 0; j < loSegments.Count; j++)
                    {
                        LineChartXSegment loSeg = loSegments[j];
                        // Same break rules as the area chart: BrakeAtStart flushes before adding,
                        // BrakeAtEnd flushes after adding, and runs shorter than two points are
                        // discarded.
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
                    // Draws the run still open after the last segment.
                    if (loCurve.Count > 1)
                        DrawLines(loPen, loCurve, i);
                    loPen.Dispose();
                }
            }
            // Marker radius is twice the line thickness, but never below 7.
            int liRadius = System.Math.Max(7, m_oLineSettings.Thickness * 2);

            if (m_oChart.Element.ShowValues || m_oLineSettings.ShowDataPoints)
            {
                for (int i = 0; i < m_oLayer.SeriesList.Count; i += 2)
                {
                    Series loSeries = m_oLayer.SeriesList[i];
                    List<LineChartXSegment> loSegments =
                      new List<LineChartXSegment>(m_oSegments[i].Values);

                    foreach (LineChartXSegment loSeg in loSegments)
                    {
                        // Unlike the area chart, the series itself is also passed for the markers
                        // and labels.
                        loSeg.ShowDataPointsAndLabels(m_oLineSettings.ShowDataPoints, liRadius, m_Size, loSeries);
                    }
                }
            }
        }

        private void DrawLines(Pen aoPen, List<Point> aoCurve, int aiSeries)
        {
            Series loSeries = m_oLayer.SeriesList[aiSeries];
            Point[] laPoints = ShiftPoints(aoCurve.ToArray());
            if (((ScatterXY)m_oLineSettings).StepLine)
            {
                // A step line inserts a corner between each pair of points, giving 2n-1 points.
                // For example, A, B, C become A, (B.X, A.Y), B, (C.X, B.Y), C, so each step runs
                // horizontally first and then vertically.
                Point[] laNewPoints = new Point[laPoints.Length * 2 - 1];
                for (int i = 0; i < laPoints.Length; i++)
                {
                    int liIndex = i * 2;
                    laNewPoints[liIndex] = laPoints[i];
                    // The last point has no successor, so the loop stops here instead of reading
                    // past the end of the array.
                    if (i == laPoints.Length - 1)
                        break;
                    Point loPoint = laPoints[i + 1];
                    loPoint.Y = laPoints[i].Y;
                    laNewPoints[liIndex + 1] = loPoint;
                }
                laPoints = laNewPoints;
            }
            Graphics.DrawLines(aoPen, laPoints);
        }
        #endregion
    }
}
