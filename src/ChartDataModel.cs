/*
 * Turns a chart's categories, displayed series and data source into the numbers the plot needs:
 * the value-axis range, a scatter X range and clamped point values. After construction, series are
 * added with AddSeries. ApplyDataSource then stores the data as is or, for 100%, Kagi and Renko
 * types, rebuilds it into a new ArrayDataSource whose copied categories and series replace the
 * displayed lists. It then derives rounded high and low scales from the data or the value axis,
 * using FindTickScale and TickFormat to pick tick steps, and throws if the range is not positive.
 * The indexers, label methods and properties read the state that call leaves behind.
 */
using System;
using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;


	/// <summary>
	/// This class used to calculate values used in chart implementation.
	/// </summary>
	/// <remarks>
	/// Calculation for Category axes, Value axes, Chart data and etc.
	/// </remarks>
	internal sealed class ChartDataModel
	{
		#region Fields

		private ChartSettings		chartSettings	= null;
		/// <summary>
		/// Kept as passed; the ChartType property resolves Default to the settings' type, so code
		/// should read that property rather than this field.
		/// </summary>
		private ChartType			m_eChartType		= ChartType.Default;
		private ChartTypeProperties	chartTypeProperties	= null;
		private ValueAxis			valueAxis		= null;

		/// <summary>
		/// Starts as the settings' category list; the 100%, Kagi and Renko conversions replace it
		/// with a list of copies, so after ApplyDataSource it may no longer be the settings' list.
		/// </summary>
		private CategoryList		dispCategoryList= null;
		private SeriesList			dispSeriesList	= null;
		/// <summary>
		/// Null until ApplyDataSource runs. It keeps its old value for any type the switch there
		/// does not list, and becomes null when a Kagi or Renko conversion finds no series.
		/// </summary>
		private IChartDataSource	chartData		= null;
		
		/// <summary>
		/// Value-axis ends; ApplyDataSource rounds them outward to whole multiples of
		/// majorTickScale, except for ends the axis fixes.
		/// </summary>
		private double				highScale		= 0.0;
		private double				lowScale		= 0.0;
		/// <summary>
		/// Scatter X range; only the ScatterXY path gives these finite values, other auto-scaled
		/// types leave them at negative and positive infinity.
		/// </summary>
		private double				highXScale		= 0.0;
		private double				lowXScale		= 0.0;
		private double				valueRange		= 0.0;
		private double				xValueRange		= 0.0;
		/// <summary>
		/// Category and series bounds start at zero and are only widened with Math.Max and
		/// Math.Min, so they always include zero; the category pair replaces the value scales for
		/// stacked charts.
		/// </summary>
		private double				highCategoryScale	= 0.0;
		private double				lowCategoryScale	= 0.0;
		private double				highSeriesScale		= 0.0;
		private double				lowSeriesScale		= 0.0;
		/// <summary>
		/// Step between major ticks: the value range divided by the axis's MajorTicks, snapped to
		/// 1, 2, 5 or 10 times a power of ten.
		/// </summary>
		private double				majorTickScale		= 0.0;
		
		#endregion


		#region Constructors and Destructors

		/// <summary>
		/// Initializes the new instance of ChartDataModel class
		/// </summary>
		/// <param name="chartSettings"> settings of the chart </param>
		/// <param name="chartType"> type of chart used </param>
		/// <param name="valueAxis"> Value axis specified for chart </param>
		public ChartDataModel( ChartSettings chartSettings, ChartType chartType, ValueAxis valueAxis )
		{
			this.chartSettings		= chartSettings;
			this.m_eChartType			= chartType;
			this.valueAxis			= valueAxis;
			// This reads the ChartType property, which falls back to chartSettings.ChartType for
			// Default, so chartSettings and the type must be assigned before this line.
			this.chartTypeProperties= new ChartTypeProperties(this.ChartType);
			this.dispCategoryList	= chartSettings.CategoryList;			
			// Starts empty; AddSeries must fill it before ApplyDataSource, which falls back to a
			// fixed -10..10 range when no series is displayed.
			this.dispSeriesList		= new SeriesList(null);			

		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Adds a series to the displayed series list.
		/// </summary>
		/// <param name="series">series to display</param>
		internal void AddSeries( Series series )
		{
			// After ApplyDataSource has run for a 100%, Kagi or Renko chart, this adds to the list
			// of copies that the conversion put in place.
			this.dispSeriesList.Add( series );
		}

		/// <summary>
		/// Calculates the minimum and maximum scale values for chart based on the input
		/// data source supplied. Minimum and maximum values are sequentially calculated for
		/// each elements in the data source. Based on these calculated minimum and maximum value the
		/// final minimum and maximum scale values are generated.
		/// </summary>
		/// <exception cref="System.ArgumentException">Raised when the calculated scale range is not positive.</exception>
		/// <param name="dataSet">chart datasource used for generating chart</param>
		internal void ApplyDataSource( IChartDataSource dataSet )
		{
			// Picks how the raw data is stored: most types use it directly, the 100% types get
			// percentages, and Kagi and Renko get derived line or box data.
			switch ( this.ChartType )
			{
				case ChartType.Area :
				case ChartType.AreaStacked :
				case ChartType.Bar :
				case ChartType.BarStacked :
				case ChartType.Bubble:
				case ChartType.Column :
				case ChartType.ColumnStacked :
				case ChartType.Doughnut :
				case ChartType.FinancialBar:
				case ChartType.Funnel :
				case ChartType.JapaneseCandlestick:
				case ChartType.Line :
				case ChartType.Pie :
				case ChartType.PieStacked :
				case ChartType.Pyramid :
				case ChartType.RangeArea :
				case ChartType.RangeColumn :
			    case ChartType.ScatterXY :
                case ChartType.StepLine:
				case ChartType.ZeroAxisBar:
				case ChartType.ZeroAxisColumn:		
					this.chartData = dataSet;
					break;

				case ChartType.Area100 :
				case ChartType.Bar100 :
				case ChartType.Column100 :
					// Convert to 100% data.
					this.chartData = Reorganize100Data( dataSet );
					break;
				case ChartType.Kagi:
                    //Convert to Kagi box data
                    this.chartData = ReorganizeKagiData(dataSet);
					break;
                case ChartType.Renko:
                    //Convert to Renko box data
                    this.chartData = ReorganizeRenkoData( dataSet );
                    break;
			}

			// Scales are computed only with data and at least one displayed category and series;
			// otherwise the else branch below uses a fixed range.
			if ( this.chartData != null && this.dispCategoryList.Count > 0 && this.dispSeriesList.Count > 0 )
			{
				// Get the category count displayed.
				int nCategoryCount = this.dispCategoryList.Count;	
				// Get the series count displayed.
				int nSeriesCount = this.dispSeriesList.Count; 

				// Calculate scales when minimum or maximum is not set.
				if ( this.valueAxis != null && ( !valueAxis.IsMinSet || !this.valueAxis.IsMaxSet ) )
				{
						this.highScale	= 0.0;
						// The scales start at zero rather than at infinity, so the axis always
						// includes zero even when every value is positive or negative.
						this.lowScale	= 0.0;
						this.highXScale	= double.NegativeInfinity;
						this.lowXScale	= double.PositiveInfinity;

						// In ScatterXY the series come in pairs: even-indexed series hold X values
						// and odd ones Y values, so only odd series feed the value scale.
						bool blnScatterChart = this.ChartType == ChartType.ScatterXY;

						for ( int i = 0; i < nCategoryCount; i++ )
						{
							Category category = this.dispCategoryList[ i ];

							for ( int j = 0; j < nSeriesCount; j++ )
							{
								Series  series  = this.dispSeriesList[ j ];
								// NaN points count as zero, so a gap keeps zero inside the range.
								double  value   = chartData[ category, series ].Value;
								value  = double.IsNaN( value )?0.0:value;

								if ( blnScatterChart && j % 2 == 0 )
								{
									// The X value is read through the index-based indexer, using
									// the category and series Index properties, rather than as a
									// DataPoint.
									double xValue = chartData[ category.Index, series.Index ];
									xValue = double.IsNaN( xValue )?0.0:xValue;
									highXScale = Math.Max( highXScale, xValue );
									lowXScale  = Math.Min( lowXScale, xValue );
									
								}
								else if ( !blnScatterChart || j % 2 != 0 )
								{
									this.highScale = Math.Max( highScale, value );
									this.lowScale  = Math.Min( lowScale, value );
								}

								// Series bounds are gathered only on the first category, which
								// visits each series once.
								if ( i == 0 )
								{
									this.highSeriesScale = Math.Max( highSeriesScale, series.HighScale );
									this.lowSeriesScale  = Math.Min( lowSeriesScale, series.LowScale );
								}
							}
							
							this.highCategoryScale = Math.Max( highCategoryScale, category.HighScale );
							this.lowCategoryScale  = Math.Min( lowCategoryScale, category.LowScale );
						}				 										

						// Fix axes values for stacked chart
						if ( this.ChartTypeProperties.IsStackedChart )
						{
							// Stacked charts take their value scale from the category bounds
							// instead of from single points.
							this.highScale = this.highCategoryScale;
							this.lowScale  = this.lowCategoryScale; 
						}

						// Both ends include zero, so they are equal only when no value moved them
						// from zero; the range then becomes -1..1.
						if ( this.highScale == this.lowScale )
						{
							double tickScale = ( this.highScale == 0 ) ? 1 : FindTickScale( highScale );
							this.highScale += tickScale;
							this.lowScale  -= tickScale;
						}

						this.valueRange  = this.highScale - this.lowScale;

						// Example: high 65, low 0 and 5 major ticks give 13, which FindTickScale
						// snaps to 20.
						this.majorTickScale    = this.valueRange / this.valueAxis.MajorTicks;
						this.majorTickScale    = FindTickScale( this.majorTickScale );
												
						// Calculate high scale and low scale based on major tick setting.
						this.highScale = Math.Ceiling(this.highScale / this.majorTickScale);
						this.lowScale  = -Math.Ceiling(Math.Abs(this.lowScale) / this.majorTickScale);						
						
						// Then recalculate based on newly calculated major tick scale.
						this.highScale *= this.majorTickScale;
						this.lowScale  *= this.majorTickScale;						

						// Re-calculate ScatterXY Chart scales depending on new scales
						if ( blnScatterChart )
						{
							// Unlike the value scale, the X bounds do not include zero, so a
							// single repeated X value such as 3 widens by FindTickScale(3) = 5 to
							// -2..8.
							if ( highXScale == lowXScale )
							{
								double tickScale = ( this.highXScale == 0 ) ? 1 : FindTickScale( highXScale );
								this.highXScale += tickScale;
								this.lowXScale  -= tickScale;
							}

							this.xValueRange  = this.highXScale - this.lowXScale;

							// The divisor is the number of X,Y pairs plus one: 4 categories and 2
							// series give 4*2/2+1 = 5, so an X range of 0..37 gives 7.4, snapped
							// to 10, and bounds of 0..40.
							double majorTickScaleX = this.xValueRange / ( (double)this.dispCategoryList.Count 
								* this.dispSeriesList.Count / 2 + 1 );
							majorTickScaleX = FindTickScale( majorTickScaleX );
							this.highXScale = Math.Ceiling( this.highXScale / majorTickScaleX );
							// Floor is used here rather than the negated ceiling of the value
							// scale, because the low X bound can be positive.
							this.lowXScale  = Math.Floor( this.lowXScale / majorTickScaleX );
							this.highXScale *= majorTickScaleX;
							this.lowXScale  *= majorTickScaleX;
							this.xValueRange = this.highXScale - this.lowXScale;
						}

						// An end set on the axis is kept, as PlotAreaLayout keeps it for the axis,
						// so that the plot and the axis share one range.
						if ( this.valueAxis.IsMinSet )
							this.lowScale = this.valueAxis.Min;
						if ( this.valueAxis.IsMaxSet )
							this.highScale = this.valueAxis.Max;
				}
				else
				{
					// Both axis ends are set, so they are used as they are, without rounding. With
					// a null value axis the scales keep their earlier values, which on a first
					// call are both zero and fail the check below.
					if ( this.valueAxis != null )
					{
						this.highScale  = this.valueAxis.Max;
						this.lowScale   = this.valueAxis.Min;
					}
				}
			}
			else
			{
				// Fallback range when there is no data, no displayed category or no displayed
				// series.
				this.highScale = 10;
				this.lowScale = -10;
			}

			// This also checks the fixed-axis paths: a Min of 10 with a Max of 5, or a set Max
			// below the computed low, gives a range that is not above zero and throws.
			this.valueRange = this.highScale - this.lowScale;
			if ( this.valueRange <= 0 )
			{
				string message = string.Format( ResourceStrings.StrScaleValInvalidException, this.highScale, this.lowScale );
				
				throw new System.ArgumentException( message );			
			}
		}

		/// <summary>
		/// Find the base of 10 value to fit in to target scale. ex. target is 65 and it returns 100
		/// </summary>
		/// <param name="target">Target Value</param>
		/// <returns>Base of 10 scale.</returns>
		private double FindTickScale( double target )
		{
			// A zero target returns 0 without taking its logarithm.
			double value = 0;
			if ( target != 0 )
			{
				// The natural log divided by ln 10 gives the base-10 exponent, rounded down: 65
				// gives 1 and 0.3 gives -1.
				double baseValue	= Math.Floor(Math.Log( Math.Abs( target ) ) / 2.30258509299);
				double scaleValue	= target / Math.Pow( 10, baseValue );
				double roundedScale		= 0.0;

				// The mantissa rounds up to 1, 2, 5 or 10, so 65 (mantissa 6.5) becomes 10 times
				// 10 = 100, and 13 (1.3) becomes 20. A negative target has a negative mantissa and
				// always picks 1, so -65 gives 10.
				if ( scaleValue <= 1 )
					roundedScale = 1;
				else if ( scaleValue <= 2 )
					roundedScale = 2;
				else if ( scaleValue <= 5 )
					roundedScale = 5;
				else
					roundedScale = 10;

				// For negative exponents the format is built from resource pieces, with one
				// StrDecimalFormat for each place below the first decimal; an exponent of -3
				// appends two.
				string numberFormat = ResourceStrings.TickDblformat ;
				if ( baseValue < 0 )
				{
					numberFormat = ResourceStrings.TickSmallDblformat;
					for ( int i = (int)baseValue + 1; i < 0; i++ )
						numberFormat += ResourceStrings.StrDecimalFormat;

					numberFormat = numberFormat + ResourceStrings.TickLastFormat;
					ResourceLoader.GetDouble( numberFormat, 0.1 );
				}	

				// The rounded step goes through TickFormat and back to a double via
				// ResourceLoader.GetDouble, so it is rounded to the decimals the format allows
				// before it is returned.
				value = ResourceLoader.GetDouble( this.TickFormat( roundedScale * Math.Pow( 10, baseValue ), numberFormat ), 1.0 );
			}

			return ( value );
		}

		/// <summary>
		/// Formats the value to numeric value on specified format
		/// </summary>
		/// <param name="value">Value to be formatted</param>
		/// <param name="format">Format specified for value</param>
		/// <returns> Formatted value </returns>
		private string TickFormat( double value, string format )
		{
			string fractionText;
			string valueText;
			string integerText;
			int factor;
			
			string decimalFormat = format;
			// The format's whole-number part, parsed and printed, is cut from the front; the
			// length of what remains, minus one, is used below as the number of decimal places.
			string integerPart = Math.Floor( ResourceLoader.GetDouble( format, 0.0 ) ).ToString();
			decimalFormat = decimalFormat.Substring( integerPart.Length);

			if( decimalFormat.Length > 0 )
			{
				// factor is 10 to the power of (decimal part length - 1): a 3-character decimal
				// part gives 100, so 0.1234 rounds to 0.12.
				factor = 1;
				for ( int i = 0; i < decimalFormat.Length - 1;	i++ )
				{
					factor *= 10;
				}

				value = Math.Round( value * factor, 0 ) / factor;
			}

			// fractionText becomes "0" followed by the value's text after its integer digits, such
			// as "0.12" for 0.12; when it is longer than the decimal part plus one, the surplus is
			// cut from the end of the value's text.
			fractionText = value.ToString();
			integerText = Math.Floor( value ).ToString();
			fractionText = "0" + fractionText.Substring( integerText.Length);
			valueText = value.ToString();

			if( fractionText.Length > decimalFormat.Length )
			{
				return valueText.Substring( 0, valueText.Length - ( fractionText.Length - decimalFormat.Length - 1 ) );
			}
			else
			{
				return valueText;
			}
		}

		/// <summary>
		/// Builds percentage data: each cell of newData is |value| times 100 divided by its
		/// original category's Total, with NaN kept as NaN, so a Total of 40 turns -30 into 75. The
		/// result is a new ArrayDataSource with copied categories and series that become the
		/// displayed lists. Each copy's Original points to its source, which CreateLabel uses to
		/// show the raw value.
		/// </summary>
		private IChartDataSource Reorganize100Data( IChartDataSource ds )
		{
			CategoryList newCategoryLst = new CategoryList( null );
			SeriesList newSeriesLst = new SeriesList( null );
			
			// Rows are indexed by each original category's Index, so every Index must lie below
			// the settings' category count.
			double[,] newData = new double[ this.chartSettings.CategoryList.Count, this.dispSeriesList.Count ];

			for ( int i = 0; i < this.chartSettings.CategoryList.Count; i++	)
			{	
				Category orgCat = this.chartSettings.CategoryList[ i ];
				Category copyCat = new Category( newCategoryLst );
				copyCat.CopyFrom( orgCat );	
				copyCat.Index = orgCat.Index;
				copyCat.Original = orgCat;			
				newCategoryLst.Add( copyCat );

				for ( int j = 0; j < this.dispSeriesList.Count; j++ )
				{
					Series orgSeries = this.dispSeriesList[ j ];
					
					Series copySeries;

					// Series copies are made once, on the first category, and reused by position
					// for later rows; with no categories the new series list stays empty.
					if ( i == 0 )
					{
						copySeries = new Series( newSeriesLst );
						copySeries.CopyFrom( orgSeries );
						copySeries.Index = j;
						newSeriesLst.Add( copySeries );
						copySeries.Original = orgSeries;
					}
					else
						copySeries = newSeriesLst[ j ];

					double dataValue = ds[ orgCat.Index, orgSeries.Index ];
					double calcValue = double.IsNaN( dataValue )?double.NaN:( Math.Abs( dataValue ) * 100 / orgCat.Total);
					newData[ copyCat.Index, copySeries.Index ] = calcValue;
				}
			}

			ArrayDataSource ds100 = new ArrayDataSource( newData, DataOrientation.CategoryInRow );
			for ( int i = 0; i < this.chartSettings.CategoryList.Count; i++	)
			{
				Category orgCat = this.chartSettings.CategoryList[ i ];
				Category copyCat = newCategoryLst[ i ];

				for ( int j = 0; j < this.dispSeriesList.Count; j++ )
				{
					Series orgSeries = this.dispSeriesList[ j ];	
					Series copySeries = newSeriesLst[ j ];

					// The second pass copies each original DataPoint onto the matching ds100
					// point, pairing copies and originals by position.
					DataPoint point = ds[ orgCat, orgSeries ];
					DataPoint newPoint = ds100[ copyCat, copySeries ];

					newPoint.CopyFrom( point );										
				}
			}

			newCategoryLst.RecalculateScales( ds100 );
			newSeriesLst.RecalculateScales( ds100 );
			
			this.dispCategoryList = newCategoryLst;
			this.dispSeriesList = newSeriesLst;

			foreach ( Category category in this.dispCategoryList )
			{
				// Category and series high scales are rounded and low scales set to zero, so the
				// bounds the scale calculation reads start at zero.
				category.HighScale = Math.Round(category.HighScale);
				category.LowScale = 0;
			}

			foreach ( Series series in this.dispSeriesList )
			{
				series.HighScale = Math.Round(series.HighScale);
				series.LowScale = 0;
			}

			return ds100;
		}

        /// <summary>
        /// Turns the first displayed series into Kagi line ends. Each row of the new single-column
        /// source holds the price where a line ends, and a new row starts only when the price
        /// reverses by at least the reversal gap. NaN prices are skipped. Copied categories mark
        /// the price that opened each row, and the new source and copies replace the displayed
        /// lists. With no displayed series it returns null.
        /// </summary>
        private IChartDataSource ReorganizeKagiData(IChartDataSource ds)
        {
            CategoryList newCategoryLst = new CategoryList(null);
            SeriesList newSeriesLst = new SeriesList(null);

            if (this.dispSeriesList.Count > 0)
            {
                Kagi kagi = this.chartSettings.ChartSpecific.Kagi;

                Series orgSeries = this.dispSeriesList[0];

                double lastValue = double.NaN;

                Series copySeries = new Series(newSeriesLst);
                copySeries.CopyFrom(orgSeries);
                copySeries.Index = 0;
                newSeriesLst.Add(copySeries);
                copySeries.Original = orgSeries;

                // One row more than the categories, so that with none the trim below still finds
                // row 0.
                double[,] newData = new double[this.chartSettings.CategoryList.Count + 1, 1];

                // index is the row of the line being extended. direction is 0 until a second,
                // different valid price arrives, then 1 while rising and -1 while falling.
                // lastHighValue and lastLowValue track the line's extremes.
                int index = 0;
                int direction = 0;
                double lastHighValue = 0;
                double lastLowValue = 0;
                for (int i = 0; i < this.chartSettings.CategoryList.Count; i++)
                {
                    Category orgCat = this.chartSettings.CategoryList[i];
                    double value = ds[orgCat.Index, orgSeries.Index];

                    if (!double.IsNaN(value))
                    {
                        if (!double.IsNaN(lastValue))
                        {
                            switch (direction)
                            {
                                //depend on old direction
                                case -1:
                                    // A further fall extends the current line down; a rise starts
                                    // a new row only if its distance from the line's low reaches
                                    // the gap.
                                    if (lastValue >= value)
                                    {
                                        newData[index, 0] = Math.Min(value, newData[index, 0]);
                                        lastLowValue = Math.Min(value, lastLowValue);
                                    }
                                    else
                                    {
                                        double gap = 0;
                                        // The gap is ReversalAmount percent of the previous price,
                                        // or ReversalAmount itself: 10 percent of 50 is 5.
                                        if (kagi.IsPercentage)
                                            gap = Math.Abs((lastValue)* kagi.ReversalAmount / 100);
                                        else
                                            gap = Math.Abs(kagi.ReversalAmount);
                                        // Example with a fixed gap of 5, falling to a low of 40: a
                                        // price of 43 is ignored, and a later 46 starts a rising
                                        // line at row index+1.
                                        if (gap <= (Math.Abs(value - lastLowValue)))
                                        {
                                            newData[++index, 0] = value;

                                            Category copyCat = new Category(newCategoryLst);
                                            copyCat.CopyFrom(orgCat);
                                            copyCat.Index = index;
                                            copyCat.Original = orgCat;
                                            newCategoryLst.Add(copyCat);

                                            direction = 1;
                                            lastHighValue = value;
                                        }
                                    }
                                    break;
                                // Equal prices leave the direction undetermined and change
                                // nothing; the first move overwrites row index, the second row
                                // written for the first price.
                                case 0:
                                    //direction is not determined yet
                                    if (lastValue < value)
                                    {
                                        direction = 1;
                                        newData[index, 0] = value;
                                        lastHighValue = value;
                                    }
                                    else if (lastValue > value)
                                    {
                                        direction = -1;
                                        newData[index, 0] = value;
                                        lastLowValue = value;

                                    }
                                    break;
                                //depend on old direction
                                case 1:
                                    // Mirror of the falling case: rises extend the line up, and a
                                    // drop of at least the gap below the line's high opens a
                                    // falling row.
                                    if (lastValue <= value)
                                    {
                                        newData[index, 0] = Math.Max(value, newData[index, 0]);
                                        lastHighValue = Math.Max(value, lastHighValue);
                                    }
                                    else
                                    {
                                        double gap = 0;
                                        if (kagi.IsPercentage)
                                            gap = Math.Abs((lastValue) * kagi.ReversalAmount / 100);
                                        else
                                            gap = Math.Abs(kagi.ReversalAmount);
                                        if (gap <= (Math.Abs(value - lastHighValue)))
                                        {
                                            newData[++index, 0] = value;
                                            Category copyCat = new Category(newCategoryLst);
                                            copyCat.CopyFrom(orgCat);
                                            copyCat.Index = index;
                                            copyCat.Original = orgCat;
                                            newCategoryLst.Add(copyCat);

                                            direction = -1;
                                            lastLowValue = value;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // A last price has no category after it to end its line: it draws
                            // nothing.
                            if (i + 1 == this.chartSettings.CategoryList.Count)
                                break;
                            //first value starts the first line
                            newData[index++, 0] = value;
                            newData[index, 0] = value;

                            Category newCat = new Category(newCategoryLst);
                            newCat.CopyFrom(orgCat);
                            newCat.Index = index - 1;
                            newCat.Original = orgCat;
                            newCategoryLst.Add(newCat);

                            // The second category is the next one in the settings' list, even if
                            // its price is NaN.
                            orgCat = this.chartSettings.CategoryList[i + 1];
                            //add one more lines to fill up this category
                            newCat = new Category(newCategoryLst);
                            newCat.CopyFrom(orgCat);
                            newCat.Index = index;
                            newCat.Original = orgCat;
                            newCategoryLst.Add(newCat);

                            lastHighValue = value;
                            lastLowValue = value;
                        }

                        // lastValue follows every valid price, including ones that neither extend
                        // nor reverse a line, so a percentage gap comes from the latest price.
                        lastValue = value;
                    }
                }

                // The buffer is trimmed to the rows used, index + 1.
                double[,] newArrayData = new double[index + 1, 1];
                for (int i = 0; i < index + 1; i++)
                    newArrayData[i, 0] = newData[i, 0];

                ArrayDataSource kagiDS = new ArrayDataSource(newArrayData, DataOrientation.CategoryInRow);

                newCategoryLst.RecalculateScales(kagiDS);
                newSeriesLst.RecalculateScales(kagiDS);

                this.dispCategoryList = newCategoryLst;
                this.dispSeriesList = newSeriesLst;

                return kagiDS;
            }

            return null;
        }

        /// <summary>
        /// Turns the first displayed series into Renko boxes. The first valid price sets a band,
        /// and each later price at least BoxSize above the band's top or below its bottom adds one
        /// box and moves the band one box that way, however far the price moved. Each row has three
        /// columns, held by three copies of the series: the price, the box edge, and 1 for up or -1
        /// for down. With no displayed series it returns null.
        /// </summary>
        private IChartDataSource ReorganizeRenkoData(IChartDataSource ds)
        {
            CategoryList newCategoryLst = new CategoryList(null);
            SeriesList newSeriesLst = new SeriesList(null);

            if (this.dispSeriesList.Count > 0)
            {
                Renko renko = this.chartSettings.ChartSpecific.Renko;

                Series orgSeries = this.dispSeriesList[0];

                double lastValue = double.NaN;

                Series copySeries = new Series(newSeriesLst);
                copySeries.CopyFrom(orgSeries);
                copySeries.Index = 0;
                newSeriesLst.Add(copySeries);
                copySeries.Original = orgSeries;

                copySeries = new Series(newSeriesLst);
                copySeries.CopyFrom(orgSeries);
                copySeries.Index = 1;
                newSeriesLst.Add(copySeries);
                copySeries.Original = orgSeries;

                copySeries = new Series(newSeriesLst);
                copySeries.CopyFrom(orgSeries);
                copySeries.Index = 2;
                newSeriesLst.Add(copySeries);
                copySeries.Original = orgSeries;

                double[,] newData = new double[this.chartSettings.CategoryList.Count, 3];

                int index = 0;
                double lastHighValue = 0;
                double lastLowValue = 0;
                double boxSize = renko.BoxSize;
                for (int i = 0; i < this.chartSettings.CategoryList.Count; i++)
                {
                    Category orgCat = this.chartSettings.CategoryList[i];
                    double value = ds[orgCat.Index, orgSeries.Index];

                    if (!double.IsNaN(value))
                    {
                        if (!double.IsNaN(lastValue))
                        {
                            // Example with BoxSize 10 and a first price of 100: 125 adds (125,
                            // 110, 1) and the band becomes 100..110; 104 adds nothing; 88 adds
                            // (88, 100, -1) and the band becomes 90..100.
                            if (value - lastHighValue >= boxSize)
                            {
                                newData[index, 0] = value;
                                newData[index, 1] = lastHighValue + boxSize;
                                newData[index++, 2] = 1;

                                lastLowValue = lastHighValue;
                                lastHighValue += boxSize;

                                Category copyCat = new Category(newCategoryLst);
                                copyCat.CopyFrom(orgCat);
                                copyCat.Index = index - 1;
                                copyCat.Original = orgCat;
                                newCategoryLst.Add(copyCat);
                            }
                            else if (lastLowValue - value >= boxSize)
                            {
                                newData[index, 0] = value;
                                newData[index, 1] = lastLowValue;
                                newData[index++, 2] = -1;

                                lastHighValue = lastLowValue;
                                lastLowValue -= boxSize;

                                Category copyCat = new Category(newCategoryLst);
                                copyCat.CopyFrom(orgCat);
                                copyCat.Index = index - 1;
                                copyCat.Original = orgCat;
                                newCategoryLst.Add(copyCat);
                            }
                        }
                        else
                        {
                            // The first valid price only sets the band, so it never creates a box
                            // row.
                            lastHighValue = value;
                            lastLowValue = value;
                        }

                        lastValue = value;
                    }
                }

                // Only the index rows that hold boxes are kept; with no boxes the source has zero
                // rows.
                double[,] newArrayData = new double[index, 3];
                for (int i = 0; i < index; i++)
                {
                    newArrayData[i, 0] = newData[i, 0];
                    newArrayData[i, 1] = newData[i, 1];
                    newArrayData[i, 2] = newData[i, 2];
                }

                ArrayDataSource renkoDS = new ArrayDataSource(newArrayData, DataOrientation.CategoryInRow);

                newCategoryLst.RecalculateScales(renkoDS);
                newSeriesLst.RecalculateScales(renkoDS);

                this.dispCategoryList = newCategoryLst;
                this.dispSeriesList = newSeriesLst;

                return renkoDS;
            }

            return null;
        }

        #endregion

        #region Property

        /// <summary>
        /// Type of the chart used
        /// </summary>
        internal ChartType ChartType
		{
			get 
			{
				// A Default type defers to the chart-wide setting.
				return ( this.m_eChartType == ChartType.Default ) ? this.chartSettings.ChartType : this.m_eChartType;
			}
		}	
			
		/// <summary>
		/// Determine the type of chart used 
		/// </summary>
		internal ChartTypeProperties ChartTypeProperties
		{
			get 
			{
				return this.chartTypeProperties;
			}
		}

		/// <summary>
		/// Value axis setting.
		/// </summary>
		internal ValueAxis ValueAxis
		{
			get 
			{
				return this.valueAxis;
			}
		}
		
		/// <summary>
		/// Minimum value of chart scale index
		/// </summary>
		internal double LowScale
		{
			get 
			{
				return this.lowScale;
			}
		}
		
		/// <summary>
		/// Maximum value of chart scale index
		/// </summary>
		internal double HighScale
		{
			get
			{
				return this.highScale;
			}
		}

		/// <summary>
		/// Range between maximum and minimum value of chart scale index
		/// </summary>
		internal double Scale
		{
			get
			{
				return this.valueRange;
			}
		}

		/// <summary>
		/// Meaningful only after an auto-scaled ScatterXY ApplyDataSource; other auto-scaled types
		/// leave this at positive infinity and HighXScale at negative infinity.
		/// </summary>
		internal double LowXScale
		{
			get
			{
				return this.lowXScale;
			}
		}

		internal double HighXScale
		{
			get
			{
				return this.highXScale;
			}
		}

		/// <summary>
		/// Width of the X range; only the ScatterXY path assigns it.
		/// </summary>
		internal double XScale
		{
			get
			{
				return this.xValueRange;
			}
		}

		/// <summary>
		/// Displaying category list
		/// </summary>
		internal CategoryList CategoryList
		{
			get 
			{
				return this.dispCategoryList;
			}
		}

		/// <summary>
		/// Displaying series list
		/// </summary>
		internal SeriesList SeriesList
		{
			get 
			{
				return this.dispSeriesList;
			}
		}

		/// <summary>
		/// Value of given category and series
		/// </summary>
		internal double this[  Category category, Series series ]
		{
			get 
			{
				// The value is clamped to the axis: above CalcMax becomes CalcMax, and below
				// NegativeMin (when set), or else below CalcMin, becomes that bound, so a CalcMax
				// of 100 turns 150 into 100. NaN fails every comparison and is returned as it is.
				// With no data the result is NaN.
				double value = double.NaN;

				if ( this.chartData != null )
				{
					value = this.chartData[ category, series ].Value;
					value = ( value >= this.valueAxis.CalcMax )? this.valueAxis.CalcMax : value;
					value = ( this.valueAxis.IsNegativeMinSet ) ? ( ( this.valueAxis.NegativeMin > value )? this.valueAxis.NegativeMin : value)
						: ( ( value <= this.valueAxis.CalcMin ) ? this.valueAxis.CalcMin : value );	
				}
				return value;
			}
		}

		/// <summary>
		/// Value of given category and series index
		/// </summary>
		internal double this[  int category, int series ]
		{
			get 
			{
				double value = double.NaN;

				// Same clamping as the Category and Series indexer, reading the data by index.
				if ( this.chartData != null )
				{
					value = this.chartData[ category, series ];
					value = ( value >= this.valueAxis.CalcMax ) ? this.valueAxis.CalcMax : value;
					value = ( this.valueAxis.IsNegativeMinSet ) ? ( ( this.valueAxis.NegativeMin > value )? this.valueAxis.NegativeMin : value)
						: ( ( value <= this.valueAxis.CalcMin ) ? this.valueAxis.CalcMin : value );
				}
				return value;
			}
		}

		/// <summary>
		/// Actual data source used for chart
		/// </summary>
		internal IChartDataSource Data
		{
			get 
			{
				// For 100%, Kagi and Renko types this is the converted source, not the settings'
				// data.
				return this.chartData;
			}
		}
		#endregion

		#region Label Formatting

		/// <summary>
		/// Builds a label for one point by passing format arguments to chartSettings.Element.Label
		/// and wrapping that label in a RotatedText sized to its text. The arguments are value,
		/// object, percentage, category title and series title. For 100% charts the first two come
		/// from the original point, found through the Original links that Reorganize100Data sets,
		/// and the percentage slot takes the converted value.
		/// </summary>
		internal RotatedText CreateLabel( Category category, Series series )
		{
			DataPoint point = this.chartData[ category, series ];

			object[] formatArgs;

			if ( this.ChartTypeProperties.IsChart100 )
			{
				DataPoint orgPoint = this.chartSettings.Data[category.Original, series.Original];
				formatArgs = new object[] { orgPoint.Value, orgPoint.Object, point.Value, category.Original.Title, series.Original.Title };
			}
			else
				formatArgs = new object[] { point.Value, point.Object, point.CalculatePercentage(this.chartSettings.Element.PercentageMode),category.Title, series.Title };
			chartSettings.Element.Label.SetValueInternal(ResourceStrings.CategoryLabelFormat, formatArgs, false);

			RotatedText label = new RotatedText(chartSettings.Element.Label, new System.Drawing.Size(0, 0), chartSettings.Element.Label.Rotation);
			label.Size = label.TextSize;  // Set to Auto
			return label; 
		}

        /// <summary>
        /// Like CreateLabel, but it appends the X-axis series point's value and object and that
        /// series' title at positions 5 to 7, counting from zero, and uses ChartGroupLabelFormat.
        /// </summary>
        internal RotatedText CreateSeriesPairLabel(Category category, Series series, Series xAxisSeries)
        {
            DataPoint point = this.chartData[category, series];

            DataPoint extraPoint = this.chartData[category, xAxisSeries];

            object[] formatArgs = new object[] { point.Value, point.Object, point.CalculatePercentage(this.chartSettings.Element.PercentageMode), category.Title, series.Title,
                                                    extraPoint.Value, extraPoint.Object, xAxisSeries.Title};

            chartSettings.Element.Label.SetValueInternal(ResourceStrings.ChartGroupLabelFormat, formatArgs, false);

            RotatedText label = new RotatedText(chartSettings.Element.Label, new System.Drawing.Size(0, 0), chartSettings.Element.Label.Rotation);
            label.Size = label.TextSize;  // Set to Auto
            return label;
        }

		#endregion
	}
