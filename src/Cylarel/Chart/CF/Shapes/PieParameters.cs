using System.Drawing;

using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Shapes
{
    /// <summary>
    /// Holds the centre, radii and start and end angles of a pie slice.
    /// </summary>
    internal class PieParameters : ShapeParameters
    {
        Point m_oCenter;
        double m_dRadius;
        double m_dInnerRadius;
        double m_dStart;
        double m_dEnd;

        #region ' Constructors '

        public PieParameters(Point aoCenter, double adRadius, double adStart, double adEnd)
            : base(ShapeType.Pie)
        {
            m_oCenter = aoCenter;
            m_dRadius = adRadius;
            m_dStart = adStart;
            m_dEnd = adEnd;
        }

        /// <summary>
        /// An InnerRadius left at zero by the shorter constructor means no hole.
        /// </summary>
        public PieParameters(Point aoCenter, double adRadius, double adInnerRadius, double adStart, double adEnd)
            : this(aoCenter, adRadius, adStart, adEnd)
        {
            m_dInnerRadius = adInnerRadius;
        }
        #endregion

        #region ' Public Members '

        public Point Center
        {
            get { return m_oCenter; }
        }

        public double Radius
        {
            get { return m_dRadius; }
        }

        public double InnerRadius
        {
            get { return m_dInnerRadius; }
        }

        public double Start
        {
            get { return m_dStart; }
        }

        public double End
        {
            get { return m_dEnd; }
        }
        #endregion

        #region ' Overrides '
        /// <summary>
        /// Shrinks the pie so that its border stays inside the original circle; the centre stays,
        /// and width 4 cuts the radius by 4.
        /// </summary>
        public override void Adjust(Fill aoFill)
        {
            m_dRadius -= aoFill.BorderWidth;
        }
        #endregion
    }

}
