using System.Drawing;
using Cylarel.Chart.CF.Layout;
namespace Cylarel.Chart.CF.Shapes
{
    /// <summary>
    /// Represents shape parameters for Rhomb shape
    /// </summary>
    internal class RhombParameters : ShapeParameters
    {
        #region Declarations
        /// <summary>
        /// Maximum rectangle for rhomb shape
        /// </summary>
#pragma warning disable IDE1006 // Naming rule violation
        private System.Drawing.Rectangle m_oRectangle;
#pragma warning restore IDE1006
        #endregion
        #region Constructor
        /// <summary>
        /// Constructs a new instance of rhomb parameters
        /// </summary>
        /// <param name="aoRectangle">Maximum rectangle for rhomb shape</param>
        public RhombParameters(System.Drawing.Rectangle aoRectangle)
          : base(ShapeType.Rhomb)
        {
            // The rectangle is kept as given; the diamond's corners are taken from it when it is
            // drawn.
            m_oRectangle = aoRectangle;
        }
        #endregion
        /// <summary>
        /// Gets a rectangle of the shape
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return m_oRectangle;
            }
        }


        /// <summary>
        /// Standard overridden method for the parameters
        /// </summary>
        /// <param name="aoFill">Fill of the shape</param>
        public override void Adjust(Fill aoFill)
        {

        }

    }

}
