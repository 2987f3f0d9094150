/*
 * Stores funnel layout settings, namely a funnel type, trunk width and height, and a minimum
 * height, as registered properties of a layout component. The constructor registers each with its
 * type and default (0, Width, 7, 7), and each property casts the result of GetValue back to that
 * type and writes through SetValue. The component always uses the funnel element name for XML.
 */
using System;

namespace Cylarel.Chart.CF.Layout
{
    public class Funnel : BaseLayoutComponent
    {
        public Funnel(BaseLayoutComponent parent)
            : base(parent)
        {
            // The types registered here are the ones the property getters cast to, so a getter's
            // cast must match the type given to RegisterProperty.
            RegisterProperty(FunnelArgs.OptionMinHeight, typeof(int), 0);
            RegisterProperty(FunnelArgs.OptionType, typeof(FunnelType), FunnelType.Width); // 0 - Width, 1 - Height
            RegisterProperty(FunnelArgs.OptionTrunkWidth, typeof(int), 7);
            RegisterProperty(FunnelArgs.OptionTrunkHeight, typeof(int), 7);
        }

        internal override string XmlElementName
        {
            get { return FunnelArgs.Elem_Funnel; }
        }

        public FunnelType Type
        {
            get
            {
                return (FunnelType)GetValue(FunnelArgs.OptionType);
            }
            set
            {
                SetValue(FunnelArgs.OptionType, value);
            }
        }

        public int TrunkWidth
        {
            get
            {
                return (int)GetValue(FunnelArgs.OptionTrunkWidth);
            }
            set
            {
                SetValue(FunnelArgs.OptionTrunkWidth, value);
            }
        }

        public int TrunkHeight
        {
            get
            {
                return (int)GetValue(FunnelArgs.OptionTrunkHeight);
            }
            set
            {
                SetValue(FunnelArgs.OptionTrunkHeight, value);
            }
        }

        public int MinHeight
        {
            get
            {
                return (int)GetValue(FunnelArgs.OptionMinHeight);
            }
            set
            {
                SetValue(FunnelArgs.OptionMinHeight, value);
            }
        }
    }
}
