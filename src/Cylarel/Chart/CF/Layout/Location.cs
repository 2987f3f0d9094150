/*
 * Describes a point by two integers, each read according to its own length type. A value can be a
 * percentage of a reference size, an index used to find a chart region in Bound mode, or a value
 * used as is for the other types. GetLocation resolves the point against a rectangle and returns
 * absolute coordinates. ResolveChartLocation resolves it against a chart area and returns
 * coordinates relative to the area's location.
 */
using System.Drawing;

namespace Cylarel.Chart.CF.Layout
{
    public class Location : BaseLayoutComponent
    {
        /// <summary>
        /// Replaced by the two-argument constructor after the properties are registered.
        /// </summary>
        protected string m_sXmlElementName = "point";

        public Location(BaseLayoutComponent oParent)
            : base(oParent)
        {
            this.RegisterProperty("TypeX", typeof(LengthType), LengthType.Percentage);
            this.RegisterProperty("X", typeof(int), 0);
            this.RegisterProperty("TypeY", typeof(LengthType), LengthType.Percentage);
            this.RegisterProperty("Y", typeof(int), 0);
        }

        public Location(BaseLayoutComponent oParent, string sXmlElementName)
            : this(oParent)
        {
            this.m_sXmlElementName = sXmlElementName;
        }

        internal override string XmlElementName
        {
            get { return m_sXmlElementName; }
        }

        public LengthType TypeX
        {
            get { return (LengthType)this.GetValue("TypeX"); }
            set { this.SetValue("TypeX", value); }
        }

        public int X
        {
            get { return (int)this.GetValue("X"); }
            set { this.SetValue("X", value); }
        }

        public LengthType TypeY
        {
            get { return (LengthType)this.GetValue("TypeY"); }
            set { this.SetValue("TypeY", value); }
        }

        public int Y
        {
            get { return (int)this.GetValue("Y"); }
            set { this.SetValue("Y", value); }
        }

        public Point GetLocation(Rectangle rc)
        {
            int x = this.X;
            int y = this.Y;

            // Integer arithmetic truncates. Example: X = 25 on a rectangle at X 10 with width 200
            // gives 25 * 200 / 100 = 50, so the result X is 60, while 33% of a width of 10 gives
            // 3.
            if (this.TypeX == LengthType.Percentage)
                x = x * rc.Width / 100;
            if (this.TypeY == LengthType.Percentage)
                y = y * rc.Height / 100;

            return new Point(rc.X + x, rc.Y + y);
        }

        internal Point ResolveChartLocation(ChartArea area)
        {
            int x = this.X;
            int y = this.Y;

            ChartRegion region = null;
            // In Bound mode, X and Y are not lengths: X selects a category, Y selects a series,
            // and the point comes from the location of the region found for that pair.
            if (this.TypeX == LengthType.Bound || this.TypeY == LengthType.Bound)
            {
                try
                {
                    // Both indexes are used even if only one axis is Bound, and an invalid index
                    // or a lookup failure leaves region null.
                    Category category = area.Chart.CategoryList[x];
                    Series series = area.Chart.SeriesList[y];

                    // At a minumun a category and a series need to exist to locate
                    // position relative to another row's or column's data point
                    region = area.FindRegion(category, series);
                }
                catch { }
            }

            // For Bound, the value becomes the region's offset from the area. If no region was
            // found, it becomes 0, which is the area's own origin.
            if (this.TypeX == LengthType.Percentage)
                x = x * area.Size.Width / 100;
            else if (this.TypeX == LengthType.Bound)
                if (region != null)
                    x = region.Location.X - area.Location.X;
                else
                    x = 0;

            if (this.TypeY == LengthType.Percentage)
                y = y * area.Size.Height / 100;
            else if (this.TypeY == LengthType.Bound)
                if (region != null)
                    y = region.Location.Y - area.Location.Y;
                else
                    y = 0;

            // Unlike GetLocation, the area's location is not added back, so the point stays
            // relative to the area.
            return new Point(x, y);
        }
    }
}
