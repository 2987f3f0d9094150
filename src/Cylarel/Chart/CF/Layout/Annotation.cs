/*
 * A formatted, filled text area written under the "annotation" element, with a child Location that
 * the property looks up again by key.
 */
namespace Cylarel.Chart.CF.Layout
{
    public class Annotation : FormattedData
    {
        public Annotation(BaseLayoutComponent parent)
            : base(parent, "annotation")
        {
            this.RegisterChild("Location", new Location(this, "location"));
        }

        public Location Location
        {
            get { return (Location)this.GetChild("Location"); }
        }
    }
}
