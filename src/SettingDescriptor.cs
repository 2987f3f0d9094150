using System;
using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Layout;

	/// <summary>
	/// Describes a named, typed setting value with a default value.
	/// </summary>
	internal class SettingDescriptor
	{

		#region Fields

		private string m_sName;
		private Type m_oType;
		private object m_oDefaultValue;
		private object m_oValue;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of SettingDescriptor class.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <param name="type">Type of the value.</param>
		/// <param name="defaultValue">Default value</param>
		public SettingDescriptor( string name, Type type, object defaultValue )
		{
			this.m_sName = name;
			this.m_oType = type;

			// Null is accepted for any type, including value types. The default must match the
			// declared type or construction fails.
			if ( defaultValue == null || this.m_oType.IsInstanceOfType( defaultValue ) )
			{
				this.m_oDefaultValue = defaultValue;
				this.m_oValue = this.m_oDefaultValue;
			}
			else
			{
				string message = string.Format(ValidationMessages.DefaultValueInvalidType, defaultValue.GetType().FullName, this.m_oType.FullName);
				throw new ArgumentException(message, ResourceStrings.Default);
			}
		}

		#endregion

		#region Methods

		#region Property Changed Event
	
		private event PropertyChangedHandler m_oPropertyChanged;
		public event PropertyChangedHandler PropertyChanged
		{
			add { this.m_oPropertyChanged += value; }
			remove { this.m_oPropertyChanged -= value; }
		}

		/// <summary>
		/// Raise the PropertyChanged event.
		/// </summary>
		/// <param name="oldValue">Old value of the property.</param>
		/// <param name="newValue">New value of the property.</param>
		protected virtual void OnPropertyChanged( object oldValue, object newValue )
		{
			SettingChangedEventArgs eventArgs = 
				new SettingChangedEventArgs( this, oldValue, newValue );
			RaisePropertyChanged( eventArgs );
		}

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		protected void RaisePropertyChanged( SettingChangedEventArgs eventArgs )
		{
			if (this.m_oPropertyChanged != null)
				this.m_oPropertyChanged( this, eventArgs );
		}

		#endregion
		#endregion

		#region Properties

		/// <summary>
		/// Gets the property name.
		/// </summary>
		public string Name
		{
			get { return this.m_sName; }
		}

		/// <summary>
		/// Gets the type of property value.
		/// </summary>
		public Type Type
		{
			get { return this.m_oType; }
		}

		/// <summary>
		/// Gets the default value of the property.
		/// </summary>
		public object Default
		{
			get { return this.m_oDefaultValue; }
		}

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		/// <exception cref="ArgumentException">Raised when value is assigned with incompatible type.</exception>
		public object Value
		{
			get { return this.m_oValue; }
			set
			{
				// The event fires on every accepted assignment, even when the value is unchanged.
				if (value == null || this.m_oType.IsInstanceOfType( value ) )
				{
					object oldValue = this.m_oValue;
					this.m_oValue = value;
					OnPropertyChanged( oldValue, this.m_oValue );
				}
				else
				{
					string message = string.Format(ValidationMessages.DefaultValueInvalidType, value.GetType().FullName, this.m_oType.FullName);
					throw new ArgumentException(message, ResourceStrings.Value);
				}
			}
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Restore the current value to default value.
		/// </summary>
		public void SetDefault()
		{
			// Goes through the Value setter, so restoring the default also raises PropertyChanged.
			Value = this.m_oDefaultValue;
		}

		#endregion

	}
