namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Container for the settings that are common for all elements within one layer.
	/// </summary>
	public class Element:BaseLayoutComponent
	{
		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public Element( BaseLayoutComponent owner )
			:base( owner )
		{
			RegisterProperty( "ShowValues", typeof(bool), false );
			RegisterProperty( "Gap", typeof(int), 0 );
			RegisterProperty( "PercentageMode", typeof(PercentageMode), PercentageMode.Total );
			// Label is registered as a child, so it is read and written as a nested XML element.
			RegisterChild( "Label", new Label( this ) );
		}

		internal override string XmlElementName
		{
			get
			{
				return "Element";
			}
		}

		/// <summary>
		/// Gets or sets if values or percentage label of the element will be displayed.
		/// </summary>
		public bool ShowValues
		{
			get
			{
				return (bool) GetValue( "ShowValues" );
			}
			set
			{
				SetValue( "ShowValues", value );
			}
		}

		/// <summary>
		/// Gets or sets gap (in pixels) between elements.
		/// </summary>
		public int Gap
		{
			get
			{
				return (int)GetValue( "Gap" );
			}
			set
			{
				SetValue( "Gap", value );
			}
		}

		/// <summary>
		/// Gets or sets the mode for calculating of percentage for charts having PercentageMode class.
		/// </summary>
		public PercentageMode PercentageMode
		{
			get
			{
				return (PercentageMode) GetValue( "PercentageMode");
			}
			set
			{
				SetValue( "PercentageMode", value );
			}
		}

		/// <summary>
		/// Gets the settings of label for the element.
		/// </summary>
		public Label Label
		{
			get
			{
				return (Label) this.GetChild( "Label" );
			}
		}
	}
}
