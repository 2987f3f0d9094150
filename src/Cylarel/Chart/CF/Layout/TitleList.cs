/*
 * Holds an ordered list of title settings objects with a registered Distance property, and moves
 * them to and from XML under the element named by m_layoutName. Reading passes each Title child
 * node to ProcessListElement with its position and a fresh FormattedData, and writing appends
 * every title under the element the base class returns. Add and Remove raise OnLayoutChanged with
 * the list as both old and new value; Clear raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the list of titles.
	/// </summary>
	public class TitleList : BaseLayoutComponent, ICollection<Layout.FormattedData>
	{
		private string m_layoutName = "Titles";
		private List<FormattedData> m_lstTitles = new List<Layout.FormattedData>();

		public TitleList( BaseLayoutComponent owner )
			: base( owner )
		{
			RegisterProperty( "Distance", typeof( int ), 0 );
		}

		/// <summary>
		/// Chains to the first constructor, so Distance is registered before the element name is
		/// replaced.
		/// </summary>
		public TitleList( BaseLayoutComponent owner, string name )
			: this( owner )
		{
			m_layoutName = name;
		}

		internal override string XmlElementName
		{
			get
			{
				return m_layoutName;
			}
		}

		public override void SetDefaults()
		{
			base.SetDefaults();
			m_lstTitles.Clear();
		}

		public override void ReadPropertiesFrom( XmlElement node, XmlLoadMode mode )
		{
			base.ReadPropertiesFrom( node, mode );
			// Only Override and SetDefaults start from an empty list; any other mode keeps the
			// titles already held.
			if ( mode == XmlLoadMode.Override || mode == XmlLoadMode.SetDefaults )
				m_lstTitles.Clear();

			XmlNodeList titleNodes = node.SelectNodes( "Title" );
			XmlElement element;
			for ( int i = 0; i < titleNodes.Count; i++ )
			{
				element = (XmlElement)titleNodes[i];
				this.ProcessListElement( mode, element, m_lstTitles, i, new FormattedData( this, "Title" ) );
			}
		}

		public override XmlElement AppendLayoutElementTo( XmlNode xmlOwner )
		{
			XmlElement element = base.AppendLayoutElementTo( xmlOwner );
			// When the base returns null, no title is written.
			if ( element != null )
			{
				foreach ( FormattedData title in m_lstTitles )
					title.AppendLayoutElementTo( element );
			}
			return element;
		}

		public int Distance
		{
			get
			{
				return (int)GetValue( "Distance" );
			}
			set
			{
				SetValue( "Distance", value );
			}
		}

		public FormattedData CreateTitle()
		{
			FormattedData title = new FormattedData( this, "Title" );
			Add( title );
			return title;
		}

		/// <summary>
		/// Hides the base indexer; an index outside 0 to Count - 1 makes the List indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public new FormattedData this[int index]
		{
			get
			{
				return m_lstTitles[index];
			}
		}

		#region ICollection<FormattedData> Members

		public void Add( FormattedData item )
		{
			// An item the list already contains is not added twice, yet the change notification
			// still fires.
			if ( !m_lstTitles.Contains( item ) )
				m_lstTitles.Add( item );
			OnLayoutChanged( m_layoutName, m_lstTitles, m_lstTitles );
		}

		public void Clear()
		{
			m_lstTitles.Clear();
		}

		public bool Contains( FormattedData item )
		{
			return m_lstTitles.Contains( item );
		}

		public void CopyTo( FormattedData[] array, int arrayIndex )
		{
			m_lstTitles.CopyTo( array, arrayIndex );
		}

		public int Count
		{
			get
			{
				return m_lstTitles.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Remove( FormattedData item )
		{
			// The notification fires whether or not the item was present; the return value tells
			// which.
			bool result = m_lstTitles.Contains( item );
			if ( result )
				m_lstTitles.Remove( item );
			OnLayoutChanged( m_layoutName, m_lstTitles, m_lstTitles );
			return result;
		}

		#endregion

		#region IEnumerable<FormattedData> Members

		public IEnumerator<FormattedData> GetEnumerator()
		{
			return ( (IEnumerable<FormattedData>)m_lstTitles ).GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ( (IEnumerable<FormattedData>)m_lstTitles ).GetEnumerator();
		}

		#endregion
	}
}
