/*
 * A Label with a numeric Min and Max range. Both start as NaN, so the band counts as unset until
 * both ends are given.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace Cylarel.Chart.CF.Layout
{
	public class Band : Label
	{
        public Band(BaseLayoutComponent parent) : base(parent, ResourceStrings.BandElementName)
        {
            // Register, get and set use separate resource keys, which must name the same property
            // for these NaN defaults to be read back.
            this.RegisterProperty(ResourceStrings.MinRegister, typeof(double), double.NaN);
            this.RegisterProperty(ResourceStrings.MaxRegister, typeof(double), double.NaN);
        }

        #region Public properties

        public double Min
        {
            get { return (double) this.GetValue(ResourceStrings.MinGet); }
            set { this.SetValue(ResourceStrings.MinSet, value); }
        }

        public double Max
        {
            get { return (double) this.GetValue(ResourceStrings.MaxGet); }
            set { this.SetValue(ResourceStrings.MaxSet, value); }
        }

        internal bool IsSpecific
        {
            get { 
                    // False while either end is still NaN, for example after only Min has been
                    // set.
                    return (!double.IsNaN(this.Min) && !double.IsNaN(this.Max)); 
                }
        }

        #endregion Public properties
	}
}
