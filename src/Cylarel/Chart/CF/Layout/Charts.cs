/*
 * Holds the ordered chart settings of a chart control, plus one ControlLayout child for titles and
 * footers, and loads and saves them as one layout XML element. Reading XML only updates charts
 * that already exist, matched by position. Writing puts each chart under the element the base
 * class appends. Add and Remove raise a layout-change notification and Clear does not, while the
 * indexer adds a chart when asked for one past the end.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
    public class Charts : BaseLayoutComponent, ICollection<ChartSettings>
    {
        private List<ChartSettings> m_oCharts = new List<ChartSettings>();

        public Charts(ChartControl oChartControl)
            : base(null)
        {
            // The base gets no parent here; the owning control is kept in this inherited field.
            m_oChartControl = oChartControl;

            // Registered under ResourceStrings.ik and read back in ControlLayout through
            // ResourceStrings.iq.
            RegisterChild(ResourceStrings.ik, new ControlLayout(this));
        }

        #region BaseLayoutComponent Overrides

        internal override string XmlElementName
        {
            get { return ResourceStrings.il; }
        }

        #region Public Methods

        public override void SetDefaults()
        {
            base.SetDefaults();
            m_oCharts.Clear();
        }

        public override void ReadPropertiesFrom(XmlElement oElement, XmlLoadMode eDefaultMode)
        {
            base.ReadPropertiesFrom(oElement, eDefaultMode);

            // XML elements are matched to charts by position; elements beyond Count are skipped,
            // and charts beyond the element count keep their values.
            XmlNodeList oList = oElement.SelectNodes(ResourceStrings.im);

            for (int i = 0; i < oList.Count; i++)
            {
                XmlElement oChildElement = (XmlElement)oList[i];

                // Enum.Parse throws if the value is not an XmlLoadMode name.
                XmlLoadMode eMode = oChildElement.HasAttribute(ResourceStrings.io) ?
                    (XmlLoadMode)Enum.Parse(typeof(XmlLoadMode), oChildElement.GetAttribute(ResourceStrings.ip), false) :
                    eDefaultMode;

                // No chart is created here, so loading three elements into two charts updates only
                // the first two.
                if(i < Count)
                {
                    m_oCharts[i].ReadPropertiesFrom(oChildElement, eMode);
                }
            }
        }

        public override XmlElement AppendLayoutElementTo(XmlNode oParent)
        {
            XmlElement oLayoutElement = base.AppendLayoutElementTo(oParent);

            // When the base appends no element, no chart is written either.
            if (oLayoutElement != null)
            {
                foreach (ChartSettings oChart in m_oCharts)
                    oChart.AppendLayoutElementTo(oLayoutElement);
            }

            return oLayoutElement;
        }

        #endregion

        #endregion

        #region Public Methods

        public ControlLayout ControlLayout
        {
            get { return (ControlLayout)GetChild(ResourceStrings.iq); }
        }

        public ChartSettings CreateChart()
        {
            ChartSettings oChart = new ChartSettings(this);
            Add(oChart);
            return oChart;
        }

        #endregion

        #region ICollection<ChartSettings> Members

        public ChartSettings this[int index]
        {
            get
            {
                // Any index past the end appends one new chart and returns it, so reading [5] on a
                // two-chart list adds the chart at position 2, not 5. A negative index reaches
                // List<T> and throws ArgumentOutOfRangeException.
                if (index > m_oCharts.Count - 1)
                    return CreateChart();
                else
                    return m_oCharts[index];
            }
        }

        public void Add(ChartSettings item)
        {
            // A duplicate item is not added again, yet the notification below is still raised.
            if (!m_oCharts.Contains(item))
                m_oCharts.Add(item);

            OnLayoutChanged(ResourceStrings.ir, m_oCharts, m_oCharts);
        }

        public void Clear()
        {
            m_oCharts.Clear();
        }

        public bool Contains(ChartSettings item)
        {
            return m_oCharts.Contains(item);
        }

        public void CopyTo(ChartSettings[] array, int arrayIndex)
        {
            m_oCharts.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_oCharts.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ChartSettings item)
        {
            // The change notification is raised whether or not the item was present.
            bool bResult = m_oCharts.Contains(item);

            if (bResult)
                m_oCharts.Remove(item);

            OnLayoutChanged(ResourceStrings.it, m_oCharts, m_oCharts);
            
            return bResult;
        }

        /// <summary>
        /// This is the list's own enumerator, so adding charts while enumerating, including through
        /// the indexer, throws InvalidOperationException on the next step.
        /// </summary>
        public IEnumerator<ChartSettings> GetEnumerator()
        {
            return m_oCharts.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_oCharts.GetEnumerator();
        }

        #endregion
    }
}
