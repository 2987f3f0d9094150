/*
 * Draws the five shape kinds. The rectangle renderer paints directly on the region's Graphics,
 * either as a plain rectangle or as a polygon traced clockwise with elliptical arcs at the rounded
 * corners. The pie, triangle, rhomb and trapezium renderers only fill the point list of their
 * PathShape base in PrepareShape. Each reads its own ShapeParameters subclass and adds nothing
 * when the cast fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

internal class RectangleShapeRenderer : ShapeRenderer
{

    public RectangleShapeRenderer(RectangleShapeParameters oShapeParameters)
        : base(oShapeParameters)
    {
    }

    public override void Draw(ChartRegion oVisual, Cylarel.Chart.CF.Layout.Fill oFill)
    {
        // With any other parameter class, Draw does nothing.
        RectangleShapeParameters oRectangleParameters = m_oShapeParameters as RectangleShapeParameters;

        if (oRectangleParameters != null)
        {
            // Adjust changes the stored rectangle, so the bounds, brush and outline below all use
            // the inset rectangle, and a second Draw insets it again.
            oRectangleParameters.Adjust(oFill);

            Pen oPen = new Pen(oFill.BorderColor, oFill.BorderWidth);
            // The brush is sized to the shifted, inset bounds.
            Brush oBrush = oFill.GetBrush(oVisual.ShiftRectangle(GetBounds()));

            if (oRectangleParameters.HasRoundedCorner)
                // Draw rectangle with rounded corners.
            {
                // The outline starts on the top edge just right of the top-left radius and runs
                // clockwise: top edge, top-right arc, right edge, bottom-right arc, bottom edge,
                // bottom-left arc, left edge, top-left arc.
                Point oLeftTop = oRectangleParameters.Rectangle.Location;
                List<Point> oRnCorners = new List<Point>();

                Point oPLeftTop = oRectangleParameters[RectangleShapeParameters.LEFT_TOP];
                Point oPRightTop = oRectangleParameters[RectangleShapeParameters.RIGHT_TOP];
                Point oPRightBottom = oRectangleParameters[RectangleShapeParameters.RIGHT_BOTTOM];
                Point oPLeftBottom = oRectangleParameters[RectangleShapeParameters.LEFT_BOTTOM];

                // Example: rectangle (0, 0, 100, 50) with every radius (10, 10) starts with (10,
                // 0) and (90, 0), then the top-right arc around (90, 10) from (90, 0) to (100,
                // 10).
                oRnCorners.Add(new Point(oLeftTop.X + oPLeftTop.X,
                                         oLeftTop.Y));

                // Put the points of a right-up rounded corner.
                oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width - oPRightTop.X,
                                         oLeftTop.Y));

                // A corner is rounded here only when both radii are positive; otherwise its sharp
                // corner point is added. So negative radii, which HasRoundedCorner counts as
                // rounded, give a square corner.
                if(oPRightTop.X > 0 && oPRightTop.Y > 0)
                {
                    Point oArcCenter = new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width - oPRightTop.X,
                                              oLeftTop.Y + oPRightTop.Y);

                    // 270° to 360° is the upper-right quarter on screen; each corner arc is one
                    // quarter with 10 segments, so it adds 11 points.
                    List<Point> oArcPoints = GetEllipseArc(oArcCenter, oPRightTop, 270, 90, 10);

                    foreach (Point oP in oArcPoints)
                        oRnCorners.Add(oP);

                    oArcPoints.Clear();
                }
                else
                    oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width,
                                             oLeftTop.Y));

                oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width,
                                         oLeftTop.Y + oPRightTop.Y));

                // Put the points of a right-down rounded corner.
                oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width,
                                         oLeftTop.Y + oRectangleParameters.Rectangle.Height - oPRightBottom.Y));

                if(oPRightBottom.X > 0 && oPRightBottom.Y > 0)
                {
                    Point oArcCenter = new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width - oPRightBottom.X,
                                              oLeftTop.Y + oRectangleParameters.Rectangle.Height - oPRightBottom.Y);

                    // 0° to 90° runs from the right end of the ellipse to its bottom.
                    List<Point> oArcPoints = GetEllipseArc(oArcCenter, oPRightBottom, 0, 90, 10);

                    foreach (Point oP in oArcPoints)
                        oRnCorners.Add(oP);

                    oArcPoints.Clear();
                }
                else
                    oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width,
                                             oLeftTop.Y + oRectangleParameters.Rectangle.Height));

                oRnCorners.Add(new Point(oLeftTop.X + oRectangleParameters.Rectangle.Width - oPRightBottom.X,
                                         oLeftTop.Y + oRectangleParameters.Rectangle.Height));

                // Put the points of a left-down rounded corner.
                oRnCorners.Add(new Point(oLeftTop.X + oPLeftBottom.X,
                                         oLeftTop.Y + oRectangleParameters.Rectangle.Height));

                if(oPLeftBottom.X > 0 && oPLeftBottom.Y > 0)
                {
                    Point oArcCenter = new Point(oLeftTop.X + oPLeftBottom.X,
                                              oLeftTop.Y + oRectangleParameters.Rectangle.Height - oPLeftBottom.Y);

                    // 90° to 180° runs from the bottom to the left end.
                    List<Point> oArcPoints = GetEllipseArc(oArcCenter, oPLeftBottom, 90, 90, 10);

                    foreach (Point oP in oArcPoints)
                        oRnCorners.Add(oP);

                    oArcPoints.Clear();
                }
                else
                    oRnCorners.Add(new Point(oLeftTop.X,
                                             oLeftTop.Y + oRectangleParameters.Rectangle.Height));

                oRnCorners.Add(new Point(oLeftTop.X,
                                         oLeftTop.Y + oRectangleParameters.Rectangle.Height - oPLeftBottom.Y));

                // Put the points of a left-up rounded corner.
                oRnCorners.Add(new Point(oLeftTop.X,
                                         oLeftTop.Y + oPLeftTop.Y));

                if(oPLeftTop.X > 0 && oPLeftTop.Y > 0)
                {
                    Point oArcCenter = new Point(oLeftTop.X + oPLeftTop.X,
                                              oLeftTop.Y + oPLeftTop.Y);

                    // 180° to 270° runs from the left end to the top, ending at the top-left
                    // radius point where the outline began.
                    List<Point> oArcPoints = GetEllipseArc(oArcCenter, oPLeftTop, 180, 90, 10);

                    foreach (Point oP in oArcPoints)
                        oRnCorners.Add(oP);

                    oArcPoints.Clear();
                }
                else
                    oRnCorners.Add(new Point(oLeftTop.X,
                                             oLeftTop.Y));

                // Points are moved into the region's coordinates only after the whole outline is
                // built.
                Point[] oRnPoints = oVisual.ShiftPoints(oRnCorners.ToArray());

                // Filling is skipped for a transparent fill colour, and the border is skipped for
                // a transparent border colour or a zero width.
                if (oFill.Color != Color.Transparent)
                    oVisual.Graphics.FillPolygon(oBrush, oRnPoints);

                if (oFill.BorderColor != Color.Transparent && oFill.BorderWidth > 0)
                    oVisual.Graphics.DrawPolygon(oPen, oRnPoints);
            }
            else
            // Draw usual rectangle.
            {
                // The plain rectangle is shifted as a whole, after Adjust has inset it.
                Rectangle oRectangle = oVisual.ShiftRectangle(oRectangleParameters.Rectangle);

                if (oFill.Color != Color.Transparent)
                    oVisual.Graphics.FillRectangle(oBrush, oRectangle);

                if (oFill.BorderColor != Color.Transparent && oFill.BorderWidth > 0)
                    oVisual.Graphics.DrawRectangle(oPen, oRectangle);
            }

            // Both branches reach this disposal, after drawing.
            oBrush.Dispose();
            oPen.Dispose();
        }

    }

    public override Rectangle GetBounds()
    {
        RectangleShapeParameters oRectangleParameters = m_oShapeParameters as RectangleShapeParameters;

        if (oRectangleParameters != null)
            return oRectangleParameters.Rectangle;

        // An empty rectangle is returned when the parameters are of another class.
        return new Rectangle(0, 0, 0, 0);
    }
}

internal class PieShapeRenderer : PathShape
{
    public PieShapeRenderer(PieShapeParameters oShapeParameters)
        : base(oShapeParameters)
    {
    }

    protected override void PrepareShape()
    {
        PieShapeParameters oPieParameters = m_oShapeParameters as PieShapeParameters;

        if (oPieParameters != null)
        {
            // Radii are truncated to int, so 10.7 becomes 10; the arc uses 50 segments for each
            // quarter it spans.
            List<Point> outerArc = GetEllipseArc(oPieParameters.Center,
                new Point((int)oPieParameters.Radius, (int)oPieParameters.Radius),
                oPieParameters.Start, oPieParameters.End - oPieParameters.Start, 50);
            List<Point> innerArc = null;

            if (oPieParameters.InnerRadius > 0)
            {
                innerArc = GetEllipseArc(oPieParameters.Center,
                    new Point((int)oPieParameters.InnerRadius, (int)oPieParameters.InnerRadius),
                    oPieParameters.Start, oPieParameters.End - oPieParameters.Start, 50);
            }

            // A sweep that is not a whole number of turns becomes a wedge: with no inner radius
            // the path starts and ends at the centre, and with one it starts and ends at the inner
            // arc's ends. Example: Start 0, End 90 and no inner radius give the centre, 51 outer
            // points and the centre again.
            if ((oPieParameters.End - oPieParameters.Start) % 360 != 0)
                if (oPieParameters.InnerRadius > 0)
                    m_oShapePath.Add(innerArc[0]);
                else
                    m_oShapePath.Add(oPieParameters.Center);

            foreach (Point oPoint in outerArc)
                m_oShapePath.Add(oPoint);

            outerArc.Clear();

            if ((oPieParameters.End - oPieParameters.Start) % 360 != 0)
                if (oPieParameters.InnerRadius > 0)
                    m_oShapePath.Add(innerArc[innerArc.Count - 1]);
                else
                    m_oShapePath.Add(oPieParameters.Center);

            if (oPieParameters.InnerRadius > 0)
            {
                // The inner arc's interior points are added in reverse, leaving out its first and
                // last, so the outline runs back along the inner edge. For a whole turn those two
                // end points are never added.
                for (int i = innerArc.Count - 2; i > 0; i--)
                    m_oShapePath.Add(innerArc[i]);
            }
        }
    }
}

internal class TriangleShapeRenderer : PathShape
{
    public TriangleShapeRenderer(TriangleShapeParameters oShapeParameters)
        : base(oShapeParameters)
    {
    }

    protected override void PrepareShape()
    {
        TriangleShapeParameters oTriangleParameters = m_oShapeParameters as TriangleShapeParameters;

        if (oTriangleParameters != null)
        {
            // Starts with the apex at the top and the base along the bottom; the apex X of 0 is
            // replaced in every case of the switch below.
            Point[] triPoints = new Point[3];
            Rectangle triRect = oTriangleParameters.Rectangle;
            triPoints[0] = new Point(0, triRect.Top);
            triPoints[1] = new Point(triRect.Right, triRect.Bottom);
            triPoints[2] = new Point(triRect.Left, triRect.Bottom);

            switch (oTriangleParameters.Orientation)
            {
                case ShapeOrientation.LeftTop:
                case ShapeOrientation.LeftBottom:
                    triPoints[0].X = triRect.Left;
                    break;
                case ShapeOrientation.RightTop:
                case ShapeOrientation.RightBottom:
                    triPoints[0].X = triRect.Right;
                    break;
                // Right points the triangle rightward: (Left, Top), (Right, middle), (Left,
                // Bottom); Left mirrors it.
                case ShapeOrientation.Right:
                    triPoints[0].X = triRect.Left;
                    triPoints[1].Y = triRect.Top + (int)Math.Round((triRect.Bottom - triRect.Top) / 2d);
                    break;
                case ShapeOrientation.Left:
                    triPoints[0].X = triRect.Right;
                    triPoints[2].Y = triRect.Top + (int)Math.Round((triRect.Bottom - triRect.Top) / 2d);
                    break;
                default:
                   // Orientations not listed above, such as Bottom, centre the apex; for example
                   // Left 0 and Right 10 give x 5.
                   triPoints[0].X = triRect.Left + (int)Math.Round((triRect.Right - triRect.Left) / 2d);
                    break;
            }

            // Bottom orientations swap the apex to the bottom edge and the base to the top.
            // Example: rectangle (0, 0, 10, 20) with Bottom gives (5, 20), (10, 0) and (0, 0).
            switch (oTriangleParameters.Orientation)
            {
                case ShapeOrientation.Bottom:
                case ShapeOrientation.LeftBottom:
                case ShapeOrientation.RightBottom:
                    int apexY = triPoints[0].Y;
                    triPoints[0].Y = triPoints[1].Y;
                    triPoints[1].Y = apexY;
                    triPoints[2].Y = apexY;
                    break;
            }

            m_oShapePath.AddRange(triPoints);
        }
    }
}

internal class RhombShapeRenderer : PathShape
{
    public RhombShapeRenderer(RhombShapeParameters oShapeParameters)
        : base(oShapeParameters)
    {
    }

    protected override void PrepareShape()
    {
        RhombShapeParameters oRhombParameters = m_oShapeParameters as RhombShapeParameters;

        if (oRhombParameters != null)
        {
            Point[] rhPoints = new Point[4];
            Rectangle rhRect = oRhombParameters.Rectangle;
            // Math.Round rounds halves to even, so a height of 15 puts the centre at 8 and a
            // height of 13 puts it at 6.
            int centerX = rhRect.Left + (int)Math.Round((rhRect.Right - rhRect.Left) / 2d);
            int centerY = rhRect.Top + (int)Math.Round((rhRect.Bottom - rhRect.Top) / 2d);
            // Corners run clockwise from the top middle: top, right, bottom, left.
            rhPoints[0] = new Point(centerX, rhRect.Top);
            rhPoints[1] = new Point(rhRect.Right, centerY);
            rhPoints[2] = new Point(centerX, rhRect.Bottom);
            rhPoints[3] = new Point(rhRect.Left, centerY);

            m_oShapePath.AddRange(rhPoints);
        }
    }
}

internal class TrapeziumShapeRenderer : PathShape
{
    public TrapeziumShapeRenderer(TrapeziumShapeParameters oShapeParameters)
        : base(oShapeParameters)
    {
    }

    protected override void PrepareShape()
    {
        TrapeziumShapeParameters oTrapeziumParameters = m_oShapeParameters as TrapeziumShapeParameters;

        if (oTrapeziumParameters != null)
        {
            if (oTrapeziumParameters.ShowTrunk)
            {
                // With a trunk, a non-positive height adds no points; without a trunk there is no
                // such check.
                if (oTrapeziumParameters.Rectangle.Height <= 0)
                    return;

                // inset is how far the short side sits in at each end; for example Width 100 and LowSide
                // 40 gives 30, and it is truncated to an int when used.
                double inset = (oTrapeziumParameters.Rectangle.Width - oTrapeziumParameters.LowSide) / 2;

                // Reverse keeps the long side at the top and hangs the trunk below the short side.
                // Otherwise the long side is at the bottom and the trunk sits on the short top
                // side.
                if (oTrapeziumParameters.Reverse)
                {
                    // The outline runs along the long side, down to the short side's right end,
                    // across the trunk's two lower corners and back to the short side's left end,
                    // then closes by repeating the first point.
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right - (int)inset, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.TrunkRect.Right, oTrapeziumParameters.TrunkRect.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.TrunkRect.Left, oTrapeziumParameters.TrunkRect.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left + (int)inset, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Top));
                }
                else
                {
                    // The same outline flipped: the trunk's top corners lie between the two ends
                    // of the short side.
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right - (int)inset, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.TrunkRect.Right, oTrapeziumParameters.TrunkRect.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.TrunkRect.Left, oTrapeziumParameters.TrunkRect.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left + (int)inset, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Bottom));
                }   
            }
            else
            {
                // Width is an int and LowSide a double, so the division keeps the half, but the
                // casts below truncate it: Width 101 and LowSide 40 give 30.5, each end moves in
                // 30, and the short side comes out 41 long.
                double inset = (oTrapeziumParameters.Rectangle.Width - oTrapeziumParameters.LowSide) / 2;

                if (oTrapeziumParameters.Reverse)
                {
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right - (int)inset, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left + (int)inset, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Top));
                }
                else
                {
                    // Without a trunk, the outline is four corners plus the first point again to
                    // close it.
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right, oTrapeziumParameters.Rectangle.Bottom));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Right - (int)inset, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left + (int)inset, oTrapeziumParameters.Rectangle.Top));
                    m_oShapePath.Add(new Point(oTrapeziumParameters.Rectangle.Left, oTrapeziumParameters.Rectangle.Bottom));
                }   
            }
        }
    }
}
