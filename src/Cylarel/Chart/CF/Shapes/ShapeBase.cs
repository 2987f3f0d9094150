/*
 * Builds chart shapes from parameter objects and draws them into a region. GetShape turns a
 * parameter object into a concrete shape, or into null when the type tag and the parameter class
 * disagree or the type is not handled. Path shapes build a polygon in local coordinates and draw
 * it through the region's Graphics, shifted to the region's location. They also expose the polygon
 * for the region's hit testing. GetEllipseArc gives subclasses stepped arc points, splitting each
 * arc at quadrant boundaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	abstract class ShapeBase
	{
		protected ShapeParameters m_oShapeParameters;

		public abstract void Draw(Regions.BaseChartRegion aoChartRegion, Layout.Fill aoFill);

		public abstract Rectangle GetBounds();

		protected ShapeBase(ShapeParameters aoShapeParameters)
		{
			m_oShapeParameters = aoShapeParameters;
		}

		public static ShapeBase GetShape(ShapeParameters aoShapeParameters)
		{
			// The Type tag and the runtime class must agree. For example, Type Pie on a
			// RectangleParameters yields null, as does null input, and FilledRegion then draws
			// nothing.
			ShapeBase oShape = null;

			if (aoShapeParameters != null)
			{
				switch (aoShapeParameters.Type)
				{
					case ShapeType.Rectangle:
						if (aoShapeParameters is RectangleParameters)
							oShape = new RectangleShape(aoShapeParameters as RectangleParameters);
						break;
					case ShapeType.Pie:
						if (aoShapeParameters is PieParameters)
							oShape = new PieShape(aoShapeParameters as PieParameters);
						break;
					case ShapeType.Triangle:
						if (aoShapeParameters is TriangleParameters)
							oShape = new TriangleShape(aoShapeParameters as TriangleParameters);
						break;
					case ShapeType.Rhomb:
						if (aoShapeParameters is RhombParameters)
							oShape = new RhombShape(aoShapeParameters as RhombParameters);
						break;
					case ShapeType.Trapezium:
						if (aoShapeParameters is TrapeziumParameters)
							oShape = new TrapeziumShape(aoShapeParameters as TrapeziumParameters);
						break;
				}
			}

			return oShape;
		}

		/// <summary>
		/// Calculates points of an ellipse arc.
		/// aoCenter - an ellipse center;
		/// aoRadius - an ellipse radius;
		/// adStartAngle - start angle in degrees;
		/// adSweepAngle - sweep angle in degrees;
		/// Returns points of the arc.
		/// </summary>
		protected List<Point> GetEllipseArc(Point aoCenter, Point aoRadius,
			double adStartAngle, double adSweepAngle,
			int aiStepCount)
		{
			List<Point> oArc = new List<Point>();
			// Normalizes the start angle into [0,360): -30 becomes 330 and 450 becomes 90.
			double dStartParam = adStartAngle - System.Math.Floor(adStartAngle / 360) * 360;
			// Start point
			double dStartX = System.Math.Cos((dStartParam * System.Math.PI) / 180);
			double dStartY = System.Math.Sin((dStartParam * System.Math.PI) / 180);

			// A 360-degree sweep is cut just short, so the end angle does not normalize back onto
			// the start angle.
			if (adSweepAngle == 360)
				adSweepAngle = 359.99999;
			double dEndParam = (adStartAngle + adSweepAngle) - System.Math.Floor((adStartAngle + adSweepAngle) / 360) * 360;
			// End point
			double dEndX = System.Math.Cos((dEndParam * System.Math.PI) / 180);
			double dEndY = System.Math.Sin((dEndParam * System.Math.PI) / 180);
			// If start angle and end angle are not in one quadrant:
			if (0 <= dStartParam && dStartParam < 90)
			{
				// An arc that leaves its quadrant, past 360 too, is split at the quadrant boundary,
				// and each piece recurses, so the stepping below only ever runs inside one quadrant.
				if (dStartParam + adSweepAngle > 90)
				{
					// Add arc from start to 90
					List<Point> oSubarc = GetEllipseArc(aoCenter, aoRadius,
						dStartParam, 90 - dStartParam, aiStepCount);
					// For example, start 60 with sweep 100 becomes 60→90 plus 90→160. Each piece
					// includes both of its end points, so the point on the boundary appears twice.
					oArc.AddRange(oSubarc);
					// Add arc from 90 to end
					oSubarc = GetEllipseArc(aoCenter, aoRadius,
						90, adSweepAngle - 90 + dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					return oArc;
				}
			}
			if (90 <= dStartParam && dStartParam < 180)
			{
				if (dStartParam + adSweepAngle > 180)
				{
					List<Point> oSubarc = GetEllipseArc(aoCenter, aoRadius,
						dStartParam, 180 - dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					oSubarc = GetEllipseArc(aoCenter, aoRadius,
						180, adSweepAngle - 180 + dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					return oArc;
				}
			}
			if (180 <= dStartParam && dStartParam < 270)
			{
				if (dStartParam + adSweepAngle > 270)
				{
					List<Point> oSubarc = GetEllipseArc(aoCenter, aoRadius,
						dStartParam, 270 - dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					oSubarc = GetEllipseArc(aoCenter, aoRadius,
						270, adSweepAngle - 270 + dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					return oArc;
				}
			}
			if (270 <= dStartParam && dStartParam < 360)
			{
				if (dStartParam + adSweepAngle > 360)
				{
					List<Point> oSubarc = GetEllipseArc(aoCenter, aoRadius,
						dStartParam, 360 - dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					oSubarc = GetEllipseArc(aoCenter, aoRadius,
						0, adSweepAngle - 360 + dStartParam, aiStepCount);
					oArc.AddRange(oSubarc);
					return oArc;
				}
			}

			// Within one quadrant, the start and end points on the ellipse with X radius dC and Y
			// radius dR are projected to their X offsets from the centre. That span is cut into
			// aiStepCount equal steps, and each Y is recomputed from the ellipse equation. The Y
			// is added to the centre, so angles from 0 to 180 lie below the centre in screen
			// coordinates.
			double dC = aoRadius.X;
			double dR = aoRadius.Y;
			double dYStart = (dC * dR * dStartX) / System.Math.Sqrt(dR * dR * dStartX * dStartX + dC * dC * dStartY * dStartY);
			double dYEnd = (dC * dR * dEndX) / System.Math.Sqrt(dR * dR * dEndX * dEndX + dC * dC * dEndY * dEndY);
			double dDelta = dYEnd - dYStart;
			// Produces aiStepCount + 1 points, both ends included. Example: radii (10,10), 0→90, 2
			// steps give X offsets 10, 5 and 0, and so the points centre+(10,0), centre+(5,9) and
			// centre+(0,10).
			double dStep = System.Math.Abs(dDelta) / aiStepCount;

			if (dDelta > 0)
			{
				double dYNorm = (dStartParam >= 0 && dStartParam < 180) ? 1 : -1;
				for (int i = 0; i <= aiStepCount; i++)
				{
					double yk = (dYStart + i * dStep);
					// Taking the maximum with 0 stops rounding error from passing a slightly
					// negative value to the square root.
					double xk = System.Math.Max(dC * dC - (yk * yk), 0);
					double dTemp = (dYNorm * dR * System.Math.Sqrt(xk)) / dC;
					oArc.Add(new Point((int)System.Math.Round(yk + aoCenter.X), (int)System.Math.Round(dTemp + aoCenter.Y)));
				}
			}
			else if (dDelta < 0)
			{
				double dYNorm = (dStartParam >= 0 && dStartParam < 180) ? 1 : -1;
				for (int i = 0; i <= aiStepCount; i++)
				{
					double yk = (dYStart - i * dStep);
					double xk = System.Math.Max(dC * dC - (yk * yk), 0);
					double dTemp = (dYNorm * dR * System.Math.Sqrt(xk)) / dC;
					oArc.Add(new Point((int)System.Math.Round(yk + aoCenter.X), (int)System.Math.Round(dTemp + aoCenter.Y)));
				}
			}
			else
			{
				// Start and end abscissas are equal, go by ordinates instead.
				dYStart = (dC * dR * dStartY) / System.Math.Sqrt(dR * dR * dStartX * dStartX + dC * dC * dStartY * dStartY);
				dYEnd = (dC * dR * dEndY) / System.Math.Sqrt(dR * dR * dEndX * dEndX + dC * dC * dEndY * dEndY);
				dDelta = dYEnd - dYStart;
				dStep = System.Math.Abs(dDelta) / aiStepCount;

				if (dDelta > 0)
				{
					double dYNorm = (dStartParam >= 0 && dStartParam < 180) ? 1 : -1;
					for (int i = 0; i <= aiStepCount; i++)
					{
						double yk = (dYStart + i * dStep);
						double xk = System.Math.Max(dR * dR - (yk * yk), 0);
						double dTemp = (dYNorm * dC * System.Math.Sqrt(xk)) / dR;
						oArc.Add(new Point((int)System.Math.Round(dTemp + aoCenter.X), (int)System.Math.Round(yk + aoCenter.Y)));
					}
				}
				else if (dDelta < 0)
				{
					double dYNorm = (dStartParam >= 0 && dStartParam < 180) ? 1 : -1;
					for (int i = 0; i <= aiStepCount; i++)
					{
						double yk = (dYStart - i * dStep);
						double xk = System.Math.Max(dR * dR - (yk * yk), 0);
						double dTemp = (dYNorm * dC * System.Math.Sqrt(xk)) / dR;
						oArc.Add(new Point((int)System.Math.Round(dTemp + aoCenter.X), (int)System.Math.Round(yk + aoCenter.Y)));
					}
				}
			}

			return oArc;
		}

		public Region Region
		{
			// Each read builds a new rectangular Region from GetBounds, so the caller owns that
			// instance and must dispose it.
			get { return new Region(GetBounds()); }
		}
	}

	abstract class PathShape : ShapeBase
	{
		protected List<Point> m_oShapePath = new List<Point>();
		protected abstract void PrepareShape();
		public PathShape(ShapeParameters aoShapeParameters) :
			base(aoShapeParameters) { }

		public override void Draw(Regions.BaseChartRegion aoChartRegion, Layout.Fill aoFill)
		{
			// Adjust runs before PrepareShape, so the parameters can account for the fill before
			// the points are built.
			m_oShapeParameters.Adjust(aoFill);

			PrepareShape();
			if (m_oShapePath.Count > 0)
			{
				Pen oPen = new Pen(aoFill.BorderColor, aoFill.BorderWidth);
				// The brush gets the polygon's bounding box in absolute coordinates, the same
				// space as the shifted points.
				Brush oBrush = aoFill.GetBrush(aoChartRegion.ShiftRectangle(GetBounds()));
				Point[] oPath = aoChartRegion.ShiftPoints(m_oShapePath.ToArray());

				// A transparent fill colour skips the fill. The outline is drawn only with a
				// visible colour and a positive width.
				if (aoFill.Color != Color.Transparent)
					aoChartRegion.Graphics.FillPolygon(oBrush, oPath);

				if (aoFill.BorderColor != Color.Transparent &&
					aoFill.BorderWidth > 0)
					aoChartRegion.Graphics.DrawPolygon(oPen, oPath);

				oBrush.Dispose();
				oPen.Dispose();
			}
		}

		public override Rectangle GetBounds()
		{
			return GetBounds(m_oShapePath.ToArray());
		}

		/// <summary>
		/// Width and height include both end pixels. For example, points with x from 2 to 5 give a
		/// width of 4.
		/// </summary>
		public static Rectangle GetBounds(Point[] aoPathPoints)
		{
			Point oMin = new Point(Int32.MaxValue, Int32.MaxValue);
			Point oMax = new Point(Int32.MinValue, Int32.MinValue);
			foreach (Point point in aoPathPoints)
			{
				oMin.X = System.Math.Min(oMin.X, point.X);
				oMin.Y = System.Math.Min(oMin.Y, point.Y);
				oMax.X = System.Math.Max(oMax.X, point.X);
				oMax.Y = System.Math.Max(oMax.Y, point.Y);
			}

			return new Rectangle(oMin.X, oMin.Y, oMax.X - oMin.X + 1, oMax.Y - oMin.Y + 1);
		}

		/// <summary>
		/// Returns a copy of the points in shape-local coordinates; BaseChartRegion shifts them
		/// itself when it tests a point.
		/// </summary>
		public Point[] PathData { get { return m_oShapePath.ToArray(); } }
	}

	class TriangleShape : PathShape
	{
		public TriangleShape(TriangleParameters aoShapeParameters) :
			base(aoShapeParameters) { }

		/// <summary>
		/// Starts with the base on the bottom edge and the apex on the top edge, then moves points
		/// by orientation. Left and Right move one base point to mid-height, the corner
		/// orientations put the apex over a corner, and the others centre it. The Bottom variants
		/// then swap top and bottom Y values. Example: rectangle (0,0,10,20) with Top gives (5,0),
		/// (10,20), (0,20), and with Bottom gives (5,20), (10,0), (0,0).
		/// </summary>
		protected override void PrepareShape()
		{
			TriangleParameters oParams = m_oShapeParameters as TriangleParameters;
			if (oParams != null)
			{
				Point[] oPath = new Point[3];
				Rectangle oRectangle = oParams.Rectangle;

				// Every orientation branch below sets this X.
				oPath[0] = new Point(0, oRectangle.Top);
				oPath[1] = new Point(oRectangle.Right, oRectangle.Bottom);
				oPath[2] = new Point(oRectangle.Left, oRectangle.Bottom);

				// adjust top point
				switch (oParams.Orientation)
				{
					case ShapeOrientation.Left:
						oPath[0].X = oRectangle.Right;
						// adjust oPath[2] point
						oPath[2].Y = oRectangle.Top + (int)System.Math.Round((oRectangle.Bottom - oRectangle.Top) / 2.0);
						break;
					case ShapeOrientation.LeftTop:
					case ShapeOrientation.LeftBottom:
						oPath[0].X = oRectangle.Left;
						break;
					case ShapeOrientation.Right:
						oPath[0].X = oRectangle.Left;
						// adjust oPath[1] point
						oPath[1].Y = oRectangle.Top + (int)System.Math.Round((oRectangle.Bottom - oRectangle.Top) / 2.0);
						break;
					case ShapeOrientation.RightTop:
					case ShapeOrientation.RightBottom:
						oPath[0].X = oRectangle.Right;
						break;
					default:
						// for ShapeOrientation.Top and ShapeOrientation.Bottom
						oPath[0].X = oRectangle.Left + (int)System.Math.Round((oRectangle.Right - oRectangle.Left) / 2.0);
						break;
				}

				// reverse by Y
				switch (oParams.Orientation)
				{
					case ShapeOrientation.Bottom:
					case ShapeOrientation.LeftBottom:
					case ShapeOrientation.RightBottom:
						int iTemp = oPath[0].Y;
						oPath[0].Y = oPath[1].Y;
						oPath[1].Y = iTemp;
						oPath[2].Y = iTemp;
						break;
				}

				m_oShapePath.AddRange(oPath);
			}

		}
	}
}
