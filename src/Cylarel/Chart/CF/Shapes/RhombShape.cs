using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	/// <summary>
	/// RhombShape class
	/// </summary>
	internal class RhombShape : PathShape
	{
		public RhombShape(RhombParameters aoShapeParameters) : base(aoShapeParameters) {}
        
		/// <summary>
		/// Vertices are the edge midpoints, clockwise from the top. A rectangle at 0,0 of size 10 x
		/// 6 gives (5,0), (10,3), (5,6), (0,3).
		/// </summary>
		protected override void PrepareShape()
		{
			RhombParameters rp = m_oShapeParameters as RhombParameters;
			if(rp != null)
			{
				Point[] points = new Point[4];

				Rectangle rc = rp.Rectangle;
				int dx = rc.Left + (int)Math.Round((double)(rc.Right - rc.Left) / 2.0);
				int dy = rc.Top + (int)Math.Round((double)(rc.Bottom - rc.Top) / 2.0);
				points[0] = new Point(dx, rc.Top);
				points[1] = new Point(rc.Right, dy);
				points[2] = new Point(dx, rc.Bottom);
				points[3] = new Point(rc.Left, dy);

				m_oShapePath.AddRange(points);
			}
		}
	}
}
