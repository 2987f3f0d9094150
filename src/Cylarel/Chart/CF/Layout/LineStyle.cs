using System.Drawing;

namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// Defaults are a transparent colour, thickness 1 and a solid dash.
    /// </summary>
    public class LineStyle : BaseLayoutComponent
    {
        /// <summary>The XML element name of a value axis's zero line.</summary>
        internal const string ZERO_LINE_STYLE = "ZeroLine";

        // Fields
        protected string m_sXmlElementName = ResourceStrings.wj;

        public LineStyle(BaseLayoutComponent parent) :
            base(parent)
        {
            this.RegisterProperty(ResourceStrings.wk, typeof(Color), Color.Transparent);
            this.RegisterProperty(ResourceStrings.wl, typeof(int), 1);
            this.RegisterProperty(ResourceStrings.wm, typeof(System.Drawing.Drawing2D.DashStyle), System.Drawing.Drawing2D.DashStyle.Solid);
        }
        public LineStyle(BaseLayoutComponent parent, string elementName) :
            this(parent)
        {
            m_sXmlElementName = elementName;
        }

        // Properties
        internal override string XmlElementName
        {
            get { return m_sXmlElementName; }
        }
        public Color Color
        {
            get { return (Color)GetValue(ResourceStrings.wn); }
            set { SetValue(ResourceStrings.wo, value); }
        }
        public int Thickness
        {
            get { return (int)GetValue(ResourceStrings.wp); }
            set { SetValue(ResourceStrings.wq, value); }
        }
        public System.Drawing.Drawing2D.DashStyle DashStyle
        {
            get { return (System.Drawing.Drawing2D.DashStyle)GetValue(ResourceStrings.wr); }
            set { SetValue(ResourceStrings.ws, value); }
        }
    }
}
