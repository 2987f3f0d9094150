/*
 * Extends the fill settings with two integer radii, RadiusX and RadiusY, stored as registered
 * properties that default to 0. The caller always supplies the XML element name.
 */
namespace Cylarel.Chart.CF.Layout
{
    public class RectangularArea : Fill
    {
        public RectangularArea(BaseLayoutComponent oParent, string sXmlElementName)
            : base(oParent, sXmlElementName)
        {
            this.RegisterProperty("RadiusX", typeof(int), 0);
            this.RegisterProperty("RadiusY", typeof(int), 0);
        }

        public int RadiusX
        {
            get { return (int)this.GetValue("RadiusX"); }
            set { this.SetValue("RadiusX", value); }
        }

        public int RadiusY
        {
            get { return (int)this.GetValue("RadiusY"); }
            set { this.SetValue("RadiusY", value); }
        }
    }
}
