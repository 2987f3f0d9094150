/*
 * Holds settings written under the "stepline" element: whether data points are shown, whether they
 * are transparent, the line thickness and the dash style. Each property reads or writes a
 * registered value, so the defaults come from the constructor.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Layout
{
    public class StepLine : BaseLayoutComponent
    {
        public StepLine(BaseLayoutComponent parent)
            : base(parent)
        {
            // Defaults: data points shown and transparent, thickness 1, and a solid dash style.
            this.RegisterProperty("ShowDataPoints", typeof(bool), true);
            this.RegisterProperty("TransparentDataPoints", typeof(bool), true);
            this.RegisterProperty("Thickness", typeof(int), 1);
            this.RegisterProperty("DashStyle", typeof(DashStyle), DashStyle.Solid);
        }

        internal override string XmlElementName
        {
            get { return "stepline"; }
        }

        public bool ShowDataPoints
        {
            get { return (bool)this.GetValue("ShowDataPoints"); }
            set { this.SetValue("ShowDataPoints", value); }
        }

        public bool TransparentDataPoints
        {
            get { return (bool)this.GetValue("TransparentDataPoints"); }
            set { this.SetValue("TransparentDataPoints", value); }
        }

        public int Thickness
        {
            get { return (int)this.GetValue("Thickness"); }
            set { this.SetValue("Thickness", value); }
        }

        public DashStyle DashStyle
        {
            get { return (DashStyle)this.GetValue("DashStyle"); }
            set { this.SetValue("DashStyle", value); }
        }
    }
}
