using System;

	/// <summary>
	/// Argument passed for the setting value changed event.
	/// </summary>
	internal class SettingChangedEventArgs : EventArgs
	{
		#region Fields

		private SettingDescriptor property;
		private object oldValue;
		private object newValue;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Carries the changed setting together with its old and new values.
		/// </summary>
		public SettingChangedEventArgs( SettingDescriptor property, object oldValue, object newValue )
		{
			this.property = property;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setting whose value changed
		/// </summary>
		public SettingDescriptor Property
		{
			get { return this.property; }
		}

		/// <summary>
		/// Old value of the setting
		/// </summary>
		public object OldValue
		{
			get { return this.oldValue; }
		}

		/// <summary>
		/// New value of the setting
		/// </summary>
		public object NewValue
		{
			get { return this.newValue; }
		}

		#endregion
	}
