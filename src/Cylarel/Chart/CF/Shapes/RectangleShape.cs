using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;

namespace Cylarel.Chart.CF.Shapes
{
	/// <summary>
	/// Draws a rectangle, either plain or as a polygon whose corners are approximated by elliptical
	/// arcs.
	/// </summary>
	internal class RectangleShape : ShapeBase
	{
		public RectangleShape(RectangleParameters aoShapeParameters) : base(aoShapeParameters) {}

		public override void Draw(BaseChartRegion aoChartRegion, Fill aoFill)
		{
			RectangleParameters oParams = m_oShapeParameters as RectangleParameters;
			if (oParams != null)
			{
				// Parameters are adjusted to the fill before the bounds and the corner points are
				// read, so everything below uses the adjusted values.
				oParams.Adjust(aoFill);

				Pen oPen = new Pen(aoFill.BorderColor, aoFill.BorderWidth);
				// The brush is built from the shifted bounds, so gradient fills line up with where
				// the shape is actually drawn.
				Brush oBrush = aoFill.GetBrush(aoChartRegion.ShiftRectangle(GetBounds()));

				if (oParams.HasRoundedCorner)
				{
					Point oPoint = oParams.Rectangle.Location;

					// The outline runs clockwise from the top-left: top edge, then the top-right,
					// bottom-right, bottom-left and top-left corners. Each indexer point holds a
					// corner's X and Y radii.
					List<Point> aoPoints = new List<Point>();

					Point p1 = oParams[0];
					Point p2 = oParams[1];
					Point p3 = oParams[2];
					Point p4 = oParams[3];

					aoPoints.Add(new Point(oPoint.X + p1.X, oPoint.Y));
					aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width - p2.X, oPoint.Y));

					// A corner is rounded only when both of its radii are positive. Otherwise the
					// sharp corner point is used.
					if (p2.X > 0 && p2.Y > 0)
					{
                        // The arc centre is inset from the corner by that corner's radii.
                        Point tpn = new Point(oPoint.X + oParams.Rectangle.Width - p2.X, oPoint.Y + p2.Y);
						List<Point> TempPoints = GetEllipseArc(tpn, p2, 270, 90, 10);
						foreach (Point p in TempPoints)
                        {
							aoPoints.Add(p);
						}
						TempPoints.Clear();
					}
					else
					{
						aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y));
					}

					aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + p2.Y));

					aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + oParams.Rectangle.Height - p3.Y));

					if (p3.X > 0 && p3.Y > 0)
					{
                        Point tpn = new Point(oPoint.X + oParams.Rectangle.Width - p3.X, oPoint.Y + oParams.Rectangle.Height - p3.Y);
						List<Point> TempPoints = GetEllipseArc(tpn, p3, 0, 90, 10);
						foreach (Point p in TempPoints)
                        {
							aoPoints.Add(p);
						}
						TempPoints.Clear();
					}
					else
					{
						aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + oParams.Rectangle.Height));
					}

					aoPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width - p3.X, oPoint.Y + oParams.Rectangle.Height));

					aoPoints.Add(new Point(oPoint.X + p4.X, oPoint.Y + oParams.Rectangle.Height));

					if (p4.X > 0 && p4.Y > 0)
					{
						Point tpn = new Point(oPoint.X + p4.X, oPoint.Y + oParams.Rectangle.Height - p4.Y);
						List<Point> TempPoints = GetEllipseArc(tpn, p4, 90, 90, 10);
						foreach (Point p in TempPoints)
						{
							aoPoints.Add(p);
						}
						TempPoints.Clear();
					}
					else
					{
						aoPoints.Add(new Point(oPoint.X, oPoint.Y + oParams.Rectangle.Height));
					}

					aoPoints.Add(new Point(oPoint.X, oPoint.Y + oParams.Rectangle.Height - p4.Y));

					aoPoints.Add(new Point(oPoint.X, oPoint.Y + p1.Y));

					if (p1.X > 0 && p1.Y > 0)
					{
                        Point tempPoint = new Point(oPoint.X + p1.X, oPoint.Y + p1.Y);
						List<Point> TempPoints = GetEllipseArc(tempPoint, p1, 180, 90, 10);
						foreach (Point p in TempPoints)
						{
							aoPoints.Add(p);
						}
						TempPoints.Clear();
					}
					else
					{
						aoPoints.Add(new Point(oPoint.X, oPoint.Y));
					}

					// The points are built in shape coordinates and shifted into the region only
					// once, just before drawing.
					Point[] points = aoChartRegion.ShiftPoints(aoPoints.ToArray());
					// A transparent fill colour skips filling. A border is drawn only when it is
					// visible and has a positive width.
					if (aoFill.Color != Color.Transparent)
					{
						aoChartRegion.Graphics.FillPolygon(oBrush, points);
					}
					if (aoFill.BorderColor != Color.Transparent  && aoFill.BorderWidth > 0)
					{
						aoChartRegion.Graphics.DrawPolygon(oPen, points);
					}
				}
				else
				{
					Rectangle oDrawingRect = aoChartRegion.ShiftRectangle(oParams.Rectangle);

					if (aoFill.Color != Color.Transparent)
					{
						aoChartRegion.Graphics.FillRectangle(oBrush, oDrawingRect);
					}
					if (aoFill.BorderColor != Color.Transparent && aoFill.BorderWidth > 0)
					{
						aoChartRegion.Graphics.DrawRectangle(oPen, oDrawingRect);
					}
				}

                // The pen and brush are created on every call and disposed here, including when
                // nothing was painted.
                oBrush.Dispose();
                oPen.Dispose();
			}

			return;
		}

		public override Rectangle GetBounds()
		{
			RectangleParameters oParams = m_oShapeParameters as RectangleParameters;
		    // With no rectangle parameters, the bounds are empty.
		    return oParams != null ? oParams.Rectangle : new Rectangle(0, 0, 0, 0);
		}
	}
}
