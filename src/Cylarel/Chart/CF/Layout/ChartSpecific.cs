
namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the container of chart-specific settings.
	/// </summary>
	public class ChartSpecific:BaseLayoutComponent
	{
		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public ChartSpecific( BaseLayoutComponent owner )
			:base( owner )
		{
			// The child keys are the enum names, and the property getters below look them up by
			// literal strings, so renaming a ChartType member breaks those lookups.
			RegisterChild( ChartType.Column.ToString("G"), new Column(this) );
			RegisterChild( ChartType.Pie.ToString("G"), new Pie(this) );
			RegisterChild( ChartType.Pyramid.ToString("G"), new Pyramid(this) );
			RegisterChild( ChartType.StepLine.ToString("G"), new StepLine(this) );
			RegisterChild( ChartType.Line.ToString("G"), new Line(this) );
			RegisterChild( ChartType.Area.ToString("G"), new Area(this) );
			RegisterChild( ChartType.Bubble.ToString("G"), new Bubble(this) );
			RegisterChild( ChartType.FinancialBar.ToString("G"), new FinancialBar(this) );
			RegisterChild( ChartType.JapaneseCandlestick.ToString("G"), new JapaneseCandlestick(this) );
			RegisterChild( ChartType.Kagi.ToString("G"), new Kagi(this) );
			RegisterChild( ChartType.Renko.ToString("G"), new Renko(this) );
			RegisterChild( ChartType.Funnel.ToString("G"), new Funnel(this) );
			RegisterChild( ChartType.Doughnut.ToString("G"), new Doughnut(this) );
			// Other chart types get no specific settings here and have no getter below.
			RegisterChild( ChartType.ScatterXY.ToString("G"), new ScatterXY(this) );										 
		}

		internal override string XmlElementName
		{
			get
			{
				return "ChartSpecific";
			}
		}

		/// <summary>
		/// Gets an object that contains Column specific settings.
		/// </summary>
		public Column Column
		{
			get
			{
				// The returned child is the same object for the whole lifetime of this container,
				// so callers may keep the reference.
				return (Column)this.GetChild( "Column" );
			}
		}

		/// <summary>
		/// Gets an object that contains Pie specific settings.
		/// </summary>
		public Pie Pie
		{
			get
			{
				return (Pie)this.GetChild( "Pie" );
			}
		}

		/// <summary>
		/// Gets an object that contains Pyramid specific settings.
		/// </summary>
		public Pyramid Pyramid
		{
			get
			{
				return (Pyramid)this.GetChild( "Pyramid" );
			}
		}

		/// <summary>
		/// Gets an object that contains StepLine specific settings.
		/// </summary>
		public StepLine StepLine
		{
			get
			{
				return (StepLine)this.GetChild( "StepLine" );
			}
		}

		/// <summary>
		/// Gets an object that contains Line specific settings.
		/// </summary>
		public Line Line
		{
			get
			{
				return (Line)this.GetChild( "Line" );
			}
		}

		/// <summary>
		/// Gets an object that contains Area specific settings.
		/// </summary>
		public Area Area
		{
			get
			{
				return (Area)this.GetChild( "Area" );
			}
		}

		/// <summary>
		/// Gets an object that contains Bubble specific settings.
		/// </summary>
		public Bubble Bubble
		{
			get
			{
				return (Bubble)this.GetChild( "Bubble" );
			}
		}

		/// <summary>
		/// Gets an object that contains FinancialBar specific settings.
		/// </summary>
		public FinancialBar FinancialBar
		{
			get
			{
				return (FinancialBar)this.GetChild( "FinancialBar" );
			}
		}

		/// <summary>
		/// Gets an object that contains JapaneseCandlestick specific settings.
		/// </summary>
		public JapaneseCandlestick JapaneseCandlestick
		{
			get
			{
				return (JapaneseCandlestick)this.GetChild( "JapaneseCandlestick" );
			}
		}

		/// <summary>
		/// Gets an object that contains Kagi specific settings.
		/// </summary>
		public Kagi Kagi
		{
			get
			{
				return (Kagi)this.GetChild( "Kagi" );
			}
		}

		/// <summary>
		/// Gets an object that contains Renko specific settings.
		/// </summary>
		public Renko Renko
		{
			get
			{
				return (Renko)this.GetChild( "Renko" );
			}
		}
		/// <summary>
		/// Gets an object that contains Funnel specific settings.
		/// </summary>
		public Funnel Funnel
		{
			get
			{
				return (Funnel)this.GetChild( "Funnel" );
			}
		}

		/// <summary>
		/// Gets an object that contains Doughnut specific settings.
		/// </summary>
		public Doughnut Doughnut
		{
			get
			{
				return (Doughnut)this.GetChild( "Doughnut" );
			}
		}

		/// <summary>
		/// Gets an object that contains Scatter specific settings.
		/// </summary>
		public ScatterXY ScatterXY
		{
			get
			{
				return (ScatterXY)this.GetChild( "ScatterXY" );
			}
		}
	}
}
