/*
 * Declares three interaction kinds and the contract for an axis region. The contract exposes the
 * region's size, largest label size, tick counts, shift and length, and maps a value range to a
 * rectangle.
 */
using System.Drawing;

using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.Regions
{
    internal enum GetRegionMode
    {
        Tooltip,
        ContextMenu,
        LeftClick
    }

    internal interface IAxisRegion
    {
        Size Size
        {
            get;
            set;
        }

        Size MaxLabelSize
        {
            get;
        }

        AxisDecoration Axis
        {
            get;
        }

        int MajorTicks
        {
            get;
        }

        int MinorTicks
        {
            get;
        }

        int TickShift
        {
            get;
        }

        double TickLength
        {
            get;
        }

        /// <summary>
        /// Returns the rectangle within aoArea that covers the values from adMin to adMax along
        /// this axis.
        /// </summary>
        Rectangle GetBandRectangle(Rectangle aoArea, double adMin, double adMax);
    }
}
