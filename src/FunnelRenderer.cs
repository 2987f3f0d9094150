/*
 * Draws one category as a funnel. Each series with a non-zero value becomes a trapezium, stacked
 * top to bottom with optional gaps, and the last one may end in a narrow trunk. In the Height
 * type, slice heights follow the values, and the smallest values are sized first so a raised
 * minimum height is taken from the larger slices. In the Width type, heights are equal and widths
 * follow the values, with the largest on top. Labels are collected while slices are drawn and are
 * drawn afterwards, on top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Data;

class FunnelRenderer : SingleCategoryRenderer
{
    public FunnelRenderer(ChartSettings chart, System.Drawing.Size chartSize, ChartDataModel layer, Category category)
        : base (chart, chartSize, layer, category)
    {

    }

    public override void Prepare()
    {
        base.Prepare();

        // Nothing is drawn without series, with an empty graph area, or when the category total is
        // 0, which keeps the first division by the total from dividing by zero.
        if (m_oLayer.SeriesList.Count > 0 && m_oGraphArea.Height > 0 && m_oGraphArea.Width > 0 && m_oCategory.Total != 0)
        {
            int pointCount = 0;
            FunnelSlice[] points = new FunnelSlice[m_oLayer.SeriesList.Count];
            for (int index = 0; index < m_oLayer.SeriesList.Count; index++)
            {
                Dimension series = m_oLayer.SeriesList[index];
                // FunnelSlice stores the absolute value, so a negative value is kept and sized by
                // its magnitude.
                points[pointCount] = new FunnelSlice(index, m_oLayer.Data[m_oCategory.Index, series.Index]);
                // Only NaN and zero values are skipped. The slot is reused, so the first pointCount
                // entries hold the kept slices in series order.
                if (!double.IsNaN(points[pointCount].Value) && points[pointCount].Value != 0)
                    pointCount++;
            }
            if (pointCount > 0)
            {
                FunnelSlice[] keptPoints = new FunnelSlice[pointCount];
                Array.Copy(points, 0, keptPoints, 0, pointCount);

                // height left after the gaps between slices
                double remainHeight = m_oGraphArea.Height - ((m_oChart.Element.Gap > 0 && pointCount > 1) ? ((pointCount - 1) * m_oChart.Element.Gap) : 0);

                // Sorts in ascending order by value, so the height pass below handles the smallest
                // slices first.
                Array.Sort<FunnelSlice>(keptPoints, SliceComparison);

                double minHeight;
                // remainHeight is the area height less one gap between each pair of kept slices.
                // Example: height 300, 4 slices and gap 10 leave 270. The minimum height is capped
                // at an even share of that height over all series, not only the kept ones.
                // Example: 270 and 3 series cap a MinHeight of 100 at 90.
                if (m_oChart.ChartSpecific.Funnel.MinHeight > remainHeight / m_oLayer.SeriesList.Count)
                    minHeight = remainHeight / m_oLayer.SeriesList.Count;
                else
                    minHeight = m_oChart.ChartSpecific.Funnel.MinHeight;

                // calculate evaluated height first
                double[] evaluatedHeight = new double[m_oLayer.SeriesList.Count];
                double totalValue = m_oCategory.Total;
                double heightLeft = remainHeight;
                // Each slice takes the share of the remaining height that its value has of the
                // remaining value, and then both are reduced. Results are stored by series index
                // so the drawing loop can read them in any order. Example: values 10, 30 and 60,
                // total 100, height 270 and minimum 20 give 27, then 243 x 30 / 90 = 81, then 162
                // x 60 / 60 = 162, which sums to 270.
                for (int i = 0; i < pointCount; i++)
                {
                    double sliceValue = keptPoints[i].Value;
                    if (!double.IsNaN(sliceValue) && sliceValue != 0)
                    {
                        // calculate the series height
                        evaluatedHeight[keptPoints[i].Index] = heightLeft * Math.Abs(sliceValue) / totalValue;
                        if (evaluatedHeight[keptPoints[i].Index] < minHeight)
                            evaluatedHeight[keptPoints[i].Index] = minHeight;

                        // recalculate the total value and remain height
                        totalValue -= sliceValue;
                        heightLeft -= evaluatedHeight[keptPoints[i].Index];
                    }
                }
                // Copies the slices back in series order over the sorted array.
                Array.Copy(points, 0, keptPoints, 0, pointCount);
                points = keptPoints;
                // In the Width type, points is then sorted largest first by FunnelSlice's
                // comparer. The Height type keeps series order, so there points[0] is just the
                // first kept series.
                int activeCount = pointCount;

                // width type orders by value, largest first
                if (m_oChart.ChartSpecific.Funnel.Type == FunnelType.Width)
                    Array.Sort(points, new FunnelSlice(0, 0));

                // In the Height type, a slice narrows across both sides by its height times Width
                // / Height, so the sides would meet over the full area height. Example: width 200
                // and height 100 give 1, so a 30-pixel slice loses 60 pixels, 30 per side.
                double wToH = ((double)m_oGraphArea.Width) / (2 * m_oGraphArea.Height);

                // coordinate: left, top, right, bottom
                double[] startPoint = new double[4];
                startPoint[2] = m_oGraphArea.Width;

                List<Rectangle> rectList = new List<Rectangle>();
                List<int> seriesIndexList = new List<int>();

                // drawing process
                for (int i = 0; i < activeCount; i++)
                {
                    Series series = m_oLayer.SeriesList[points[i].Index];
                    double sliceValue = points[i].Value;
                    if (!double.IsNaN(sliceValue) && sliceValue != 0)
                    {
                        // The Width type gives every kept slice the same height.
                        double dimensionHeight = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? evaluatedHeight[points[i].Index] : remainHeight / pointCount;
                        // the value whose scaled width gives the bottom edge
                        double bottomValue;
                        // Only the Width type reads bottomValue, and it maps a value v to the
                        // width Width x v / points[0].Value. TrunkWidth x points[0].Value / Width
                        // is the value that maps to the trunk width. Example: width 200, largest
                        // value 100 and trunk 20 give 10. The clamp after this chain keeps every
                        // bottom at least that wide.
                        if (i < activeCount - 2)
                        {
                            bottomValue = points[i + 1].Value != 0 ? points[i + 1].Value : sliceValue;
                        }
                        else if (i == activeCount - 2)
                        {
                            // The second-to-last slice ends at the last slice's width, unless that
                            // width would be no wider than the trunk, in which case it ends at the
                            // trunk width.
                            if (points[i + 1].Value * m_oGraphArea.Width / points[0].Value > m_oChart.ChartSpecific.Funnel.TrunkWidth)
                                bottomValue = points[i + 1].Value != 0 ? points[i + 1].Value : sliceValue;
                            else // smaller than the trunk width
                                bottomValue = m_oChart.ChartSpecific.Funnel.TrunkWidth * points[0].Value / m_oGraphArea.Width;
                        }
                        else
                        {
                            // The last slice ends at the trunk width, or narrower if its own value
                            // maps narrower, and the clamp then raises that back to the trunk
                            // width.
                            bottomValue = Math.Min((float)(m_oChart.ChartSpecific.Funnel.TrunkWidth * points[0].Value / m_oGraphArea.Width), sliceValue);
                        }

                        // never narrower than the trunk
                        if (bottomValue < m_oChart.ChartSpecific.Funnel.TrunkWidth * points[0].Value / m_oGraphArea.Width)
                            bottomValue = m_oChart.ChartSpecific.Funnel.TrunkWidth * points[0].Value / m_oGraphArea.Width;

                        TrapeziumShapeParameters path = null;

                        if (i < activeCount - 1)
                        {
                            // widthLoss is the total width lost across both sides. Each side moves in
                            // by half of it.
                            double widthLoss = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? (2 * dimensionHeight * wToH) : (startPoint[2] - startPoint[0] - m_oGraphArea.Width * Math.Abs(bottomValue) / points[0].Value);
                            // lowSide is the width of the bottom edge. The Height type clamps it
                            // to the trunk width, and the inset is then recomputed from the
                            // clamped width.
                            double lowSide = startPoint[2] - startPoint[0] - widthLoss;
                            if (m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height && lowSide < m_oChart.ChartSpecific.Funnel.TrunkWidth)
                            {
                                lowSide = m_oChart.ChartSpecific.Funnel.TrunkWidth;
                                widthLoss = startPoint[2] - startPoint[0] - lowSide;
                            }
                            // The rectangle holds the top edge's position and width and the slice
                            // height. lowSide is passed as the bottom width.
                            path = new TrapeziumShapeParameters(
                                new Rectangle((int)startPoint[0], (int)startPoint[1], (int)(startPoint[2] - startPoint[0]), (int)dimensionHeight),
                                lowSide, true, false, new Rectangle(0, 0, 0, 0));

                            // if there is gap, the position also change - it's half only
                            startPoint[0] += widthLoss / 2;
                            startPoint[1] += dimensionHeight;
                            startPoint[2] -= widthLoss / 2;
                            startPoint[3] += dimensionHeight;

                            if (m_oChart.Element.Gap > 0)
                            {
                                // The Height type keeps narrowing across the gap at the same
                                // slope. For the Width type this works out to zero, because the
                                // edges were just moved to that bottom width, so the next slice
                                // starts exactly as wide as this one ends.
                                double gapInW = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? 2 * m_oChart.Element.Gap * wToH : (startPoint[2] - startPoint[0] - m_oGraphArea.Width * Math.Abs(bottomValue) / points[0].Value);
                                startPoint[0] += gapInW / 2;
                                startPoint[1] += m_oChart.Element.Gap;
                                startPoint[2] -= gapInW / 2;
                                startPoint[3] += m_oChart.Element.Gap;
                            }
                        }
                        else
                        {
                            // In both types the last slice ends at the trunk width, exactly in the
                            // Height type and through the clamped bottomValue in the Width type.
                            double widthLoss = m_oChart.ChartSpecific.Funnel.Type == FunnelType.Height ? (startPoint[2] - startPoint[0] - m_oChart.ChartSpecific.Funnel.TrunkWidth) : (startPoint[2] - startPoint[0] - m_oGraphArea.Width * Math.Abs(bottomValue) / points[0].Value);
                            double lowSide = startPoint[2] - startPoint[0] - widthLoss;

                            // Only a slice taller than the trunk gives up the trunk's height and
                            // gets a trunk rectangle, centred under its narrowed bottom. Otherwise
                            // the slice ends without a trunk.
                            if (dimensionHeight > m_oChart.ChartSpecific.Funnel.TrunkHeight)
                            {
                                dimensionHeight -= m_oChart.ChartSpecific.Funnel.TrunkHeight;

                                // with trunk shape
                                path = new TrapeziumShapeParameters(
                                    new Rectangle((int)startPoint[0], (int)startPoint[1], (int)(startPoint[2] - startPoint[0]), (int)dimensionHeight),
                                    lowSide, true, true,
                                    new Rectangle((int)(startPoint[0] + widthLoss / 2), (int)(startPoint[1] + dimensionHeight), m_oChart.ChartSpecific.Funnel.TrunkWidth, m_oChart.ChartSpecific.Funnel.TrunkHeight));
                            }
                            else
                                path = new TrapeziumShapeParameters(
                                    new Rectangle((int)startPoint[0], (int)startPoint[1], (int)(startPoint[2] - startPoint[0]), (int)dimensionHeight),
                                    lowSide, true, false, new Rectangle(0, 0, 0, 0));
                        }

                        if (path != null)
                        {
                            ShapeArea funnelPath = new ShapeArea(series.Fill, path);
                            this.AppendChild(funnelPath);

                            // Shapes are laid out from 0,0 and drawn offset by the graph area's
                            // origin.
                            funnelPath.Draw(new Point(m_oGraphArea.X, m_oGraphArea.Y));

                            funnelPath.BindCategorySeries(m_oCategory, series);

                            // label
                            DataPoint dataPoint = m_oLayer.Data[m_oCategory, series];

                            if (m_oChart.Element.ShowValues && dataPoint.ShowLabel)
                            {
                                Rectangle pathRect = path.Rectangle;

                                // Shifted by the area origin, as the slice is.
                                pathRect.Offset(m_oGraphArea.Location);
                                rectList.Add(pathRect);
                                seriesIndexList.Add(points[i].Index);
                            }
                        }
                    }
                }

                // draw labels - to be on top of pane
                for (int i = 0; i < rectList.Count; i++)
                {
                    // Each label is sized to its slice's rectangle, as recorded in the drawing
                    // loop.
                    Rectangle pathRect = rectList[i];
                    Series series = m_oLayer.SeriesList[seriesIndexList[i]];
                    RotatedText label = m_oLayer.CreateLabel(m_oCategory, series);
                    this.AppendChild(label);
                    label.Size = pathRect.Size;
                    label.Draw(pathRect.Location);
                }
            }
        }
    }

    /// <summary>
    /// Orders by ascending value, so the height pass sizes the smallest slices first.
    /// </summary>
    private static int SliceComparison(FunnelSlice p1, FunnelSlice p2)
    {
		return (p1.Value < p2.Value) ? -1 : ((p1.Value == p2.Value) ? 0 : 1);
	}
}

/// <summary>
/// Pairs a series index with the absolute value of its data. An instance also serves as a comparer
/// that orders slices by descending value, which is how the Width type puts its largest slice on
/// top.
/// </summary>
class FunnelSlice : IComparer<FunnelSlice>
{
    public int Index;
    public double Value;
    public FunnelSlice(int index, double value)
    {
        this.Index = index;
        this.Value = Math.Abs(value);
    }

    #region IComparer Members

    public int Compare(FunnelSlice x, FunnelSlice y)
    {
        // Returns 1 when y is larger, so larger values sort first.
        if (y.Value >= x.Value)
        {
            if (y.Value == x.Value)
                return 0;
            else
                return 1;
        }
        else
            return -1;
    }

    #endregion
}
