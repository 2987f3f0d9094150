using System;
using Cylarel.Chart.CF.Layout;
using System.Drawing;
using Cylarel.Chart.CF.Data;

/// <summary>
/// Drawing procedures for Doughnut chart
/// </summary>
internal class DoughnutRenderer : SingleCategoryRenderer
{
    public DoughnutRenderer(ChartSettings aoChart, Size aoSize, ChartDataModel aoLayer, Category aoCategory) : base(aoChart, aoSize, aoLayer, aoCategory)
    {
    }

    /// <summary>
    /// Prepare the processing procedures for a doughnut chart.
    /// </summary>
    public override void Prepare()
    {
        // Nothing is drawn for an empty layer, a zero-sized area or a zero category total,
        // which also keeps the division by the total safe.
        base.Prepare();   //setup the title

        //Check if there is any data for this doughnut chart
        if (m_oLayer.SeriesList.Count > 0 && m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 && m_oCategory.Total != 0)
        {
            //Get the center point of the chart and the chart dimensions
            double oAvailableRadius = Math.Min(m_oGraphArea.Width, m_oGraphArea.Height) / 2.0;
            // InnerRadius is a percentage of the outer radius, e.g. 50 on a 100 pixel radius
            // gives a 50 pixel hole.
            double oInnerRadius = oAvailableRadius * m_oChart.ChartSpecific.Doughnut.InnerRadius / 100;

            Point oCenter = new Point(m_oGraphArea.X + m_oGraphArea.Width / 2, m_oGraphArea.Y + m_oGraphArea.Height / 2);
            FunnelSlice[] oValues = new FunnelSlice[m_oLayer.SeriesList.Count];
            int iSliceCount = 0;
            //Get all data, filter out all data points without value
            for (int i = 0; i < m_oLayer.SeriesList.Count; i++)
            {
                Series oSeries = m_oLayer.SeriesList[i];
                double oValue = m_oLayer.Data[m_oCategory.Index, oSeries.Index];
                if (!Double.IsNaN(oValue) && oValue != 0)
                {
                    oValues[iSliceCount] = new FunnelSlice(i, oValue);
                    iSliceCount++;
                }
            }

            //Get a list of data, ordered by value.
            //This will make minimum angles be calculated sequentially and avoid the situation
            //that a large slice steals angles needed for smaller slices.
            double oAvailableDegrees = 360 - ((m_oChart.Element.Gap > 0 && iSliceCount > 1) ? iSliceCount * m_oChart.Element.Gap : 0);
            FunnelSlice[] oArraySortedByValue = new FunnelSlice[iSliceCount];
            Array.Copy(oValues, 0, oArraySortedByValue, 0, iSliceCount);
            Array.Sort<FunnelSlice>(oArraySortedByValue, delegate(FunnelSlice aoX, FunnelSlice aoY)
            {
                if (aoX.Value < aoY.Value)
                {
                    return -1;
                }
                else if (aoX.Value == aoY.Value)
                {
                    return 0;
                }
                return 1;
            });

            //Distribute angles to each data piece.
            //First calculate an angle base on the total angles and a minimum angle threshold,
            //then assign the angle proportionally to data in the doughnut.
            double oAngleMin = m_oChart.ChartSpecific.Doughnut.MinAngle > oAvailableDegrees / m_oLayer.SeriesList.Count ? oAvailableDegrees / m_oLayer.SeriesList.Count : m_oChart.ChartSpecific.Doughnut.MinAngle;
            double[] oAngles = new double[m_oLayer.SeriesList.Count];
            double oDataSum = m_oCategory.Total;
            double oDegreesLeft = oAvailableDegrees;
            for (int i = 0; i < iSliceCount; i++)
            {
                double oValue = oArraySortedByValue[i].Value;
                if (!Double.IsNaN(oValue) && oValue != 0)
                {
                    // Going smallest first, each slice takes its share of what is left; a
                    // slice raised to the minimum reduces the degrees left for larger ones,
                    // not the other way round.
                    oAngles[oArraySortedByValue[i].Index] = oDegreesLeft * Math.Abs(oValue) / oDataSum;
                    if (oAngles[oArraySortedByValue[i].Index] < oAngleMin)
                    {
                        oAngles[oArraySortedByValue[i].Index] = oAngleMin;
                    }
                    oDataSum -= oValue;
                    oDegreesLeft -= oAngles[oArraySortedByValue[i].Index];
                }
            }


            //Calculate the angles for each data in turn. Put line and fill there.
            double oStartAngle = 0;
            for (int iSeries = 0; iSeries < m_oLayer.SeriesList.Count; iSeries++)
            {
                Series oSeries = m_oLayer.SeriesList[iSeries];
                double oValue = m_oLayer.Data[m_oCategory.Index, oSeries.Index];
                if (!double.IsNaN(oValue) && oValue != 0)
                {
                    // A gap is added before every slice when more than one slice shows, so the
                    // ring starts offset by one gap.
                    if (iSliceCount > 1)
                    {
                        oStartAngle += m_oChart.Element.Gap;
                    }
                    double oSweepAngle = oAngles[iSeries];
                    double oEndAngle = oStartAngle + oSweepAngle;
                    // Angles are clamped to 360 so rounding cannot wrap a slice past the
                    // start.
                    oEndAngle = Math.Min(oEndAngle, 360);
                    PieShapeParameters oPie = new PieShapeParameters(oCenter, oAvailableRadius, oInnerRadius, oStartAngle, oEndAngle);
                    if (oPie != null)
                    {
                        ShapeArea oFilledRegion = new ShapeArea(oSeries.Fill, oPie);
                        AppendChild(oFilledRegion);
                        oFilledRegion.Draw(new Point(0, 0));
                        oFilledRegion.BindCategorySeries(m_oCategory, oSeries);
                    }
                    oStartAngle = oEndAngle;
                }
            }

            //Display data points and labels if requested
            if (m_oChart.Element.ShowValues)
            {
                // This repeats the exact angle walk of the drawing loop so labels land in the
                // middle of their slices.
                oStartAngle = 0;
                for (int iSeries = 0; iSeries < m_oLayer.SeriesList.Count; iSeries++)
                {
                    Series oSeries = m_oLayer.SeriesList[iSeries];
                    double oValue = m_oLayer.Data[m_oCategory.Index, oSeries.Index];
                    if (!Double.IsNaN(oValue) && oValue != 0)
                    {
                        if (iSliceCount > 1)
                        {
                            oStartAngle += m_oChart.Element.Gap;
                        }
                        double oSweepAngle = oAngles[iSeries];
                        double oEndAngle = oStartAngle + oSweepAngle;
                        oEndAngle = Math.Min(oEndAngle, 360);
                        DataPoint oDataPoint = m_oLayer.Data[m_oCategory, oSeries];
                        if (oDataPoint.ShowLabel)
                        {
                            double oAngle = oStartAngle + oSweepAngle / 2;
                            // A slice holding the whole total gets its label at 270 degrees
                            // instead of its midpoint.
                            if (Math.Abs(oValue) == m_oCategory.Total)
                            {
                                oAngle = 270;
                            }
                            double oRotation = 0;
                            // The rotation keeps label text roughly radial and never upside
                            // down: the right half uses 90 minus the angle, the left half 270
                            // minus the angle.
                            if (0 <= oAngle && oAngle <= 90)
                            {
                                oRotation = 90 - oAngle;
                            }
                            else if (90 < oAngle && oAngle <= 180)
                            {
                                oRotation = 90 - oAngle;
                            }
                            else if (180 < oAngle && oAngle <= 270)
                            {
                                oRotation = 270 - oAngle;
                            }
                            else if (270 < oAngle && oAngle <= 360)
                            {
                                oRotation = 270 - oAngle;
                            }
                            // Labels sit midway through the ring, halfway between the inner
                            // and outer radius.
                            double oLabelX = oCenter.X + (oAvailableRadius + oInnerRadius) * Math.Cos(Math.PI * oAngle / 180) / 2;
                            double oLabelY = oCenter.Y + (oAvailableRadius + oInnerRadius) * Math.Sin(Math.PI * oAngle / 180) / 2;
                            // The shared label rotation is changed only for this label and
                            // restored right after, so other labels keep the user's setting.
                            int iOriginalRotation = m_oChart.Element.Label.Rotation;
                            m_oChart.Element.Label.SetValueInternal(Label.Rotation_Str, (int)oRotation, false);
                            RotatedText oTextRegion = m_oLayer.CreateLabel(m_oCategory, oSeries);

                            AppendChild(oTextRegion);
                            double oSquareSide;
                            Size oTextSize = oTextRegion.TextSize;
                            oSquareSide = Math.Max((double)oTextSize.Width, (double)oTextRegion.TextSize.Height);
                            // The point is the centre of the text, so it is moved back by half the side
                            // of the text's square box to give the box's corner.
                            oLabelX -= oSquareSide / 2;
                            oLabelY -= oSquareSide / 2;
                            // The label gets a square box as wide as its longest side so
                            // rotated text stays centred on the ring point.
                            oTextRegion.Size = new Size((int)oSquareSide, (int)oSquareSide);
                            oTextRegion.Draw(new Point((int)oLabelX, (int)oLabelY));
                            //Restore the original rotation
                            m_oChart.Element.Label.SetValueInternal(Label.Rotation_Str, iOriginalRotation, false);

                        }
                        oStartAngle = oEndAngle;
                    }
                }
            }
        }
    }

}
