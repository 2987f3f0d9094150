/*
 * Holds a chart's annotations as an ordered list that is read from and written to XML through the
 * BaseLayoutComponent hooks and exposed as an ICollection. Add and Remove report through
 * OnLayoutChanged, while Clear and SetDefaults empty the list without reporting.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
    public class AnnotationList : BaseLayoutComponent, ICollection<Annotation>
    {
        // Fields
        private List<Annotation> m_list = new List<Annotation>();

        public AnnotationList(BaseLayoutComponent parent) : base(parent)
        {
        }

        // Properties
        internal override string XmlElementName
        {
            get { return ResourceStrings.zd; }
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

            // Override and SetDefaults loads replace the list. Other modes keep the existing
            // entries. Each XML element is handed to ProcessListElement with its position and a
            // fresh Annotation.
            if ((mode == XmlLoadMode.Override) || (mode == XmlLoadMode.SetDefaults))
            {
                m_list.Clear();
            }

            XmlNodeList xmlNodeList = input.SelectNodes(ResourceStrings.ze);

            for (int index = 0; index < xmlNodeList.Count; index++)
            {
                ProcessListElement<Annotation>(mode, (XmlElement)xmlNodeList[index], m_list, index, new Annotation(this));
            }
        }

        public override XmlElement AppendLayoutElementTo(System.Xml.XmlNode node)
        {
            XmlElement element = base.AppendLayoutElementTo(node);

            // Annotations are written only when the base produced an element for this list.
            if (element != null)
            {
                foreach (Annotation annotation in m_list)
                {
                    annotation.AppendLayoutElementTo(element);
                }
            }

            return element;
        }
        #endregion

        /// <summary>
        /// The new annotation takes this list as its parent and is appended at the end.
        /// </summary>
        public Annotation CreateAnnotation()
        {
            Annotation annotation = new Annotation(this);
            Add(annotation);

            return annotation;
        }

        public Annotation this[int index]
        {
            // Out-of-range indices throw ArgumentOutOfRangeException from the underlying List.
            get { return m_list[index]; }
        }

        #region ICollection<Annotation> Members

        public void Add(Annotation item)
        {
            // A duplicate is not added again, but the change notification below is still raised.
            if (!m_list.Contains(item))
            {
                m_list.Add(item);
            }
            base.OnLayoutChanged(ResourceStrings.zf, m_list, m_list);
        }

        public void Clear()
        {
            // Unlike Add and Remove, this raises no change notification.
            m_list.Clear();
        }

        public bool Contains(Annotation item)
        {
            return m_list.Contains(item);
        }

        public void CopyTo(Annotation[] array, int arrayIndex)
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

        public bool Remove(Annotation item)
        {
            // The notification is raised whether or not the item was present; the return value
            // tells the caller which.
            bool found = m_list.Contains(item);
            if (found) m_list.Remove(item);
            base.OnLayoutChanged(ResourceStrings.zg, m_list, m_list);
            return found;
        }

        #endregion

        #region IEnumerable<Annotation> Members

        /// <summary>
        /// Enumerates the live list, so adding or removing during a foreach throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<Annotation> GetEnumerator()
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
