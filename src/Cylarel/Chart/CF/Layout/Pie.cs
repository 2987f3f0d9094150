/*
 * Pie chart settings with a single double MinAngle, 0 by default, kept in the base property table
 * and written under the pie element name.
 */
using System.Runtime.Serialization.Formatters.Binary;
namespace Cylarel.Chart.CF.Layout
{
	public class Pie : BaseLayoutComponent
	{
        public Pie(BaseLayoutComponent parent) : base(parent)
        {
            this.RegisterProperty(ResourceStrings.MinAngleRegister, typeof(double), 0d);
        }

        internal override string XmlElementName
        {
            get {
                return ResourceStrings.PieElementName;
            }
        }

        public double MinAngle
        {
            get { return (double) this.GetValue(ResourceStrings.MinAngleGet); }
            set { this.SetValue(ResourceStrings.MinAngleSet, value); }
        }
	}
}
