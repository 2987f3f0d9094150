/*
 * Builds the outline of a pie slice or ring segment as a list of points. The outer arc is joined
 * through the centre for a wedge, or through the inner arc for a ring. When the sweep is a whole
 * multiple of 360 degrees, no joining points are added, which leaves a full circle or full ring.
 */
using System.Collections.Generic;
using System.Drawing;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Layout;
using System.Windows.Forms;
using Cylarel.Chart.CF.Toolkit;

namespace Cylarel.Chart.CF.Shapes
{
    /// <summary>
    /// Represents the arc for pie chart
    /// </summary>
    internal class PieShape : PathShape
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the arc for pie chart
        /// </summary>
        /// <param name="aoShapeParameters">Parameters of the shape</param>
        public PieShape(PieParameters aoShapeParameters)
          : base(aoShapeParameters)
        {

        }
        #endregion

        /// <summary>
        /// Standard overridden method of filling the shape path
        /// </summary>
        protected override void PrepareShape()
        {

            PieParameters pieParams = m_oShapeParameters as PieParameters;
            // If the parameters are not PieParameters, the path is left empty.
            if (pieParams != null)
            {
                List<Point> ellipsePoints = GetEllipseArc(pieParams.Center,
                  new Point((int)pieParams.Radius, (int)pieParams.Radius),
                  pieParams.Start, pieParams.End - pieParams.Start, 50);

                List<Point> innerEllipsePoints = null;
                if (pieParams.InnerRadius > 0)
                {
                    innerEllipsePoints = GetEllipseArc(pieParams.Center,
                       new Point((int)pieParams.InnerRadius, (int)pieParams.InnerRadius),
                       pieParams.Start, pieParams.End - pieParams.Start, 50);
                }

                // A sweep of 90 (start 30, end 120) is partial and gets the joining points; start
                // 0, end 360 leaves remainder 0 and gets none.
                if ((pieParams.End - pieParams.Start) % 360d != 0)
                {
                    // A ring's outline starts at the inner arc's first point, a wedge's at the
                    // centre.
                    if (pieParams.InnerRadius > 0)
                    {
                        m_oShapePath.Add(innerEllipsePoints[0]);
                    }
                    else
                    {
                        m_oShapePath.Add(pieParams.Center);
                    }
                }

                foreach (Point loPoint in ellipsePoints)
                {
                    m_oShapePath.Add(loPoint);
                }

                ellipsePoints.Clear();

                // Joins the end of the outer arc back inward, to the inner arc's last point or to
                // the centre.
                if ((pieParams.End - pieParams.Start) % 360d != 0)
                {
                    if (pieParams.InnerRadius > 0)
                    {
                        m_oShapePath.Add(innerEllipsePoints[innerEllipsePoints.Count - 1]);
                    }
                    else
                    {
                        m_oShapePath.Add(pieParams.Center);
                    }
                }
                if (pieParams.InnerRadius > 0)
                {
                    // Adds the inner arc in reverse so the outline runs back toward its start. The
                    // index goes from Count-2 down to 1, skipping both inner endpoints, which a
                    // partial ring already added as joins.
                    for (int i = innerEllipsePoints.Count - 2; i > 0; i--)
                    {
                        m_oShapePath.Add(innerEllipsePoints[i]);
                    }
                }
            }
        }
    }
}
