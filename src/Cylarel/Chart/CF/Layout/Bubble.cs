/*
 * Layout settings for bubble charts: a minimum and maximum radius, kept in the base property table
 * with defaults 4 and 12 and written under the bubble element name.
 */
using System.Runtime.Serialization.Formatters.Binary;
namespace Cylarel.Chart.CF.Layout
{
	public class Bubble : BaseLayoutComponent
	{
        public Bubble(BaseLayoutComponent parent) : base(parent)
        {
            // The getters cast to int, so any value stored under these names must be an int.
            this.RegisterProperty(ResourceStrings.MinRadiusRegister, typeof(int), 4);
            this.RegisterProperty(ResourceStrings.MaxRadiusRegister, typeof(int), 12);
        }

        internal override string XmlElementName
        {
            get { return ResourceStrings.BubbleElementName; }
        }
        
        public int MinRadius
        {
            get { return (int) this.GetValue(ResourceStrings.MinRadiusGet); }
            set { this.SetValue(ResourceStrings.MinRadiusSet, value); }
        }

        public int MaxRadius
        {
            get { return (int) this.GetValue(ResourceStrings.MaxRadiusGet); }
            set { this.SetValue(ResourceStrings.MaxRadiusSet, value); }
        }

	}
}
