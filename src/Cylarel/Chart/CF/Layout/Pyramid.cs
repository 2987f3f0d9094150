/*
 * Holds pyramid-specific layout settings as registered properties of a layout component. The
 * constructor registers MinHeight as a double with a default of 0. The property reads and writes
 * it through the base value store, casting the stored object back to double.
 */
using Cylarel.Licensing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.Layout
{
	public class Pyramid : BaseLayoutComponent
	{
		#region Static
		internal override string XmlElementName
		{
			get { return ResourceStrings.PyramidElement; }
		}
		#endregion

		#region Constructor
		public Pyramid ( BaseLayoutComponent aoParent ) : base(aoParent)
		{
			this.RegisterProperty(ResourceStrings.PyramidMinHeightAttribute,typeof(double),0d);
		}
		#endregion
		
		#region Public Properties
		public double MinHeight
		{
			get { return (double)base.GetValue(ResourceStrings.PyramidMinHeightAttribute); }
			set { base.SetValue(ResourceStrings.PyramidMinHeightAttribute, value); }
		}
		#endregion
	}
}
