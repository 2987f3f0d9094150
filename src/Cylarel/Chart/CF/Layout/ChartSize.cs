/*
 * Keeps a chart's width and height, each with its own length type, as registered properties of a
 * layout component, and turns them into a concrete Size. The constructor registers all four with
 * defaults of 100 percent, and each accessor casts the result of GetValue back to its registered
 * type and writes through SetValue. GetSize scales percentage dimensions against a given rectangle
 * and passes the other types through unchanged. A second constructor lets the same settings be
 * stored under a different XML element name.
 */
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Util;

namespace Cylarel.Chart.CF.Layout
{
    public class ChartSize : BaseLayoutComponent
	{
        /// <summary>
        /// Default element name, replaced only by the two-argument constructor.
        /// </summary>
        protected string m_sXmlElementName = ChartSizeArgs.Elem_Size;

		public ChartSize( BaseLayoutComponent parent ) : base( parent )
		{
            RegisterProperty(ChartSizeArgs.OptionWidthType, typeof(LengthType), LengthType.Percentage);
            RegisterProperty(ChartSizeArgs.OptionWidth, typeof(int), 100);
            RegisterProperty(ChartSizeArgs.OptionHeightType, typeof(LengthType), LengthType.Percentage);
            RegisterProperty(ChartSizeArgs.OptionHeight, typeof(int), 100);
		}

        /// <summary>
        /// Chains to the one-argument constructor, so the four properties and their defaults are
        /// registered before the element name is swapped.
        /// </summary>
        public ChartSize(BaseLayoutComponent parent, string xmlElementName)
            : this(parent)
        {
            m_sXmlElementName = xmlElementName;
        }

		internal override string XmlElementName
		{
            get { return m_sXmlElementName; }
		}

        public LengthType WidthType
        {
            get
            {
                return (LengthType)GetValue(ChartSizeArgs.OptionWidthType);
            }
            set
            {
                SetValue(ChartSizeArgs.OptionWidthType, value);
            }
        }

        public int Width
        {
            get
            {
                return (int)GetValue(ChartSizeArgs.OptionWidth);
            }
            set
            {
                SetValue(ChartSizeArgs.OptionWidth, value);
            }
        }

        public LengthType HeightType
        {
            get
            {
                return (LengthType)GetValue(ChartSizeArgs.OptionHeightType);
            }
            set
            {
                SetValue(ChartSizeArgs.OptionHeightType, value);
            }
        }

        public int Height
        {
            get
            {
                return (int)GetValue(ChartSizeArgs.OptionHeight);
            }
            set
            {
                SetValue(ChartSizeArgs.OptionHeight, value);
            }
        }

        /// <summary>
        /// Percentage values multiply before dividing, so integer division truncates only once:
        /// Width 33 of a 301-wide rectangle gives 33 * 301 / 100 = 9933 / 100 = 99. Any other
        /// length type returns the stored number as-is and ignores the rectangle.
        /// </summary>
        public Size GetSize(Rectangle rectangle)
        {
            int width = Width, height = Height;
            if (WidthType == LengthType.Percentage)
                width = width * rectangle.Width / 100;
            if (HeightType == LengthType.Percentage)
                height = height * rectangle.Height / 100;
            return new Size(width, height);
        }
    }
}
