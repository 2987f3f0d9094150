namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the container of ScatterXY chart specific settings.
	/// </summary>
	public class ScatterXY:Line
	{

		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public ScatterXY( BaseLayoutComponent owner )
			:base( owner )
		{
			// Min and Max default to NaN, which means the range is calculated automatically.
			RegisterProperty( "ShowLine", typeof(bool), true		);
			RegisterProperty( "StepLine", typeof(bool), false		);
			RegisterProperty( "Min", typeof(double), double.NaN		);
			RegisterProperty( "Max", typeof(double), double.NaN		);
		}

		internal override string XmlElementName
		{
			get
			{
				return typeof( ScatterXY ).Name;
			}
		}

		internal override void OnPropertyChanged( SettingChangedEventArgs e )
		{
			// The base handler runs first, and only after it are the cached range flags updated.
			base.OnPropertyChanged( e );
			switch ( e.Property.Name )
			{
				case "Max":
					// NaN clears the flag; CalcMax takes the NaN as well.
					IsMaxSet = !double.IsNaN( (double)e.NewValue );
					CalcMax = (double)e.NewValue;
					break;
				case "Min":
					IsMinSet = !double.IsNaN( (double)e.NewValue );
					CalcMin = (double)e.NewValue;
					// Reads Min back through GetValue, so the stored value is expected to have
					// changed by the time this handler runs.
					IsNegativeMinSet = !double.IsNaN( this.Min ) && this.Min < 0.0;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Gets or sets if lines will be drawn between markers.
		/// </summary>
		public bool ShowLine
		{
			get
			{
				return (bool)GetValue( "ShowLine" );
			}
			set
			{
				SetValue( "ShowLine", value );
			}
		}

		/// <summary>
		/// Gets or sets if lines will be step.
		/// </summary>
		/// <remarks>
		/// If true lines will be drawn only horizontally and vertically.
		/// </remarks>
		public bool StepLine
		{
			get
			{
				return (bool)GetValue( "StepLine" );
			}
			set
			{
				SetValue( "StepLine", value );
			}
		}

		/// <summary>
		/// Gets or sets the minimum value of the data that will be displayed; use 'double.NaN' to automatically calculate the min.
		/// </summary>
		public double Min
		{
			get
			{
				return (double)GetValue( "Min" );
			}
			set
			{
				SetValue( "Min", value );
			}
		}

		/// <summary>
		/// These cached values are set only when Min or Max change, so they stay at their defaults
		/// until then.
		/// </summary>
		internal double CalcMin { get; set; }
		public bool IsMinSet { get; internal set; }
		public bool IsNegativeMinSet { get; internal set; }

		/// <summary>
		/// Gets or sets the maximum value of the data that will be displayed; use 'double.NaN' to automatically calculate the max.
		/// </summary>
		public double Max
		{
			get
			{
				return (double)GetValue( "Max" );
			}
			set
			{
				SetValue( "Max", value );
			}
		}

		internal double CalcMax { get; set; }

		public bool IsMaxSet { get; internal set; }

		internal double XScale { get; set; }
	}
}
