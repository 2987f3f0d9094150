/*
 * Base of the shape renderers: it holds a ShapeParameters object, GetShape picks the renderer
 * class matching its ShapeType, and subclasses supply Draw and GetBounds. GetEllipseArc turns an
 * angle range into a polyline of integer points, which the rounded-rectangle and pie renderers
 * use. Angle 0 is the right end of the ellipse and 90 its bottom, since y grows downward. Region
 * wraps the bounds in a new GDI+ Region.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

internal abstract class ShapeRenderer
{
    protected ShapeParameters m_oShapeParameters;

    public abstract void Draw(ChartRegion oVisual, Cylarel.Chart.CF.Layout.Fill oFill);
    public abstract Rectangle GetBounds();

    protected ShapeRenderer(ShapeParameters oShapeParameters)
    {
        m_oShapeParameters = oShapeParameters;
    }

    public static ShapeRenderer GetShape(ShapeParameters oShapeParameters)
    {
        // Stays null for null parameters, an unknown ShapeType, or a ShapeType whose parameters
        // object is of another class.
        ShapeRenderer oShape = null;

        if (oShapeParameters != null)
        {
            switch (oShapeParameters.Type)
            {
                case ShapeType.Rectangle:
                    if (oShapeParameters is RectangleShapeParameters)
                        oShape = new RectangleShapeRenderer((RectangleShapeParameters)oShapeParameters);
                    break;
                case ShapeType.Pie:
                    if (oShapeParameters is PieShapeParameters)
                        oShape = new PieShapeRenderer((PieShapeParameters)oShapeParameters);
                    break;
                case ShapeType.Triangle:
                    if (oShapeParameters is TriangleShapeParameters)
                        oShape = new TriangleShapeRenderer((TriangleShapeParameters)oShapeParameters);
                    break;
                case ShapeType.Rhomb:
                    if (oShapeParameters is RhombShapeParameters)
                        oShape = new RhombShapeRenderer((RhombShapeParameters)oShapeParameters);
                    break;
                case ShapeType.Trapezium:
                    if (oShapeParameters is TrapeziumShapeParameters)
                        oShape = new TrapeziumShapeRenderer((TrapeziumShapeParameters)oShapeParameters);
                    break;
                default:
                    break;
            }
        }

        return oShape;
    }

    /// <summary>
    /// Get an list of points that lie on the specified ellipse arc.
    /// </summary>
    /// <param name="oCenter">Central point of the ellipse.</param>
    /// <param name="oAxisDistance">Distance from center to x- and y-axis.</param>
    /// <param name="dStart">Start angle.</param>
    /// <param name="dSweep">Arc sweep in degrees (280 means from dStart clockwise to dStart+280).</param>
    /// <param name="iSegmentCount">Integer count of movements along the ellipse arc.</param>
    /// <returns>List of points that lie on the specified ellipse arc.</returns>
    protected List<Point> GetEllipseArc(Point oCenter, Point oAxisDistance, double dStart, double dSweep, int iSegmentCount)
    {
        List<Point> pointsList = new List<Point>();

        // Normalises the start into [0, 360): for example -30 becomes -30 + 360 = 330, and 450
        // becomes 90.
        double dStartAngle = dStart - Math.Floor(dStart / 360) * 360;
        double dStartCos = Math.Cos(dStartAngle * Math.PI / 180);
        double dStartSin = Math.Sin(dStartAngle * Math.PI / 180);

        // A full turn is cut slightly so the end angle does not normalise back onto the start
        // angle.
        if (dSweep == 360)
            dSweep = 359.99999;

        double dEndAngle = (dStart + dSweep) - Math.Floor((dStart + dSweep) / 360) * 360;
        double dEndCos = Math.Cos(dEndAngle * Math.PI / 180);
        double dEndSin = Math.Sin(dEndAngle * Math.PI / 180);

        List<Point> quarter;

        // An arc that leaves its quarter, past 360 too, is split at the quarter's end and the
        // second piece takes the rest of the sweep.
        if (0 <= dStartAngle && dStartAngle < 90) // 0 - 90
            if (dStartAngle + dSweep > 90)
            {
                // 0 - 90
                quarter = GetEllipseArc(oCenter, oAxisDistance, dStartAngle, 90 - dStartAngle, iSegmentCount);
                // Boundary angles appear twice, once as the end of the first piece and once as the
                // start of the second.
                pointsList.AddRange(quarter);

                quarter = GetEllipseArc(oCenter, oAxisDistance, 90, dSweep - 90 + dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                return pointsList;
            }

        if (90 <= dStartAngle && dStartAngle < 180) // 90 - 180
            if (dStartAngle + dSweep > 180)
            {
                // 90 - 180
                quarter = GetEllipseArc(oCenter, oAxisDistance, dStartAngle, 180 - dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                quarter = GetEllipseArc(oCenter, oAxisDistance, 180, dSweep - 180 + dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                return pointsList;
            }

        if (180 <= dStartAngle && dStartAngle < 270) // 180 - 270
            if (dStartAngle + dSweep > 270)
            {
                // 180 - 270
                quarter = GetEllipseArc(oCenter, oAxisDistance, dStartAngle, 270 - dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                quarter = GetEllipseArc(oCenter, oAxisDistance, 270, dSweep - 270 + dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                return pointsList;
            }

        if (270 <= dStartAngle && dStartAngle < 360) // 270 - 360
            if (dStartAngle + dSweep > 360)
            {
                // 270 - 360
                quarter = GetEllipseArc(oCenter, oAxisDistance, dStartAngle, 360 - dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                quarter = GetEllipseArc(oCenter, oAxisDistance, 0, dSweep - 360 + dStartAngle, iSegmentCount);
                pointsList.AddRange(quarter);

                return pointsList;
            }

        // Only an arc within one quarter reaches here; the ray at each angle is intersected with
        // the ellipse to get its x offset from the centre.
        double xDistance = oAxisDistance.X; // X axis
        double yDistance = oAxisDistance.Y; // Y axis

        // x = a·b·cos θ / sqrt(b²cos²θ + a²sin²θ); for a circle of radius 10 this is 10 at 0° and
        // about 0 at 90°.
        double startIntersection = xDistance * yDistance * dStartCos / Math.Sqrt(yDistance*yDistance*dStartCos*dStartCos + xDistance*xDistance*dStartSin*dStartSin);
        double endIntersection = xDistance * yDistance * dEndCos / Math.Sqrt(yDistance*yDistance*dEndCos*dEndCos + xDistance*xDistance*dEndSin*dEndSin);

        double deltaX = endIntersection - startIntersection;
        // The x range is cut into iSegmentCount equal steps, giving iSegmentCount + 1 points
        // including both ends.
        double delta = Math.Abs(deltaX) / iSegmentCount;

        if (deltaX > 0)
        {
            // Start angles below 180 lie in the lower half on screen, so y is positive there and
            // negative above.
            double nSign = (0 <= dStartAngle && dStartAngle < 180) ? 1 : -1;

            for (int i = 0; i <= iSegmentCount; i++)
            {
                double deltaXStep = startIntersection + i * delta;
                // Clamped at 0 so that rounding just past the ellipse's edge cannot produce the
                // square root of a negative number, which is NaN.
                double radicand = Math.Max(xDistance * xDistance - deltaXStep*deltaXStep, 0);
                double deltaYStep = nSign * yDistance * Math.Sqrt(radicand) / xDistance;
                pointsList.Add(new Point((int)Math.Round(deltaXStep + oCenter.X), (int)Math.Round(deltaYStep + oCenter.Y)));
            }
        }
        else if (deltaX < 0)
        {
            double nSign = (0 <= dStartAngle && dStartAngle < 180) ? 1 : -1;

            for (int i = 0; i <= iSegmentCount; i++)
            {
                double deltaXStep = startIntersection - i * delta;
                double radicand = Math.Max(xDistance * xDistance - deltaXStep*deltaXStep, 0);
                double deltaYStep = nSign * yDistance * Math.Sqrt(radicand) / xDistance;
                // Example: centre (100, 100), axes (10, 10), 0° to 90° with 10 segments steps x
                // from 10 down to 0, giving (110, 100), then (109, 104) since sqrt(100 - 81) ≈
                // 4.36, and finally (100, 110).
                pointsList.Add(new Point((int)Math.Round(deltaXStep + oCenter.X), (int)Math.Round(deltaYStep + oCenter.Y)));
            }
        }
        else
        {
            // When start and end share an x offset, as with a zero sweep or a zero X axis, the
            // roles swap: y is stepped and x is taken from the ellipse, with the same sign rule.
            startIntersection = xDistance * yDistance * dStartSin / Math.Sqrt(yDistance * yDistance * dStartCos * dStartCos + xDistance * xDistance * dStartSin * dStartSin);
            endIntersection = xDistance * yDistance * dEndSin / Math.Sqrt(yDistance * yDistance * dEndCos * dEndCos + xDistance * xDistance * dEndSin * dEndSin);

            deltaX = endIntersection - startIntersection;
            delta = Math.Abs(deltaX) / iSegmentCount;

            // If the y offsets match as well, no points are added and the list comes back empty.
            if (deltaX > 0)
            {
                double nSign = (0 <= dStartAngle && dStartAngle < 180) ? 1 : -1;

                for (int i = 0; i <= iSegmentCount; i++)
                {
                    double deltaXStep = startIntersection + i * delta;
                    double radicand = Math.Max(yDistance * yDistance - deltaXStep * deltaXStep, 0);
                    double deltaYStep = nSign * xDistance * Math.Sqrt(radicand) / yDistance;
                    pointsList.Add(new Point((int)Math.Round(deltaYStep + oCenter.X), (int)Math.Round(deltaXStep + oCenter.Y)));
                }
            }
            else if (deltaX < 0)
            {
                double nSign = (0 <= dStartAngle && dStartAngle < 180) ? 1 : -1;

                for (int i = 0; i <= iSegmentCount; i++)
                {
                    double deltaXStep = startIntersection - i * delta;
                    double radicand = Math.Max(yDistance * yDistance - deltaXStep * deltaXStep, 0);
                    double deltaYStep = nSign * xDistance * Math.Sqrt(radicand) / yDistance;
                    pointsList.Add(new Point((int)Math.Round(deltaYStep + oCenter.X), (int)Math.Round(deltaXStep + oCenter.Y)));
                }
            }
        }
        return pointsList;
    }

    public Region Region
    {
        // Each read creates a new Region from GetBounds, and the caller owns it.
        get { return new Region(GetBounds()); }
    }
}
