/*
 * Base for shapes drawn as a polygon. Draw adjusts the shape parameters to the fill, lets the
 * subclass fill m_oShapePath in PrepareShape, then paints that path in the region's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

internal abstract class PathShape : ShapeRenderer
{
	protected abstract void PrepareShape();

	protected List<Point> m_oShapePath = new List<Point>();

	public PathShape(ShapeParameters oShapeParams) : base(oShapeParams)
	{
	}

	public override void Draw(ChartRegion oVisual, Fill oFill)
	{
		m_oShapeParameters.Adjust(oFill);
		PrepareShape();
		if (m_oShapePath.Count > 0)
		{
			Pen borderPen = new Pen(oFill.BorderColor, oFill.BorderWidth);
			// The brush is made for the shifted bounds so the fill fits the shape where it is
			// drawn.
			Brush brush = oFill.GetBrush(oVisual.ShiftRectangle(GetBounds()));
			Point[] points = oVisual.ShiftPoints(m_oShapePath.ToArray());
			if (oFill.Color != Color.Transparent)
				oVisual.Graphics.FillPolygon(brush, points);
			// The fill is skipped for a transparent color, and the outline for a transparent
			// border or zero width.
			if (oFill.BorderColor != Color.Transparent && oFill.BorderWidth > 0)
				oVisual.Graphics.DrawPolygon(borderPen, points);
			brush.Dispose();
			borderPen.Dispose();
		}
	}

	public override Rectangle GetBounds()
	{
		return GetBounds(m_oShapePath.ToArray());
	}

	public static Rectangle GetBounds(Point[] points)
	{
		Point min = new Point(int.MaxValue, int.MaxValue);
		Point max = new Point(int.MinValue, int.MinValue);
		foreach (Point p in points)
		{
			min.X = Math.Min(min.X, p.X);
			min.Y = Math.Min(min.Y, p.Y);
			max.X = Math.Max(max.X, p.X);
			max.Y = Math.Max(max.Y, p.Y);
		}
		// Bounds include the last pixel: points (2,3) and (5,7) give a rectangle at (2,3) of 4 by
		// 5.
		return new Rectangle(min.X, min.Y, max.X - min.X + 1, max.Y - min.Y + 1);
	}

	public Point[] PathData
	{
		get { return m_oShapePath.ToArray(); }
	}
}
