#region The namespaces which are used.
using System;
using System.ComponentModel;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
#endregion

namespace Cylarel.Chart.CF.Layout
{
	#region The property changed event arguments.
	/// <summary>
	/// Provides information when a property value is changed.
	/// </summary>
	[Serializable()]
	internal class PropertyChangedEventArgs : EventArgs
	{
        #region Variables
        /// <summary>
        /// O property
        /// </summary>
		LayoutProperty m_oProperty;
        /// <summary>
        /// O old value
        /// </summary>
		object m_oOldValue;
        /// <summary>
        /// O new value
        /// </summary>
		object m_oNewValue;
        #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyChangedEventArgs"/> class.
		/// </summary>
		/// <param name="aoProperty">The changed property.</param>
		/// <param name="aoOldValue">The old value.</param>
		/// <param name="aoNewValue">The new value.</param>
		public PropertyChangedEventArgs(LayoutProperty aoProperty, object aoOldValue, object aoNewValue)
		{
			m_oProperty = aoProperty;
			m_oOldValue = aoOldValue;
			m_oNewValue = aoNewValue;
		}

		/// <summary>
		/// Gets the <see cref="LayoutProperty"/> (chart, element, axis etc.) that changed. 
		/// </summary>
		/// <value>The property that changed.</value>
		public LayoutProperty Property
		{
			get{ return m_oProperty; }
		}

		/// <summary>
		/// Gets the old value.
		/// </summary>
		/// <value>The old value.</value>
		public object OldValue
		{
			get{ return m_oOldValue; }
		}

		/// <summary>
		/// Gets the new value.
		/// </summary>
		/// <value>The new value.</value>
		public object NewValue
		{
			get{ return m_oNewValue; }
		}
	}

	#endregion
}
