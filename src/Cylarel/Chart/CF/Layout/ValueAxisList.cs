/*
 * Holds the chart's value axes in insertion order and moves them to and from XML under a
 * ValueAxisList element. Reading hands every child node matching XmlTags.VALUE_AXIS_TAG_CF, with
 * its position and a fresh ValueAxis owned by this list, to ProcessListElement; writing appends
 * each axis under the element the base class returns. Axes are reached by position or by Name, and
 * Add and Remove raise OnLayoutChanged under different resource names.
 */
using System;
using System.Collections.Generic;

namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the list of value axes.
	/// </summary>
	public class ValueAxisList : BaseLayoutComponent, ICollection<ValueAxis>
	{
		private List<ValueAxis> m_lstElements = new List<ValueAxis>();

		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public ValueAxisList( BaseLayoutComponent owner )
			: base( owner )
		{
		}

		internal override string XmlElementName
		{
			get
			{
				return "ValueAxisList";
			}
		}

		public override void SetDefaults()
		{
			base.SetDefaults();
			m_lstElements.Clear();
		}

		public override void ReadPropertiesFrom( System.Xml.XmlElement node, XmlLoadMode mode )
		{
			base.ReadPropertiesFrom( node, mode );
			// Override and SetDefaults empty the list first; other modes keep the axes already
			// held.
			if ( mode == XmlLoadMode.Override || mode == XmlLoadMode.SetDefaults )
				m_lstElements.Clear();

			System.Xml.XmlNodeList axisNodes = node.SelectNodes( XmlTags.VALUE_AXIS_TAG_CF );
			System.Xml.XmlElement element;
			for ( int i = 0; i < axisNodes.Count; i++ )
			{
				element = (System.Xml.XmlElement)axisNodes[i];
				this.ProcessListElement( mode, element, m_lstElements, i, new ValueAxis( this ) );
			}
		}

		public override System.Xml.XmlElement AppendLayoutElementTo( System.Xml.XmlNode xmlOwner )
		{
			System.Xml.XmlElement element = base.AppendLayoutElementTo( xmlOwner );
			if ( element != null )
			{
				foreach ( ValueAxis axis in m_lstElements )
					axis.AppendLayoutElementTo( element );
			}
			return element;
		}


		public ValueAxis CreateValueAxis()
		{
			// The new axis is owned by this list and goes through Add, so the change notification
			// fires.
			ValueAxis axis = new ValueAxis( this );
			Add( axis );
			return axis;
		}

		public new ValueAxis this[int index]
		{
			get
			{
				return m_lstElements[index];
			}
		}

		/// <summary>
		/// Gets an axis by its name.
		/// </summary>
		/// <param name="name">Axis name</param>
		/// <returns></returns>
		public ValueAxis this[string name]
		{
			get
			{
				try
				{
					// Find returns the first axis whose Name equals name, or null when none does,
					// so duplicate names resolve to the earliest axis; any exception during the
					// search also yields null.
					return m_lstElements.Find( delegate(ValueAxis ax) { return ax.Name == name; } );
				}
				catch
				{
					return null;
				}
			}
		}

		#region ICollection<ValueAxis> Members

		public void Add( ValueAxis item )
		{
			// A duplicate item is skipped, but ValueAxisListChanged is still raised.
			if ( !m_lstElements.Contains( item ) )
				m_lstElements.Add( item );
			OnLayoutChanged( ResourceStrings.ValueAxisListChanged, m_lstElements, m_lstElements );
		}

		public void Clear()
		{
			// Unlike Add and Remove, clearing raises no notification.
			m_lstElements.Clear();
		}

		public bool Contains( ValueAxis item )
		{
			return m_lstElements.Contains( item );
		}

		public void CopyTo( ValueAxis[] array, int arrayIndex )
		{
			m_lstElements.CopyTo( array, arrayIndex );
		}

		public int Count
		{
			get
			{
				return m_lstElements.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Remove( ValueAxis item )
		{
			bool result = m_lstElements.Contains( item );
			if ( result )
				m_lstElements.Remove( item );
			OnLayoutChanged( ResourceStrings.ValueAxisListRemoved, m_lstElements, m_lstElements );
			return result;
		}

		#endregion

		#region IEnumerable<ValueAxis> Members

		public IEnumerator<ValueAxis> GetEnumerator()
		{
			return ( (IEnumerable<ValueAxis>)m_lstElements ).GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ( (IEnumerable<ValueAxis>)m_lstElements ).GetEnumerator();
		}

		#endregion
	}
}
