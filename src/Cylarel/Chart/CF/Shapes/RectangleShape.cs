/*
 * Draws a rectangle shape into a chart region, either as a plain rectangle or as a polygon whose
 * corners are traced by elliptical arcs. Draw adjusts the stored parameters to the fill, builds a
 * pen and a brush, traces or takes the rectangle in shape coordinates, shifts it into the region,
 * then fills and outlines it. GetBounds returns the parameter rectangle that Draw also uses to
 * size the brush.
 */
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Regions;

namespace Cylarel.Chart.CF.Shapes
{
	internal class RectangleShape : ShapeBase
	{
		public RectangleShape(RectangleParameters aoShapeParameters) : base(aoShapeParameters) {}

		public override void Draw(BaseChartRegion aoChartRegion, Fill aoFill)
		{
			// With parameters of any other type nothing is drawn and nothing is created.
			RectangleParameters oParams = m_oShapeParameters as RectangleParameters;
			if (oParams != null)
			{
				// Adjust runs before the brush is built, so GetBounds and the corner math below
				// read the adjusted rectangle.
				oParams.Adjust(aoFill);

				Pen oPen = new Pen(aoFill.BorderColor, aoFill.BorderWidth);
				// The brush is sized to the shape's bounds after shifting, so it covers the shape
				// where it lands in the region.
				Brush oBrush = aoFill.GetBrush(aoChartRegion.ShiftRectangle(GetBounds()));

				if (oParams.HasRoundedCorner)
				{
					// Points are collected in shape coordinates going top edge, right-top corner,
					// right edge, right-bottom corner, bottom edge, left-bottom corner, left edge,
					// left-top corner; each corner's Point holds its X and Y radius.
					Point oPoint = oParams.Rectangle.Location;

					List<Point> oPoints = new List<Point>();

					Point oLeftTopRadii = oParams[RectangleParameters.LEFT_TOP];
					Point oRightTopRadii = oParams[RectangleParameters.RIGHT_TOP];
					Point oRightBottomRadii = oParams[RectangleParameters.RIGHT_BOTTOM];
					Point oLeftBottomRadii = oParams[RectangleParameters.LEFT_BOTTOM];

					oPoints.Add(new Point(oPoint.X + oLeftTopRadii.X, oPoint.Y));
					oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width - oRightTopRadii.X, oPoint.Y));

					// A corner is arced only when both radii are positive, otherwise the sharp
					// corner point is added instead. Example: width 100 with right-top radii
					// (10,6) puts the arc centre at X+90, Y+6.
					if (oRightTopRadii.X > 0 && oRightTopRadii.Y > 0)
					{
                        Point oArcCenter = new Point(oPoint.X + oParams.Rectangle.Width - oRightTopRadii.X, oPoint.Y + oRightTopRadii.Y);
						// The arcs start at 270, 0, 90 and 180 degrees for the four corners, each
						// sweeping 90, following the order in which the corners are visited.
						List<Point> oArc = GetEllipseArc(oArcCenter, oRightTopRadii, 270, 90, 10);
						foreach (Point p in oArc)
                        {
							oPoints.Add(p);
						}
						oArc.Clear();
					}
					else
					{
						oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y));
					}

					oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + oRightTopRadii.Y));

					oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + oParams.Rectangle.Height - oRightBottomRadii.Y));

					if (oRightBottomRadii.X > 0 && oRightBottomRadii.Y > 0)
					{
                        Point oArcCenter = new Point(oPoint.X + oParams.Rectangle.Width - oRightBottomRadii.X, oPoint.Y + oParams.Rectangle.Height - oRightBottomRadii.Y);
						List<Point> oArc = GetEllipseArc(oArcCenter, oRightBottomRadii, 0, 90, 10);
						foreach (Point p in oArc)
                        {
							oPoints.Add(p);
						}
						oArc.Clear();
					}
					else
					{
						oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width, oPoint.Y + oParams.Rectangle.Height));
					}

					oPoints.Add(new Point(oPoint.X + oParams.Rectangle.Width - oRightBottomRadii.X, oPoint.Y + oParams.Rectangle.Height));

					oPoints.Add(new Point(oPoint.X + oLeftBottomRadii.X, oPoint.Y + oParams.Rectangle.Height));

					if (oLeftBottomRadii.X > 0 && oLeftBottomRadii.Y > 0)
					{
						Point oArcCenter = new Point(oPoint.X + oLeftBottomRadii.X, oPoint.Y + oParams.Rectangle.Height - oLeftBottomRadii.Y);
						List<Point> oArc = GetEllipseArc(oArcCenter, oLeftBottomRadii, 90, 90, 10);
						foreach (Point p in oArc)
						{
							oPoints.Add(p);
						}
						oArc.Clear();
					}
					else
					{
						oPoints.Add(new Point(oPoint.X, oPoint.Y + oParams.Rectangle.Height));
					}

					oPoints.Add(new Point(oPoint.X, oPoint.Y + oParams.Rectangle.Height - oLeftBottomRadii.Y));

					oPoints.Add(new Point(oPoint.X, oPoint.Y + oLeftTopRadii.Y));

					if (oLeftTopRadii.X > 0 && oLeftTopRadii.Y > 0)
					{
                        Point oArcCenter = new Point(oPoint.X + oLeftTopRadii.X, oPoint.Y + oLeftTopRadii.Y);
						List<Point> oArc = GetEllipseArc(oArcCenter, oLeftTopRadii, 180, 90, 10);
						foreach (Point p in oArc)
						{
							oPoints.Add(p);
						}
						oArc.Clear();
					}
					else
					{
						oPoints.Add(new Point(oPoint.X, oPoint.Y));
					}

					// The whole outline is shifted once and the same array serves fill and border,
					// so both line up.
					Point[] oPath = aoChartRegion.ShiftPoints(oPoints.ToArray());
					// A transparent fill colour skips filling, and the border needs both a
					// non-transparent colour and a positive width.
					if (aoFill.Color != Color.Transparent)
					{
						aoChartRegion.Graphics.FillPolygon(oBrush, oPath);
					}
					if (aoFill.BorderColor != Color.Transparent  && aoFill.BorderWidth > 0)
					{
						aoChartRegion.Graphics.DrawPolygon(oPen, oPath);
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

                // Pen and brush are created before the branch, so both are disposed here whichever
                // branch ran.
                oBrush.Dispose();
                oPen.Dispose();
			}

			return;
		}

		public override Rectangle GetBounds()
		{
			RectangleParameters oParams = m_oShapeParameters as RectangleParameters;
		    // Parameters of another type report an empty rectangle at the origin.
		    return oParams != null ? oParams.Rectangle : new Rectangle(0, 0, 0, 0);
		}
	}
}
