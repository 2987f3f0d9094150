using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// The element name is set per instance so the vertical and horizontal lists write under
    /// different names.
    /// </summary>
    public class BandList : BaseLayoutComponent, ICollection<Band>
    {
        // Fields
        protected string m_sXmlElementName = ResourceStrings.tp;
        private List<Band> m_list = new List<Band>();

        public BandList(BaseLayoutComponent parent) : 
            base(parent)
        {
        }
        public BandList(BaseLayoutComponent parent, string elementName) :
            this(parent)
        {
            m_sXmlElementName = elementName;
        }

        // Properties
        internal override string XmlElementName
        {
            get { return m_sXmlElementName; }
        }

        #region BaseLayoutComponent Overrides

        public override void SetDefaults()
        {
            base.SetDefaults();

            m_list.Clear();
        }

        public override void ReadPropertiesFrom(XmlElement input, XmlLoadMode mode)
        {
            base.ReadPropertiesFrom(input, mode);

            // Override and SetDefaults loads start from an empty list; other modes keep existing
            // entries for ProcessListElement to match by index.
            if ((mode == XmlLoadMode.Override) || (mode == XmlLoadMode.SetDefaults))
            {
                m_list.Clear();
            }

            XmlNodeList xmlNodeList = input.SelectNodes(ResourceStrings.tq);

            for (int index = 0; index < xmlNodeList.Count; index++)
            {
                ProcessListElement<Band>(mode, (XmlElement)xmlNodeList[index], m_list, index, new Band(this));
            }
        }

        public override XmlElement AppendLayoutElementTo(System.Xml.XmlNode node)
        {
            XmlElement element = base.AppendLayoutElementTo(node);

            if (element != null)
            {
                foreach (Band band in m_list)
                {
                    band.AppendLayoutElementTo(element);
                }
            }

            return element;
        }
        #endregion

        public Band CreateBand()
        {
            Band band = new Band(this);
            Add(band);

            return band;
        }

        public Band this[int index]
        {
            get { return m_list[index]; }
        }

        /// <summary>
        /// True when at least one band is not specific; an empty list gives false.
        /// </summary>
        public bool HasNoSpecificBand
        {
            get
            {
                bool found = false;
                foreach (Band band in this)
                {
                    if (!band.IsSpecific)
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }
        }

        /// <summary>
        /// Returns the next non-specific band from index, wrapping to 0, and leaves index just past
        /// it. Count 3 and index 2 return band 2 and set index to 0. HasNoSpecificBand must be true
        /// and index in range, or the loop cannot end.
        /// </summary>
        public Band GetNextBand(ref int index)
        {
            Band band = null;
            do
            {
                band = this[index++];

                if (index >= Count)
                    index = 0;
            } while (band.IsSpecific);

            return band;
        }

        #region ICollection<Band> Members

        /// <summary>
        /// A duplicate is not added twice; the notice is raised under this list's element name
        /// either way.
        /// </summary>
        public void Add(Band item)
        {
            if (!m_list.Contains(item))
            {
                m_list.Add(item);
            }
            base.OnLayoutChanged(m_sXmlElementName, m_list, m_list);
        }

        /// <summary>
        /// No change notice is raised here.
        /// </summary>
        public void Clear()
        {
            m_list.Clear();
        }

        public bool Contains(Band item)
        {
            return m_list.Contains(item);
        }

        public void CopyTo(Band[] array, int arrayIndex)
        {
            m_list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Raises the change notice even when the item was absent.
        /// </summary>
        public bool Remove(Band item)
        {
            bool found = m_list.Contains(item);
            if (found) m_list.Remove(item);
            base.OnLayoutChanged(m_sXmlElementName, m_list, m_list);
            return found;
        }

        #endregion

        #region IEnumerable<Band> Members

        public IEnumerator<Band> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        #endregion
    }
}
