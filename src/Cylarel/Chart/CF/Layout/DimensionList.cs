/*
 * Holds the ordered dimensions of one direction, categories or series, in a collection that is
 * also the axis decoration for them. CreateDimensionsFromData sizes the list to the data source's
 * length for that direction, fills missing titles, renumbers indices and sums each dimension's
 * scale total into Total. RecalculateScales refreshes only the scales and the total. Layout XML is
 * read and written by position, with one child element per dimension named after the direction.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Layout
{
	public class DimensionList : AxisDecoration, ICollection<Dimension>
	{
		protected DimensionDirection m_eDirection;
		List<Dimension> m_oDimensions = new List<Dimension>();

		double m_dTotal;

		public DimensionList(BaseLayoutComponent oParent, DimensionDirection eDirection) : base(oParent)
		{
			m_eDirection = eDirection;
		}

		internal override string XmlElementName
		{
			// The direction's name followed by the suffix resource, so categories and series
			// serialize under distinct element names.
			get { return m_eDirection.ToString() + ResourceStrings.dimensions_suffix; }
		}

		public override void SetDefaults()
		{
			base.SetDefaults();
			m_oDimensions.Clear();
		}

		public override void ReadPropertiesFrom(XmlElement element, XmlLoadMode mode)
		{
			base.ReadPropertiesFrom(element, mode);

			// Child elements are matched to existing dimensions by position. An attribute named by
			// dim_mode, parsed case-sensitively, overrides the list's load mode for that one
			// dimension.
			XmlNodeList dimensions = element.SelectNodes(m_eDirection.ToString());
			for (int i = 0; i < dimensions.Count; i++)
			{
				XmlElement dimensionElement = (XmlElement)dimensions[i];
				XmlLoadMode dimensionMode = dimensionElement.HasAttribute(ResourceStrings.dim_mode) ? 
					(XmlLoadMode)Enum.Parse(typeof(XmlLoadMode), dimensionElement.GetAttribute(ResourceStrings.dim_mode), false) : mode;

				if (i < Count) // nothing is created
				{
					m_oDimensions[i].ReadPropertiesFrom(dimensionElement, dimensionMode);
				}
			}
		}

		public override XmlElement AppendLayoutElementTo(XmlNode parent)
		{
			XmlElement element = base.AppendLayoutElementTo(parent);

			// When the base writes no element, no dimension is written either.
			if (element != null)
			{
				foreach (Dimension dimension in m_oDimensions)
					dimension.AppendLayoutElementTo(element);
			}

			return element;
		}

		public void CreateDimensionsFromData(IChartDataSource oDataSource)
		{
			int iCount = oDataSource.GetLength(m_eDirection);
			// A positive delta appends new dimensions and a negative one removes from the end:
			// with 5 dimensions and a length of 3, delta is -2 and indices 4 then 3 are removed.
			int iDelta = iCount - this.Count;

			if (iDelta > 0)
			{
				for (int i = 0; i < iDelta; i++)
				{
					Dimension dimension;
					// Any direction other than Category gets Series dimensions.
					if (m_eDirection == DimensionDirection.Category)
						dimension = new Category(this);
					else
						dimension = new Series(this);
					
					Add(dimension);
				}
			}
			else if (iDelta < 0)
			{
				int iStart = this.Count;
				for (int i = iStart - 1; i >= iStart + iDelta; i--)
					m_oDimensions.RemoveAt(i);
			}

			m_dTotal = 0;
			for (int i = 0; i < this.Count; i++)
			{
				Dimension dimension = m_oDimensions[i];
				// Titles already set are kept; only untitled dimensions take the source's title
				// for their index.
				if (dimension.Title == null)
					dimension.Title = oDataSource.GetDimensionTitle(m_eDirection, i);
				dimension.Index = i;
				dimension.CalculateScale(oDataSource);
				m_dTotal += dimension.Total;
			}
		}

		internal void RecalculateScales(IChartDataSource oDataSource)
		{
			m_dTotal = 0;

			foreach (Dimension dimension in m_oDimensions)
			{
				dimension.CalculateScale(oDataSource);
				m_dTotal += dimension.Total;
			}
		}

		#region Properties
		public double Total
		{
			get { return m_dTotal; }
		}

		public virtual Dimension this[int iIndex]
		{
			get { return m_oDimensions[iIndex]; }
		}
		#endregion

		#region ICollection<Dimension> Members

		/// <summary>
		/// Duplicates are ignored. An added item gets this list as its owner, and Remove clears
		/// that owner again.
		/// </summary>
		public void Add(Dimension item)
		{
			if (!m_oDimensions.Contains(item))
			{
				item.DimensionList = this;
				m_oDimensions.Add(item);
			}
		}

		public void Clear()
		{
			m_oDimensions.Clear();
		}

		public bool Contains(Dimension item)
		{
			return m_oDimensions.Contains(item);
		}

		public void CopyTo(Dimension[] array, int arrayIndex)
		{
			m_oDimensions.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return m_oDimensions.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(Dimension item)
		{
			bool included = m_oDimensions.Contains(item);
			if (included)
			{
				item.DimensionList = null;
				m_oDimensions.Remove(item);
			}

			return included;
		}

		#endregion

		#region IEnumerable<Dimension> Members

		public IEnumerator<Dimension> GetEnumerator()
		{
			return m_oDimensions.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_oDimensions.GetEnumerator();
		}

		#endregion
	}
}
