using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

internal partial class BaseLineRenderer : ChartRenderer
{
    /// <summary>
    /// Builds one dictionary of x-segments per series, keyed by pixel x, plus a last dictionary
    /// holding the zero-line points. ScatterXY fills only the even series indices.
    /// </summary>
    protected virtual Dictionary<int, LineSegment>[] PrepareLineSegments(Size aoSize)
    {
        Dictionary<int, LineSegment>[] ldctSegments = new Dictionary<int, LineSegment>[m_oLayer.SeriesList.Count + 1];
        if (m_oLayer.ChartType != ChartType.ScatterXY)
        {
            for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine++)
            {
                Series loSeries = m_oLayer.SeriesList[curLine];
                ldctSegments[curLine] = new Dictionary<int, LineSegment>();
                double curXStart = m_oCategoryAxis.TickLength * 0.5;

                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    Category loCategory = m_oLayer.CategoryList[curCategory];
                    // X is rounded to whole pixels and used as the key. Categories that round
                    // to the same pixel share one segment, and Insert adds each point to it.
                    int liXCoord = (int)Math.Round(curXStart);
                    // The default base is the bottom edge; for stacked series it is replaced
                    // by the y of the series below.
                    double ldStackedYCoord = m_Size.Height;
                    if (m_oLayer.ChartTypeProperties.IsStackedChart && curLine > 0)
                    {
                        SegmentPoint loBasePoint = GetBasePoint(ldctSegments, curLine, liXCoord, false);
                        // A NaN value below leaves its point without a position; the base then
                        // stays at the bottom edge.
                        if (loBasePoint != null && loBasePoint.Point.HasValue)
                        {
                            // The base point already holds the lift of a negative minimum, and
                            // SegmentPoint adds (value - min) on top of it, so the lift is taken
                            // off here once.
                            ldStackedYCoord = loBasePoint.Point.Value.Y;
                            if (m_oLayer.ValueAxis.IsNegativeMinSet)
                                ldStackedYCoord -= m_oLayer.ValueAxis.NegativeMin * aoSize.Height / m_oLayer.Scale;
                        }
                    }

                    SegmentPoint loPoint = new SegmentPoint(
                                liXCoord,
                                (float)ldStackedYCoord,
                                loCategory,
                                loSeries,
                                m_oLayer,
                                aoSize
                                );
                    LineSegment loXSeg = null;
                    if (!ldctSegments[curLine].ContainsKey(liXCoord))
                    {
                        loXSeg = new LineSegment(liXCoord,
                            m_oChart, m_oLayer, this, m_oLineSettings);
                        ldctSegments[curLine][liXCoord] = loXSeg;
                    }
                    else
                    {
                        loXSeg = ldctSegments[curLine][liXCoord];
                    }

                    if (loXSeg != null)
                    {
                        loXSeg.Insert(loPoint);
                    }
                    curXStart += m_oCategoryAxis.TickLength;
                }
            }

            // The zero row is filled after all series, at the same rounded x positions, so
            // lookups by x always find the key for every category.
            double ldXPos = m_oCategoryAxis.TickLength * 0.5;
            ldctSegments[m_oLayer.SeriesList.Count] = new Dictionary<int, LineSegment>();
            // Expand the dictionary with zero positions
            for (int liCategory = 0; liCategory < m_oLayer.CategoryList.Count; liCategory++)
            {
                int liXCoord = (int)Math.Round(ldXPos);
                SegmentPoint loPoint = new SegmentPoint(
                        (int)Math.Round(ldXPos),
                        m_Size.Height,
                        null,
                        null,
                        m_oLayer,
                        aoSize
                        );
                LineSegment loXSeg = null;
                if (!ldctSegments[m_oLayer.SeriesList.Count].ContainsKey(liXCoord))
                {
                    loXSeg = new LineSegment(liXCoord,
                        m_oChart, m_oLayer, this, m_oLineSettings);
                    ldctSegments[m_oLayer.SeriesList.Count][liXCoord] = loXSeg;
                }
                else
                {
                    loXSeg = ldctSegments[m_oLayer.SeriesList.Count][liXCoord];
                }
                if (loXSeg != null)
                {
                    loXSeg.Insert(loPoint);
                }
                ldXPos += m_oCategoryAxis.TickLength;
            }

        }
        else
        {
            // ScatterXY: pixels per X unit. Series come in pairs, and only even indices get a
            // dictionary, so the odd entries stay null.
            double ldPixelsPerXUnit = m_oCategoryAxis.Size.Width / m_oChart.ChartSpecific.ScatterXY.XScale;
            for (int curLine = 0; curLine < m_oLayer.SeriesList.Count; curLine += 2)
            {
                int liIndex = curLine;
                ldctSegments[liIndex] = new Dictionary<int, LineSegment>();
                Series loXSeries = m_oLayer.SeriesList[curLine];
                Series loSeries = m_oLayer.SeriesList[curLine + 1];

                for (int curCategory = 0; curCategory < m_oLayer.CategoryList.Count; curCategory++)
                {
                    Category loCategory = m_oLayer.CategoryList[curCategory];
                    // The rounding is applied to the X value before the scaling, so x
                    // positions snap to whole X units.
                    int liXValue = (int)(Math.Round(m_oLayer.Data[loCategory.Index, loXSeries.Index] - m_oChart.ChartSpecific.ScatterXY.CalcMin) * ldPixelsPerXUnit);
                    double ldYCoord = m_Size.Height;

                    SegmentPoint loPoint = new SegmentPoint(
                                liXValue,
                                (float)ldYCoord,
                                loCategory,
                                loSeries,
                                m_oLayer,
                                aoSize
                                );
                    LineSegment loXSeg = null;
                    if (!ldctSegments[liIndex].ContainsKey(liXValue))
                    {
                        loXSeg = new LineSegment(liXValue,
                            m_oChart, m_oLayer, this, m_oLineSettings);
                        ldctSegments[liIndex][liXValue] = loXSeg;
                    }
                    else
                    {
                        loXSeg = ldctSegments[liIndex][liXValue];
                    }

                    if (loXSeg != null)
                    {
                        loXSeg.Insert(loPoint);
                    }
                }
            }
        }
        return ldctSegments;
    }
}
