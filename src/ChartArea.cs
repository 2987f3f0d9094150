/*
 * Lays out the whole chart inside a fixed size. It builds the legend, takes the legend's space out
 * of the bordered interior rectangle free, and fills what is left with plot regions that each get
 * free's corner and size. It then places annotations, and finally the LicenseEnforcer. The legend
 * is appended first but drawn only after the regions.
 */
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

class ChartArea : SizedArea
{
    public ChartArea(ChartSettings oChart, Size oSize)
        : base(oChart, oSize)
    {
    }

    public override void Prepare()
    {
        base.Prepare();

        ChartSettings chart = m_oFill as ChartSettings;

        // One instance serves the whole chart: every region gets it as Decorator, and it is
        // appended and drawn last, at the origin.
        LicenseEnforcer decorator = new LicenseEnforcer(chart, m_Size);

        // Interior inside the border on all sides; a 500x400 area with BorderWidth 2 gives free at
        // (2,2) sized 496x396.
        Rectangle free = new Rectangle(
            chart.BorderWidth,
            chart.BorderWidth,
            m_Size.Width - 2 * chart.BorderWidth,
            m_Size.Height - 2 * chart.BorderWidth);


        LegendLayout legend = new LegendLayout(chart);
        AppendChild(legend);

        Size legend_size = legend.Size;
        Point legend_location = free.Location;

        // Side placements take the legend width plus 2 from free, and top or bottom ones take its
        // height plus 1. Float leaves free whole. Example, RightMiddle with free at (2,2) 496x396
        // and an 80x50 legend: the legend goes to (418,175) and free shrinks to 414 wide.
        switch (chart.Legend.Placement)
        {
            case LegendPlacement.Float:
                legend_location = chart.Legend.Location.GetLocation(free);
                // Don't alter free.
                break;

            case LegendPlacement.LeftTop:
                free.Width -= legend_size.Width + 2;
                free.X += legend_size.Width + 1;
                // Leave legend's position.
                break;
            case LegendPlacement.LeftMiddle:
                free.Width -= legend_size.Width + 2;
                free.X += legend_size.Width + 1;
                legend_location.Y += (free.Height - legend_size.Height) / 2;
                break;
            case LegendPlacement.LeftBottom:
                free.Width -= legend_size.Width + 2;
                free.X += legend_size.Width + 1;
                legend_location.Y = free.Y + free.Height - legend_size.Height;
                break;

            case LegendPlacement.RightTop:
                // X is computed before free narrows, so the legend sits flush with the interior's
                // right edge.
                legend_location.X += free.Width - legend_size.Width;
                free.Width -= legend_size.Width + 2;
                break;
            case LegendPlacement.RightMiddle:
                legend_location.X += free.Width - legend_size.Width;
                legend_location.Y += (free.Height - legend_size.Height) / 2;
                free.Width -= legend_size.Width + 2;
                break;
            case LegendPlacement.RightBottom:
                legend_location.X += free.Width - legend_size.Width;
                legend_location.Y = free.Y + free.Height - legend_size.Height;
                free.Width -= legend_size.Width + 2;
                break;

            case LegendPlacement.TopLeft:
                free.Height -= legend_size.Height + 1;
                free.Y += legend_size.Height;
                break;
            case LegendPlacement.TopCenter:
                legend_location.X += (free.Width - legend_size.Width) / 2;
                free.Height -= legend_size.Height + 1;
                free.Y += legend_size.Height;
                break;
            case LegendPlacement.TopRight:
                legend_location.X += free.Width - legend_size.Width;
                free.Height -= legend_size.Height + 1;
                free.Y += legend_size.Height;
                break;

            case LegendPlacement.BottomLeft:
                // Y uses the still-full height, placing the legend on the bottom edge before free
                // is shortened.
                legend_location.Y = free.Y + free.Height - legend_size.Height;
                free.Height -= legend_size.Height + 1;
                break;
            case LegendPlacement.BottomCenter:
                legend_location.X += (free.Width - legend_size.Width) / 2;
                legend_location.Y = free.Y + free.Height - legend_size.Height;
                free.Height -= legend_size.Height + 1;
                break;
            case LegendPlacement.BottomRight:
                legend_location.X += free.Width - legend_size.Width;
                legend_location.Y = free.Y + free.Height - legend_size.Height;
                free.Height -= legend_size.Height + 1;
                break;
        }

        List<PlotAreaLayout> regions = PlotAreaLayout.GetGraphRegions(chart, free.Size);

        // PlotAreaLayout.PrepareLayerList builds no data layers while Decorator is null, so the
        // shared instance is assigned before each region is drawn.
        foreach (PlotAreaLayout region in regions)
        {
            // Set graph decorator.
            region.Decorator = decorator;

            // Add the plot area as a child of this area.
            AppendChild(region);

            region.Draw(free.Location);
        }

        legend.Draw(legend_location);

        RotatedText annotationText;

        foreach (Annotation annotation in chart.AnnotationList)
        {
            // Each annotation's text is first bounded by the whole chart area, then shrunk to its
            // measured text, and placed at its Location resolved against this area.
            annotationText = new RotatedText(annotation, Size);
            AppendChild(annotationText);
            annotationText.Size = annotationText.TextSize;

            annotationText.Draw(annotation.Location.ResolveChartLocation(this));
        }

        AppendChild(decorator);
        decorator.Draw(new Point(0, 0));
    }

    /// <summary>
    /// The `as` cast yields null if the fill is not a ChartSettings.
    /// </summary>
    internal ChartSettings Chart
    {
        get { return m_oFill as ChartSettings; }
    }
}
