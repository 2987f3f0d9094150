/*
 * Tick mark settings for an axis: length (5 by default) and thickness (1). The element name
 * defaults to the major tick name unless the second constructor supplies another.
 */
using System;

namespace Cylarel.Chart.CF.Layout
{
	public class TickMark : BaseLayoutComponent
	{
		protected String m_sXmlElementName = ResourceStrings.major_tick;

		public TickMark(BaseLayoutComponent oParent) : base(oParent)
		{
			RegisterProperty(ResourceStrings.tick_length, typeof(int), 5);
			RegisterProperty(ResourceStrings.tick_thickness, typeof(int), 1);
		}

		/// <summary>
		/// Chained to the first constructor so the properties are registered before the name is
		/// set.
		/// </summary>
		public TickMark(BaseLayoutComponent oParent, String sElementName) : this(oParent)
		{
			m_sXmlElementName = sElementName;	
		}

		internal override string XmlElementName
		{
			get { return m_sXmlElementName; }
		}

		public int Length
		{
			get { return (int)GetValue(ResourceStrings.tick_length); }
			set { SetValue(ResourceStrings.tick_length, value); }
		}

		public int Thickness
		{
			get { return (int)GetValue(ResourceStrings.tick_thickness); }
			set { SetValue(ResourceStrings.tick_thickness, value); }
		}
	}
}
