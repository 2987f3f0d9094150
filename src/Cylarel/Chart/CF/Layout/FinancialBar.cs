/*
 * Settings for the bar form of financial charts. It adds a Color, green by default, and an int
 * Thickness, 1 by default, to the series mapping inherited from FinancialBase.
 */
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using Cylarel.Chart.CF.Data;
namespace Cylarel.Chart.CF.Layout
{
	public class FinancialBar : FinancialBase
	{
        /// <summary>
        /// The element name passed up replaces FinancialBase's default name.
        /// </summary>
        public FinancialBar(BaseLayoutComponent parent) : base(parent, ResourceStrings.FinancialBarElementName)
        {
            this.RegisterProperty(ResourceStrings.ColorRegister, typeof(Color), Color.Green);
            this.RegisterProperty(ResourceStrings.ThicknessRegister, typeof(int), 1);
        }

        public Color Color
        {
            get { return (Color) this.GetValue(ResourceStrings.ColorGet); }
            set { this.SetValue(ResourceStrings.ColorSet, value); }
        }

        public int Thickness
        {
            get { return (int)this.GetValue(ResourceStrings.ThicknessGet); }
            set { this.SetValue(ResourceStrings.ThicknessSet, value); }
        }

	}
}
