/*
 * Groups the line points that share one horizontal pixel coordinate and keeps four of them: the
 * first, the one with the largest Y, the one with the smallest Y, and the last. This lets a dense
 * line keep its vertical extent at that column while drawing fewer points. Insert is called once
 * per point, in order. After that, Status reports whether the column starts or ends on a gap,
 * AddSegment appends the kept points to a curve, and ShowDataPointsAndLabels draws markers and
 * value labels for them. The series overload sets m_oSeries only for the length of one drawing
 * pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using Cylarel.Chart.CF.Shapes;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Resources;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.ChartTypes
{
    /// <summary>
    /// Names which end of a column holds a point with no coordinate, where the drawn line is
    /// broken.
    /// </summary>
    internal enum SegmentStatus
    {  
        NoBrakes,
        BrakeAtStart,
        BrakeAtEnd
    }

    internal class LineChartXSegment
    {
        private Int32            m_iXCoord;
        /// <summary>
        /// After the first Insert all four refer to the same LinePoint; later calls move them
        /// apart.
        /// </summary>
        LinePoint                m_oIn, m_oHigh, m_oLow, m_oOut;
        ChartSettings            m_oChart;
        Layer                    m_oLayer;
        /// <summary>
        /// Stays true until a second point is inserted, so single-point columns emit and draw only
        /// m_oIn.
        /// </summary>
        bool                     m_bOnePoint = true;
        ChartBase                m_oChartClass;
        Cylarel.Chart.CF.Layout.StepLine            m_oLineSettings;
        /// <summary>
        /// Non-null only while the series overload of ShowDataPointsAndLabels is running; it then
        /// replaces each point's own series for fill, shape and drill-down.
        /// </summary>
        Series                   m_oSeries = null;
        
        public LineChartXSegment(Int32 aiXCoord, ChartSettings aoChart, Layer aoLayer, ChartBase aoChartClass, Cylarel.Chart.CF.Layout.StepLine aoLineSettings) {

            m_iXCoord       = aiXCoord;
            m_oChart        = aoChart;
            m_oLayer        = aoLayer;
            m_oChartClass   = aoChartClass;
            m_oLineSettings = aoLineSettings;
        }

        /// <summary>
        /// Example: inserting points with Y 5, 9, 2, 7 leaves In=5, High=9, Low=2, Out=7. On ties
        /// the comparisons are strict, so the earlier point is kept.
        /// </summary>
        public void Insert(LinePoint aoLinePoint) {
            if (m_oIn == null) {
                m_oIn = m_oHigh = m_oLow = m_oOut = aoLinePoint;
            }  
            else {
                m_bOnePoint = false;

                // A gap point can only become the last point; the high and low points keep their
                // earlier values.
                if (aoLinePoint.Point == null) {
                    m_oOut    = aoLinePoint;
                    return;
                }
                
                // If the first point was a gap, the first point with a coordinate replaces it as
                // high, and likewise as low below.
                if (m_oHigh.Point != null) {
                    if(m_oHigh.Point.Value.Y < aoLinePoint.Point.Value.Y) {
                        m_oHigh = aoLinePoint;
                    }
                }
                else {
                    m_oHigh = aoLinePoint;
                }

                if (m_oLow.Point != null) {
                    if(m_oLow.Point.Value.Y > aoLinePoint.Point.Value.Y) {
                        m_oLow = aoLinePoint;
                    }
                }
                else {
                    m_oLow = aoLinePoint;
                }
                m_oOut = aoLinePoint;
            } 
        }
        
        /// <summary>
        /// Requires at least one prior Insert, because m_oIn is dereferenced. A column with gaps at
        /// both ends reports BrakeAtStart, since the start is checked first.
        /// </summary>
        public SegmentStatus Status {
            get {
                if (m_oIn.Point == null) {
                    return SegmentStatus.BrakeAtStart;
                }

                if (m_oOut.Point == null) {
                    return SegmentStatus.BrakeAtEnd;
                }
                return SegmentStatus.NoBrakes;
            }
        }
        
        /// <summary>
        /// Appends in the order In, High, Low, Out and skips gaps. A point that fills two roles,
        /// such as a first point that is also the highest, is appended once for each role.
        /// </summary>
        public void AddSegment(List<Point> aoCurve) {
            if (m_bOnePoint) {
                if (m_oIn.Point != null) {
                    aoCurve.Add(m_oIn.Point.Value);
                }
            } else {
                if (m_oIn.Point != null) {
                    aoCurve.Add(m_oIn.Point.Value);
                }
                if (m_oHigh.Point != null) {
                    aoCurve.Add(m_oHigh.Point.Value);
                }
                if (m_oLow.Point != null)                {
                    aoCurve.Add(m_oLow.Point.Value);
                }
                if (m_oOut.Point != null) {
                    aoCurve.Add(m_oOut.Point.Value);
                }
            }
        }

        public Int32 X {
            get { return m_iXCoord; }
        }

        /// <summary>
        /// Draws nothing for a gap or for a point flagged not to show. The marker and the label are
        /// gated separately, so a label can appear without a marker.
        /// </summary>
        private void ShowDataPoint(LinePoint aoLinePoint, Boolean abShowDataPoints, Int32 aiPointSize, Size aoSize) {
            if (aoLinePoint.Point != null && aoLinePoint.ShowDataPoint) {
                Series           oSeries = m_oSeries == null ? aoLinePoint.Series : m_oSeries;
                DataPoint        oDataPoint = null;

                // Points that carry an original category are looked up in the chart-wide data by
                // their original category and series; the rest come from the layer's own data.
                if (aoLinePoint.Category.Original != null) {
                    oDataPoint  = m_oChart.Data[aoLinePoint.Category.Original, aoLinePoint.Series.Original];
                }
                else {
                    oDataPoint  = m_oLayer.Data[aoLinePoint.Category, aoLinePoint.Series];
                }
                Point            oPoint      = aoLinePoint.Point.Value;
                //Filled Region
                if (abShowDataPoints && oDataPoint.ShowDataPoint) {
                    Fill            oFill                 = m_oLineSettings.TransparentDataPoints ? new Fill(null) : oSeries.Fill;
                    ShapeParameters oShapeParameters = m_oChartClass.GetShapeParameters(oSeries, new Size(aiPointSize, aiPointSize));
                    FilledRegion    oChartShape      = new FilledRegion(oFill, oShapeParameters);
                    m_oChartClass.AppendChild(oChartShape);
                    // Centres the marker on the point. A size of 8 at (100,50) draws from (96,46).
                    oChartShape.Draw(new Point(oPoint.X - aiPointSize / 2, oPoint.Y - aiPointSize / 2));
                    oChartShape.SetupDrillDown(aoLinePoint.Category, oSeries);
                }

                //Element
                if (!m_oChart.Element.ShowValues || !oDataPoint.ShowLabel) {
                    return;
                }
                TextRegion       oElement = m_oLayer.CreateElementLabel(aoLinePoint.Category, aoLinePoint.Series);
                m_oChartClass.AppendChild(oElement);
                oElement.Size = oElement.TextSize;
                if (oElement != null){
                    ElementLabelLocation oElementLocation = oDataPoint.LabelLocation;
                    switch (oElementLocation) {
                        case ElementLabelLocation.Left: {
                            oPoint.X = oPoint.X - aiPointSize - oElement.TextSize.Width;
                            oPoint.Y = oPoint.Y - oElement.TextSize.Height / 2;
                            break;
                        } 
                        case ElementLabelLocation.Right: {
                            // Flips to the left side when the label would pass the right edge.
                            // Example: X=190, size 8, text width 20, width 200 gives 218 > 200, so
                            // X becomes 162.
                            oPoint.X = oPoint.X + aiPointSize + oElement.TextSize.Width > aoSize.Width ? oPoint.X - aiPointSize - oElement.TextSize.Width : oPoint.X + aiPointSize;
                            oPoint.Y = oPoint.Y - oElement.TextSize.Height / 2;
                            break;
                        } 
                        case ElementLabelLocation.Top: {
                            oPoint.X = oPoint.X - oElement.TextSize.Width / 2;
                            oPoint.Y = oPoint.Y - aiPointSize - oElement.TextSize.Height;
                            break;
                        } 
                        case ElementLabelLocation.Bottom: {
                            oPoint.X = oPoint.X - oElement.TextSize.Width / 2;
                            oPoint.Y = oPoint.Y + aiPointSize;
                            break;
                        }
                    }
                    // Side labels are clamped only vertically, into [0, height − text height]; top
                    // and bottom labels are clamped only horizontally.
                    if (oElementLocation== ElementLabelLocation.Left || oElementLocation == ElementLabelLocation.Right) {
                        if (oPoint.Y < 0) {
                            oPoint.Y = 0;
                        }

                        if (oPoint.Y > aoSize.Height - oElement.TextSize.Height) {
                            oPoint.Y = aoSize.Height - oElement.TextSize.Height;
                        }
                    }

                    if (oElementLocation == ElementLabelLocation.Top || oElementLocation == ElementLabelLocation.Bottom) {
                        if (oPoint.X < 0) {
                            oPoint.X = 0;
                        }

                        if (oPoint.X > aoSize.Width - oElement.TextSize.Width) {
                            oPoint.X = aoSize.Width - oElement.TextSize.Width;
                        }
                    }
                    oElement.Draw(oPoint);
                    oElement.SetupDrillDown(aoLinePoint.Category, oSeries);
                }
            } 
        }
        
        /// <summary>
        /// Overrides the series for this pass only and clears it again afterwards.
        /// </summary>
        public void ShowDataPointsAndLabels(Boolean abShowDataPoints, Int32 aiPointSize, Size aoSize, Series aoSeries) {
            m_oSeries = aoSeries;
            ShowDataPointsAndLabels(abShowDataPoints, aiPointSize, aoSize);
            m_oSeries = null;
        }
        
        /// <summary>
        /// With several points, each role is drawn, so a LinePoint that fills two roles is passed
        /// more than once.
        /// </summary>
        public void ShowDataPointsAndLabels(Boolean abShowDataPoints, Int32 aiPointSize, Size aoSize) {           
            if (m_bOnePoint) {
                ShowDataPoint(m_oIn, abShowDataPoints, aiPointSize, aoSize);
                return;
            }
            ShowDataPoint(m_oIn, abShowDataPoints, aiPointSize, aoSize);
            ShowDataPoint(m_oHigh, abShowDataPoints, aiPointSize, aoSize);
            ShowDataPoint(m_oLow, abShowDataPoints, aiPointSize, aoSize);
            ShowDataPoint(m_oOut, abShowDataPoints, aiPointSize, aoSize);
        }

        /// <summary>
        /// The point with the largest Y, or the first point when the column holds one point or only
        /// gaps.
        /// </summary>
        public LinePoint HighPoint {
            get { return m_oHigh; }
        }
    }
}
