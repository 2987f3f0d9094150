/*
 * Builds the outline of a rhomb from a RhombParameters rectangle by adding the midpoints of its
 * top, right, bottom and left edges to the shape path, in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	/// <summary>
	/// Draws a rhomb whose vertices are the edge midpoints of its rectangle.
	/// </summary>
	internal class RhombShape : PathShape
	{
		public RhombShape(RhombParameters aoShapeParameters) : base(aoShapeParameters) {}
        
		protected override void PrepareShape()
		{
			RhombParameters oParams = m_oShapeParameters as RhombParameters;
			// Any other parameter type leaves the path empty.
			if(oParams != null)
			{
				Point[] oPath = new Point[4];

				Rectangle oRectangle = oParams.Rectangle;
				// Midpoints round half to even: Left 1 and Right 10 give 1 + Math.Round(4.5) = 5.
				int iCenterX = oRectangle.Left + (int)Math.Round((oRectangle.Right - oRectangle.Left) / 2.0);
				int iCenterY = oRectangle.Top + (int)Math.Round((oRectangle.Bottom - oRectangle.Top) / 2.0);
				oPath[0] = new Point(iCenterX, oRectangle.Top);
				oPath[1] = new Point(oRectangle.Right, iCenterY);
				oPath[2] = new Point(iCenterX, oRectangle.Bottom);
				oPath[3] = new Point(oRectangle.Left, iCenterY);

				m_oShapePath.AddRange(oPath);
			}
		}
	}
}
