/*
 * Shared settings for financial charts: which series index gives the low, open, close and high
 * values, by default 0, 1, 2 and 3. Each subclass passes the XML element name it is written under.
 */
using System.Runtime.Serialization.Formatters.Binary;
namespace Cylarel.Chart.CF.Layout
{
	public abstract class FinancialBase : BaseLayoutComponent
	{
        /// <summary>
        /// Every instance goes through the public constructor, so this initial name is always
        /// replaced by the name passed in.
        /// </summary>
        protected string m_sXmlElementName = ResourceStrings.FinancialElementName;

        /// <summary>
        /// Being private, this constructor is reached only by chaining from the public one, so the
        /// four properties are always registered before the name is set.
        /// </summary>
        private FinancialBase(BaseLayoutComponent parent) : base(parent)
        {
            this.RegisterProperty(ResourceStrings.SeriesLowRegister, typeof(int), 0);
            this.RegisterProperty(ResourceStrings.SeriesOpenRegister, typeof(int), 1);
            this.RegisterProperty(ResourceStrings.SeriesCloseRegister, typeof(int), 2);
            this.RegisterProperty(ResourceStrings.SeriesHighRegister, typeof(int), 3);
        }
        
        public FinancialBase(BaseLayoutComponent parent, string xmlElementName) : this(parent)
        {
            this.m_sXmlElementName = xmlElementName;
        }

        internal override string XmlElementName
        {
            get {
                return m_sXmlElementName;
            }
        }

        public int SeriesLow
        {
            get { return (int) this.GetValue(ResourceStrings.SeriesLowGet); }
            set { this.SetValue(ResourceStrings.SeriesLowSet, value); }
        }

        public int SeriesOpen
        {
            get { return (int)this.GetValue(ResourceStrings.SeriesOpenGet); }
            set { this.SetValue(ResourceStrings.SeriesOpenSet, value); }
        }


        public int SeriesClose
        {
            get { return (int)this.GetValue(ResourceStrings.SeriesCloseGet); }
            set { this.SetValue(ResourceStrings.SeriesCloseSet, value); }
        }

        public int SeriesHigh
        {
            get { return (int)this.GetValue(ResourceStrings.SeriesHighGet); }
            set { this.SetValue(ResourceStrings.SeriesHighSet, value); }
        }
	}
}
