namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the container of Column specific settings.
	/// </summary>
	public class Column:BaseLayoutComponent
	{
		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public Column( BaseLayoutComponent owner )
			:base( owner )
		{
			// The default of 0.8 is not checked against the 0 to 1 range that the summary gives.
			RegisterProperty( "MaxWidth", typeof(double), 0.8		);
		}

		internal override string XmlElementName
		{
			get
			{
				return "Column";
			}
		}

		/// <summary>
		/// Gets or sets maximum width of a category for a column chart. It should be between 0 and 1. Default value is 0.8
		/// </summary>
		public double MaxWidth
		{
			get
			{
				return (double) GetValue( "MaxWidth" );
			}
			set
			{
				SetValue( "MaxWidth", value );
			}
		}
	}
}
