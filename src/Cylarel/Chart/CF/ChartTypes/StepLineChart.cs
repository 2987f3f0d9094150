/*
 * Draws step-line charts after the base line chart's preparation has run. For each series, the
 * segments in m_oSegments are sorted by X and walked in order. Points build up into a run until a
 * segment reports a break; the run is then shifted, drawn as a staircase and cleared. A second
 * pass, run only when values or data points are shown, asks each sorted segment to draw its
 * markers and labels. DrawLines turns consecutive points into horizontal-then-vertical steps
 * before passing them to Graphics.DrawLines.
 */
using System;
using System.Collections.Generic;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;
using System.Drawing;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.ChartTypes
{
    class StepLineChart : BaseLineChart
    {
        public StepLineChart(Layout.ChartSettings aoChart, Size aoSize, Layer aoLayer, IAxisRegion aoCategoryAxis, StepLine aoLineSettings) : base(aoChart, aoSize, aoLayer, aoCategoryAxis, aoLineSettings){}

        public override void Prepare() {
            base.Prepare();
            // With only one category there is nothing to step between, so line drawing is skipped,
            // but the marker and label pass below still runs.
            if (m_oLayer.CategoryList.Count > 1)
            {
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Series oSeries = m_oLayer.SeriesList[i];
                    Pen oPen = new Pen(oSeries.Fill.Color, m_oLineSettings.Thickness);
                    // Copies the series' segments so they can be sorted by X without changing
                    // m_oSegments; points then join from left to right.
                    List<LineChartXSegment> loSegments = new List<LineChartXSegment>(m_oSegments[i].Values);
                    loSegments.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY)
                    {
                        return aoX.X.CompareTo(aoY.X);
                    });
                    List<Point> loPoints = new List<Point>();
                    foreach(LineChartXSegment loSegment in loSegments){
                        switch(loSegment.Status){
                            // An unbroken segment just extends the current run.
                            case SegmentStatus.NoBrakes:
                                loSegment.AddSegment(loPoints);
                                break;
                            // A break before this segment closes the previous run: that run is
                            // drawn and cleared before this segment's points start a new one.
                            case SegmentStatus.BrakeAtStart:
                                Point[] loCurve = ShiftPoints(loPoints.ToArray());
                                // A single point cannot form a step, so runs shorter than two
                                // points are dropped.
                                if (loCurve.Length > 1)
                                {
                                    DrawLines(oPen, loCurve);
                                }
                                loPoints.Clear();
                                loSegment.AddSegment(loPoints);
                                break;
                            // A break after this segment closes a run that includes this segment's
                            // own points, so the next segment starts from an empty list.
                            case SegmentStatus.BrakeAtEnd:
                                loSegment.AddSegment(loPoints);
                                loCurve = ShiftPoints(loPoints.ToArray());
                                if (loCurve.Length > 1)
                                {
                                    DrawLines(oPen, loCurve);
                                }
                                loPoints.Clear();
                                break;
                        }
                    }
                    // Draws whatever run is still open after the last segment.
                    Point[] oCurve = ShiftPoints(loPoints.ToArray());
                    if (oCurve.Length > 1)
                    {
                        DrawLines(oPen, oCurve);
                    }
                    // Each series creates its own pen in its own color and disposes of it once
                    // that series is done.
                    oPen.Dispose();
                }
            }
            //Display data points and labels if requested
            int iMarkerSize = Math.Max(7, m_oLineSettings.Thickness * 2);
            // Marker size is at least 7 pixels, or twice the line thickness when that is larger;
            // for example, thickness 5 gives 10.
            if (m_oChart.Element.ShowValues || m_oLineSettings.ShowDataPoints)
            {
                for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
                {
                    Series loSeries = m_oLayer.SeriesList[i];
                    // Sorted again so that markers and labels are drawn in X order, matching the
                    // line pass.
                    List<LineChartXSegment> loSegments = new List<LineChartXSegment>(m_oSegments[i].Values);
                    loSegments.Sort(delegate(LineChartXSegment aoX, LineChartXSegment aoY)
                    {
                        return aoX.X.CompareTo(aoY.X);
                    });
                    foreach (LineChartXSegment loSegment in loSegments)
                    {
                        loSegment.ShowDataPointsAndLabels(m_oLineSettings.ShowDataPoints, iMarkerSize, m_Size);
                    }
                }
            }
        }

        /// <summary>
        /// Expands each pair of points into three: the start, a corner at the next X but the
        /// current Y, and the next point. For (0,10) and (20,30) it adds (0,10), (20,10) and
        /// (20,30), giving a horizontal run followed by a vertical rise. Callers pass only arrays
        /// with at least two points.
        /// </summary>
        private void DrawLines(Pen aoPen, Point[] aoCurve)
        {
            List<Point> loPoints = new List<Point>();
            for (int i = 0; i < aoCurve.Length - 1; i++)
            {
                Point oFrom = aoCurve[i];
                Point oTo = aoCurve[i + 1];
                loPoints.Add(oFrom);
                loPoints.Add(new Point(oTo.X, oFrom.Y));
                loPoints.Add(oTo);
            }
            Graphics.DrawLines(aoPen, loPoints.ToArray());
        }
 
    }
}
