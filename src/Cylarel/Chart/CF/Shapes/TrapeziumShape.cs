/*
 * Builds the outline of a trapezium as a closed list of points in m_oShapePath, optionally with a
 * rectangular trunk on its narrow side. The wide side spans the whole Rectangle, and the narrow
 * side is LowSide wide and centred. Reverse puts the wide side on top; otherwise it is at the
 * bottom. With ShowTrunk, the path detours around the TrunkRect's far corners between the ends of
 * the narrow side.
 */
using System;



using System.Drawing;


namespace Cylarel.Chart.CF.Shapes
{
    /// <summary>
    /// Represents a trapezium shape region that can be used, if required, to draw frustum or inverted frustum.
    /// </summary>
    internal class TrapeziumShape : PathShape
    {
        #region ' Constructors '

        /// <summary>
        /// Prepares a new instance of <see cref="TrapeziumShape"/>.
        /// </summary>
        /// <param name="aoShapeParameters">Shape parameters.</param>
        public TrapeziumShape(TrapeziumParameters aoShapeParameters)
            : base(aoShapeParameters)
        {
        }
        #endregion

        #region ' Public Overrides '

        /// <summary>
        /// Nothing is added when the parameters are not TrapeziumParameters. Each path ends on its
        /// first point so the outline is closed.
        /// </summary>
        protected override void PrepareShape()
        {
            TrapeziumParameters oParameters = m_oShapeParameters as TrapeziumParameters;
            if (oParameters != null)
            {
                double dInset;

                // With a trunk, a rectangle of zero or negative height adds no points; the branch
                // without a trunk has no such check.
                if (oParameters.ShowTrunk)
                {
                    if (oParameters.Rectangle.Height > 0)
                    {
                        // The inset is how far each end of the narrow side sits in from the wide
                        // side's ends. Width 100 and LowSide 40 give 30, so the narrow side runs
                        // from Left+30 to Right-30. The inset is truncated when used, so width 101
                        // also gives 30 and a narrow side 41 wide.
                        dInset = (oParameters.Rectangle.Width - oParameters.LowSide) / 2d;

                        if (oParameters.Reverse)
                        {
                            // With Reverse, the wide side is on top. The path runs along the top
                            // edge, down to the narrow side's right end, across the trunk's bottom
                            // edge from right to left, up to the narrow side's left end and back
                            // to the start.
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Top));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Right, oParameters.Rectangle.Top));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Right - (int)dInset, oParameters.Rectangle.Bottom));
                            m_oShapePath.Add(new Point(oParameters.TrunkRect.Right, oParameters.TrunkRect.Bottom));
                            m_oShapePath.Add(new Point(oParameters.TrunkRect.Left, oParameters.TrunkRect.Bottom));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left + (int)dInset, oParameters.Rectangle.Bottom));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Top));
                        }
                        else
                        {
                            // Upright, the path runs along the bottom edge, up to the right end of
                            // the narrow top, across the trunk's top edge and back down to the
                            // start.
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Bottom));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Right, oParameters.Rectangle.Bottom));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Right - (int)dInset, oParameters.Rectangle.Top));
                            m_oShapePath.Add(new Point(oParameters.TrunkRect.Right, oParameters.TrunkRect.Top));
                            m_oShapePath.Add(new Point(oParameters.TrunkRect.Left, oParameters.TrunkRect.Top));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left + (int)dInset, oParameters.Rectangle.Top));
                            m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Bottom));
                        }
                    }
                }
                else
                {
                    dInset = (oParameters.Rectangle.Width - oParameters.LowSide) / 2d;
                    
                    if (oParameters.Reverse)
                    {
                        // Without a trunk there are four corners: the wide top edge, the narrow
                        // bottom edge, then the start again.
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Top));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Right, oParameters.Rectangle.Top));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Right - (int)dInset, oParameters.Rectangle.Bottom));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left + (int)dInset, oParameters.Rectangle.Bottom));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Top));

                    }
                    else
                    {
                        // Upright, the path runs along the wide bottom edge and back along the
                        // narrow top edge.
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Bottom));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Right, oParameters.Rectangle.Bottom));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Right - (int)dInset, oParameters.Rectangle.Top));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left + (int)dInset, oParameters.Rectangle.Top));
                        m_oShapePath.Add(new Point(oParameters.Rectangle.Left, oParameters.Rectangle.Bottom));
                    }
                }
            }
        }
        #endregion
    }

}
