using System;

namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// Layout settings for a doughnut chart. The stored property is named "Radius" with a default
    /// of 50, and MinAngle defaults to 0.
    /// </summary>
    public class Doughnut : BaseLayoutComponent
    {
        public Doughnut(BaseLayoutComponent parent)
            : base(parent)
        {
            this.RegisterProperty("Radius", typeof(int), 50);
            this.RegisterProperty("MinAngle", typeof(double), 0d);
        }

        internal override String XmlElementName
        {
            get { return "doughnut"; }
        }

        /// <summary>
        /// The value is stored under "Radius" as an int, so a set value loses its fraction.
        /// </summary>
        public double InnerRadius
        {
            get { return (int)this.GetValue("Radius"); }
            set { this.SetValue("Radius", (int)value); }
        }

        public double MinAngle
        {
            get { return (double)this.GetValue("MinAngle"); }
            set { this.SetValue("MinAngle", value); }
        }
    }
}
