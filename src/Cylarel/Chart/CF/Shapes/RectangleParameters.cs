using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Shapes
{
    /// <summary>
    /// Represents shape parameters for Rectangle shape
    /// </summary>
    internal class RectangleParameters : ShapeParameters
    {
        /// <summary>
        /// Left top corner index in <see cref="this[int]"/>
        /// </summary>
        public const int LEFT_TOP = 0;
        /// <summary>
        /// Right top corner index in <see cref="this[int]"/>
        /// </summary>
        public const int RIGHT_TOP = 1;
        /// <summary>
        /// Right bottom corner index in <see cref="this[int]"/>
        /// </summary>
        public const int RIGHT_BOTTOM = 2;
        /// <summary>
        /// Left bottom corner index in <see cref="this[int]"/>
        /// </summary>
        public const int LEFT_BOTTOM = 3;

#pragma warning disable IDE1006 // Naming rule violation
        private System.Drawing.Rectangle m_oRectangle;
#pragma warning restore IDE1006

        /// <summary>
        /// Radii of ellipse arcs for rectangles and trapezoid corners
        /// </summary>
        private Point[] m_oaCorners = new Point[]{
      new Point(0,0), 
      new Point(0,0), 
      new Point(0,0), 
      new Point(0,0)};

        #region Constructor
        /// <summary>
        /// Constructs a new instance of rectangle parameters
        /// </summary>
        /// <param name="aoRectangle">Rectangle for the shape</param>
        public RectangleParameters(Rectangle aoRectangle)
          : base(ShapeType.Rectangle)
        {
            m_oRectangle = aoRectangle;
        }

        /// <summary>
        /// Constructs a new instance of rectangle or trapezoid parameters
        /// </summary>
        /// <param name="aoRectangle">Rectangle for the shape</param>
        /// <param name="aiRadiusX">Radiud dX of ellipse arcs at the angles</param>
        /// <param name="aiRadiusY">Radiud dY of ellipse arcs at the angles</param>
        public RectangleParameters(Rectangle aoRectangle,
          int aiRadiusX, int aiRadiusY)
          : this(aoRectangle)
        {
            // Every corner gets the same radii; the indexer only reads them back.
            for (int i = 0; i < m_oaCorners.Length; i++)
            {
                m_oaCorners[i].X = aiRadiusX;
                m_oaCorners[i].Y = aiRadiusY;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// gets a rectangle of the shape
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return m_oRectangle;
            }
        }

        /// <summary>
        /// Indicates whether shape has at least one rounded corner
        /// </summary>
        public bool HasRoundedCorner
        {
            get
            {
                bool lbReturn = false;
                foreach (Point loPoint in m_oaCorners)
                {
                    // A corner counts as rounded only when both radii are non-zero; a zero on
                    // either axis leaves it square.
                    if (loPoint.X != 0 && loPoint.Y != 0)
                    {
                        lbReturn = true;
                        break;
                    }
                }
                return lbReturn;
            }
        }
        #endregion

        #region Read-only accessors
        /// <summary>
        /// Gets a point used in corner ellipse arc of rectangle or trapezoid
        /// </summary>
        /// <param name="aiCornerIndex">Corner index, should be <see cref="LEFT_TOP"/>, <see cref="RIGHT_TOP"/>,
        /// <see cref="RIGHT_BOTTOM"/> or <see cref="LEFT_BOTTOM"/></param>
        /// <returns>Point for the </returns>
        public Point this[int aiCornerIndex]
        {
            get
            {
                // Only the four corner constants 0 to 3 are valid.
                if (aiCornerIndex < 0 || aiCornerIndex > 3)
                {
                    throw new ArgumentOutOfRangeException("aiCornerIndex");
                }
                return m_oaCorners[aiCornerIndex];
            }
        }
        #endregion

        /// <summary>
        /// Standard overridden method for the parameters
        /// </summary>
        /// <param name="aoFill">Fill of the shape</param>
        public override void Adjust(Fill aoFill)
        {
            // Moves the rectangle inward by half the border width on each side, so a border drawn
            // centred on the edge stays inside the original bounds. With an odd width, e.g. 3, the
            // offset is 1 but the size shrinks by 3.
            m_oRectangle.X += aoFill.BorderWidth / 2;
            m_oRectangle.Y += aoFill.BorderWidth / 2;
            m_oRectangle.Width -= aoFill.BorderWidth;
            m_oRectangle.Height -= aoFill.BorderWidth;
        }
    }
}
