namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// Rectangular area holding the title list and the footer list.
    /// </summary>
    public class ControlLayout : RectangularArea
    {
        /// <summary>
        /// The children are registered under one set of constants and looked up by Titles and
        /// Footers under another set of equal value.
        /// </summary>
        public ControlLayout(BaseLayoutComponent oParent)
            : base(oParent, ResourceStrings.yw)
        {
            RegisterChild(ResourceStrings.yx, new TitleList(this, ResourceStrings.yy));
            RegisterChild(ResourceStrings.yz, new TitleList(this, ResourceStrings.za));
        }

        public TitleList Titles
        {
            get { return (TitleList)GetChild(ResourceStrings.zb); }
        }

        public TitleList Footers
        {
            get { return (TitleList)GetChild(ResourceStrings.zc); }
        }
    }
}
