using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// Grid settings: a band list plus major and minor line styles for each direction, each held as
    /// a registered child.
    /// </summary>
    public class ReferenceGrid : BaseLayoutComponent
    {
        public ReferenceGrid(BaseLayoutComponent parent) : 
            base(parent)
        {
            this.RegisterChild(ResourceStrings.ga, new BandList(this, ResourceStrings.gb));
            this.RegisterChild(ResourceStrings.gc, new LineStyle(this, ResourceStrings.gd));
            this.RegisterChild(ResourceStrings.ge, new LineStyle(this, ResourceStrings.gf));
            this.RegisterChild(ResourceStrings.gg, new BandList(this, ResourceStrings.gh));
            this.RegisterChild(ResourceStrings.gi, new LineStyle(this, ResourceStrings.gj));
            this.RegisterChild(ResourceStrings.gk, new LineStyle(this, ResourceStrings.gl));
        }

        // Properties
        internal override string XmlElementName
        {
            get { return ResourceStrings.gm; }
        }
        public BandList VerticalBands
        {
            get { return (BandList)GetChild(ResourceStrings.gn); }
        }
        public LineStyle VerticalMajor
        {
            get { return (LineStyle)GetChild(ResourceStrings.go); }
        }
        public LineStyle VerticalMinor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gp); }
        }
        public BandList HorizontalBands
        {
            get { return (BandList)GetChild(ResourceStrings.gq); }
        }
        public LineStyle HorizontalMajor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gr); }
        }
        public LineStyle HorizontalMinor
        {
            get { return (LineStyle)GetChild(ResourceStrings.gs); }
        }
    }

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
                XmlElement node = (XmlElement)xmlNodeList[index];
                ProcessListElement<Band>(mode, node, m_list, index, new Band(this));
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
