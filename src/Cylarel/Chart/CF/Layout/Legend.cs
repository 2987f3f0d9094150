/*
 * Legend settings: it registers a placement (default None), row and column counts (default 0) and
 * a child Location, and exposes them as typed properties.
 */
namespace Cylarel.Chart.CF.Layout
{
    public class Legend : FormattedData
    {
        public Legend(BaseLayoutComponent parent) : base(parent, ResourceStrings.akh)
        {
            this.RegisterProperty(ResourceStrings.aki, typeof(LegendPlacement), LegendPlacement.None);
            this.RegisterProperty(ResourceStrings.akj, typeof(int), 0);
            this.RegisterProperty(ResourceStrings.akk, typeof(int), 0);
            this.RegisterChild(ResourceStrings.akl, new Location(this, ResourceStrings.akm));
        }

        // Properties
        public LegendPlacement Placement
        {
            get { return (LegendPlacement)GetValue(ResourceStrings.akn); }
            set { SetValue(ResourceStrings.ako, value); }
        }
        /// <summary>
        /// Zero here, as for Columns, lets LegendLayout derive the count from the series and the
        /// placement.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(ResourceStrings.akp); }
            set { SetValue(ResourceStrings.akq, value); }
        }
        public int Columns
        {
            get { return (int)GetValue(ResourceStrings.akr); }
            set { SetValue(ResourceStrings.aks, value); }
        }
        public Location Location
        {
            get { return (Location)GetChild(ResourceStrings.akt); }
        }
    }
}
