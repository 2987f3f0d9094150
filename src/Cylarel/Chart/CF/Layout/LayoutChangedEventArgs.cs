using System;
using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Argument passed for LayoutChange event
	/// </summary>
	/// <remarks>
	/// Changes are represented as single property change of the component
	/// and old value and new value.
	/// </remarks>
	public class LayoutChangedEventArgs : EventArgs
	{
		#region Fields

		private BaseLayoutComponent component;
		private string propertyName;
		private object oldValue;
		private object newValue;
		/// <summary>
		/// Starts false, so the change bubbles unless a handler sets CancelBubbling.
		/// </summary>
		private bool cancelBubbling;

		#endregion

		#region Constructors and Destructors
		
		/// <summary>
		/// Describes one property change on a layout component, with its old and new values.
		/// </summary>
		public LayoutChangedEventArgs (BaseLayoutComponent component, 
			string propertyName, object oldValue, object newValue)
		{
			this.component = component;
			this.propertyName = propertyName;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Component that raised this changed event
		/// </summary>
		public BaseLayoutComponent Component
		{
			get { return this.component; }
		}

		/// <summary>
		/// Changed property name of the component
		/// </summary>
		public string PropertyName
		{
			get { return this.propertyName; }
		}

		/// <summary>
		/// Old value assigned to the layout component
		/// </summary>
		public object OldValue
		{
			get { return this.oldValue; }
		}

		/// <summary>
		/// New value assigned to the layout component
		/// </summary>
		public object NewValue
		{
			get { return this.newValue; }
		}

		/// <summary>
		/// Indicate whether this event bubble to parent controls.
		/// </summary>
		public bool CancelBubbling
		{
			get { return this.cancelBubbling; }
			set { this.cancelBubbling = value; }
		}
		#endregion
	}
}
