/*
 * Chooses the data source a chart layer draws from and works out the value range its axis is
 * scaled to. PrepareData passes the caller's source through for most chart types. For percentage,
 * Kagi and Renko types it builds a new ArrayDataSource whose own category and series lists replace
 * the layer's lists. The range comes from the data and is rounded to NiceNum ticks, unless the
 * value axis has both Min and Max set. Series must be added with AddSeries before PrepareData, and
 * the indexers and CreateElementLabel read only the source that PrepareData stored.
 */
#region Using directives

using System;
using Cylarel.Chart.CF.Layout;

#endregion

namespace Cylarel.Chart.CF.Regions
{
    internal sealed class Layer
    {
        /// <summary>
        /// Supplies the chart-wide type, the shared category list, the Kagi and Renko settings, the
        /// original data and the element label.
        /// </summary>
        private ChartSettings m_oChart = null;
        /// <summary>
        /// ChartType.None means the layer follows the chart's own type; see the ChartType property.
        /// </summary>
        private ChartType m_eChartType = ChartType.None;
        private ChartTypeProperties m_oChartProps;
        private ValueAxis m_oValueAxis;
        /// <summary>
        /// Starts as the chart's category list, but Prepare100, PrepareKagi and PrepareRenko swap
        /// in lists that match their rebuilt tables.
        /// </summary>
        private CategoryList m_oCategoryList;
        private SeriesList m_oSeriesList;
        /// <summary>
        /// Stays null until PrepareData stores a source; while it is null the indexers return NaN.
        /// </summary>
        private Data.IChartDataSource m_oDataSource = null;
        private double m_dHighScale = 0.0d;
        private double m_dLowScale = 0.0d;
        /// <summary>
        /// The X range is computed only for ScatterXY layers.
        /// </summary>
        private double m_dHighXScale = 0.0d;
        private double m_dLowXScale = 0.0d;
        /// <summary>
        /// The category and series scales are folded in with Math.Max and Math.Min against the
        /// field's current value and are never reset, so they start from 0.
        /// </summary>
        private double m_dCategoryHighScale = 0.0d;
        private double m_dCategoryLowScale = 0.0d;
        private double m_dSeriesHighScale = 0.0d;
        private double m_dSeriesLowScale = 0.0d;
        /// <summary>
        /// Holds HighScale minus LowScale; PrepareData sets it last, after rounding to ticks.
        /// </summary>
        private double m_dScale = 0.0d;
        private double m_dXScale = 0.0d;
        private double m_dTick = 0.0d;

        /// <summary>
        /// m_oChart and m_eChartType are stored first because the ChartType property, used to build
        /// ChartTypeProperties, reads both of them.
        /// </summary>
        public Layer(ChartSettings aoChart, ChartType aeChartType, ValueAxis aoValueAxis)
        {
            this.m_oChart = aoChart;
            this.m_eChartType = aeChartType;
            this.m_oValueAxis = aoValueAxis;
            this.m_oChartProps = new ChartTypeProperties(this.ChartType);
            this.m_oCategoryList = this.m_oChart.CategoryList;
            this.m_oSeriesList = new SeriesList(null);
        }

        /// <summary>
        /// Series must be added before PrepareData, which reads m_oSeriesList both to transform the
        /// data and to size the range.
        /// </summary>
        internal void AddSeries(Series aoSeries)
        {
            this.m_oSeriesList.Add(aoSeries);
        }

        /// <summary>
        /// Stores the data source for the chart type, then sets HighScale, LowScale and Scale, and
        /// for ScatterXY also the X range. It throws ArgumentException when the final range is
        /// empty or inverted.
        /// </summary>
        internal void PrepareData(Data.IChartDataSource aoDataSource)
        {
            // A chart type not listed here leaves m_oDataSource as it was. On a first call that is
            // null, which leads to the fixed range below.
            switch (this.ChartType)
            {
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.Bar:
                case ChartType.BarStacked:
                case ChartType.Bubble:
                case ChartType.Column:
                case ChartType.ColumnStacked:
                case ChartType.Doughnut:
                case ChartType.FinancialBar:
                case ChartType.Funnel:
                case ChartType.JapaneseCandlestick:
                case ChartType.Line:
                case ChartType.Pie:
                case ChartType.PieStacked:
                case ChartType.Pyramid:
                case ChartType.RangeArea:
                case ChartType.RangeColumn:
                case ChartType.ScatterXY:
                case ChartType.StepLine:
                case ChartType.ZeroAxisBar:
                case ChartType.ZeroAxisColumn:
                    this.m_oDataSource = aoDataSource;
                    break;
                case ChartType.Area100:
                case ChartType.Bar100:
                case ChartType.Column100:
                    this.m_oDataSource = this.Prepare100(aoDataSource);
                    break;
                case ChartType.Kagi:
                    this.m_oDataSource = this.PrepareKagi(aoDataSource);
                    break;
                case ChartType.Renko:
                    this.m_oDataSource = this.PrepareRenko(aoDataSource);
                    break;
            }
            if (this.m_oDataSource != null && this.m_oCategoryList.Count > 0 && this.m_oSeriesList.Count > 0)
            {
                int liCategories = this.m_oCategoryList.Count; int liSeries = this.m_oSeriesList.Count;

                if (this.m_oValueAxis != null)
                {
                    // Both axis bounds must be set to skip the automatic range. If only one is
                    // set, both are computed.
                    if (!this.m_oValueAxis.IsMinSet || !this.m_oValueAxis.IsMaxSet)
                    {
                        // High and low both start at 0, so the computed range always includes
                        // zero. Example: values 5 to 9 give a range of 0 to 9, not 5 to 9.
                        this.m_dHighScale = 0;
                        this.m_dLowScale = 0;
                        // The X bounds start at the infinities, so the first X value sets both of
                        // them.
                        this.m_dHighXScale = double.NegativeInfinity;
                        this.m_dLowXScale = double.PositiveInfinity;

                        bool bScatter = this.ChartType == ChartType.ScatterXY;

                        for (int i = 0; i < liCategories; i++)
                        {
                            Category oCategory = this.m_oCategoryList[i];
                            for (int j = 0; j < liSeries; j++)
                            {
                                Series oSeries = this.m_oSeriesList[j];
                                double ldData = this.m_oDataSource[oCategory, oSeries].Value;
                                // NaN cells count as 0, so gaps pull the range toward zero rather
                                // than being ignored.
                                ldData = double.IsNaN(ldData) ? 0.0d : ldData;

                                // In a scatter layer the series at positions 0, 2, 4 and so on
                                // feed the X range, and the series at odd positions feed the value
                                // range.
                                if (bScatter && (j % 2) == 0)
                                {
                                    double ldXData = this.m_oDataSource[oCategory.Index, oSeries.Index];
                                    ldXData = double.IsNaN(ldXData) ? 0.0d : ldXData;

                                    this.m_dHighXScale = Math.Max(this.m_dHighXScale, ldXData);
                                    this.m_dLowXScale = Math.Min(this.m_dLowXScale, ldXData);
                                }
                                else if (!bScatter || (j % 2) != 0)
                                {
                                    this.m_dHighScale = Math.Max(this.m_dHighScale, ldData);
                                    this.m_dLowScale = Math.Min(this.m_dLowScale, ldData);
                                }

                                // The series scales are read once per series, during the first
                                // category.
                                if (i == 0)
                                {
                                    this.m_dSeriesHighScale = Math.Max(this.m_dSeriesHighScale, oSeries.HightScale);
                                    this.m_dSeriesLowScale = Math.Min(this.m_dSeriesLowScale, oSeries.LowScale);
                                }
                            }
                            this.m_dCategoryHighScale = Math.Max(m_dCategoryHighScale, oCategory.HightScale);
                            this.m_dCategoryLowScale = Math.Min(m_dCategoryLowScale, oCategory.LowScale);
                        }
                        // Stacked charts size the axis from the per-category scales instead of
                        // from single cells.
                        if (this.ChartTypeProperties.IsStackedChart)
                        {
                            this.m_dHighScale = this.m_dCategoryHighScale;
                            this.m_dLowScale = this.m_dCategoryLowScale;
                        }
                        // With all values zero, high and low are both 0, so the range is widened
                        // by 1 to -1..1 so that a tick can be computed.
                        if (this.m_dHighScale == this.m_dLowScale)
                        {
                            double ldValue = (this.m_dHighScale == 0.0d) ? 1.0d : NiceNum(this.m_dHighScale);

                            this.m_dHighScale = this.m_dHighScale + ldValue;
                            this.m_dLowScale = this.m_dLowScale - ldValue;
                        }

                        this.m_dScale = this.m_dHighScale - this.m_dLowScale;
                        this.m_dTick = this.m_dScale / this.m_oValueAxis.MajorTicks;
                        // Example: a range of 0 to 47 with MajorTicks 5 gives 9.4, and NiceNum
                        // turns that into 10.
                        this.m_dTick = NiceNum(this.m_dTick);

                        // Rounds outward to whole ticks: 47 with tick 10 becomes 5 ticks, which is
                        // 50. The low side rounds |low| up and negates it, so -12 becomes -20.
                        this.m_dHighScale = Math.Ceiling(this.m_dHighScale / this.m_dTick);
                        this.m_dLowScale = -Math.Ceiling(Math.Abs(this.m_dLowScale) / this.m_dTick);

                        this.m_dHighScale *= this.m_dTick;
                        this.m_dLowScale *= this.m_dTick;

                        if (bScatter)
                        {
                            // Unlike the value range, X can collapse to a nonzero value. For
                            // example, every x equal to 4 gives NiceNum(4) = 5, and the range
                            // becomes -1..9.
                            if (this.m_dHighXScale == this.m_dLowXScale)
                            {
                                double ldValue = (this.m_dHighXScale == 0.0d) ? 1.0d : NiceNum(this.m_dHighXScale);

                                this.m_dHighXScale = this.m_dHighXScale + ldValue;
                                this.m_dLowXScale = this.m_dLowXScale - ldValue;
                            }

                            this.m_dXScale = this.m_dHighXScale - this.m_dLowXScale;

                            // Divides by the number of point pairs plus one. For example, 10
                            // categories and 2 series give 10*2/2+1 = 11, so a span of 100 gives
                            // 9.09, which NiceNum turns into 10.
                            double ldTickX = m_dXScale / (this.m_oCategoryList.Count * this.m_oSeriesList.Count / 2.0d + 1);
                            ldTickX = NiceNum(ldTickX);

                            this.m_dHighXScale = Math.Ceiling(this.m_dHighXScale / ldTickX);
                            // The X low edge uses Floor, so positive minimums round down too. For
                            // example, with tick 10, an x range of 23 to 98 becomes 20 to 100.
                            this.m_dLowXScale = Math.Floor(this.m_dLowXScale / ldTickX);

                            this.m_dHighXScale *= ldTickX;
                            this.m_dLowXScale *= ldTickX;

                            this.m_dXScale = this.m_dHighXScale - this.m_dLowXScale;
                        }
                    }
                    else
                    {
                        // When both bounds are set, the axis values are used as given, with no
                        // tick rounding.
                        this.m_dHighScale = this.m_oValueAxis.Max;
                        this.m_dLowScale = this.m_oValueAxis.Min;
                    }
                }
            }
            else
            {
                // With no source, categories or series, the layer still gets a usable range of -10
                // to 10.
                this.m_dHighScale = 10.0d;
                this.m_dLowScale = -10.0d;
            }

            this.m_dScale = this.m_dHighScale - this.m_dLowScale;
            // Catches an axis whose Max is not above its Min. For example, Min 5 and Max 5 give a
            // Scale of 0 and throw.
            if (this.m_dScale <= 0.0d)
            {
                string lsError = string.Format("Chart Scale Max ({0}) is less or equal Scale Min ({1})", this.m_dHighScale, this.m_dLowScale);
                throw (new System.ArgumentException(lsError));
            }
        }

        #region Private methods: NiceNum, RoundAsTemplate, Prepare100, PrepareKagi, PrepareRenko

        /// <summary>
        /// Rounds a number to 1, 2, 5 or 10 times a power of ten, and returns 0 for 0. The result
        /// passes through RoundAsTemplate so that small powers keep only their own decimals.
        /// </summary>
        private double NiceNum(double adNumber)
        {
            if (adNumber != 0.0d)
            {
                // 2.30258509299 is ln 10, so this is floor(log10 |x|). For example, 0.0234 gives
                // -2.
                double ldExp = Math.Floor(Math.Log(Math.Abs(adNumber)) / 2.30258509299);
                double ldFract = adNumber / Math.Pow(10.0d, ldExp);
                double ldNiceFract;

                // The fraction falls in [1, 10) for a positive input and picks the next step at or
                // above it. For example, 9.4 gives 10, 2.34 gives 5, and 1.0 stays 1.
                if (ldFract <= 1.0d)
                {
                    ldNiceFract = 1.0d;
                }
                else if (ldFract <= 2.0d)
                {
                    ldNiceFract = 2.0d;
                }
                else if (ldFract <= 5.0d)
                {
                    ldNiceFract = 5.0d;
                }
                else
                {
                    ldNiceFract = 10.0d;
                }

                string lsTemplate = "1";
                if (ldExp < 0.0d)
                {
                    lsTemplate = "0.";
                    // Builds 10^exp as decimal text. An exp of -1 gives "0.1", and an exp of -3
                    // adds two zeros to give "0.001".
                    for (int i = (int)(ldExp + 1.0d); i < 0; i++)
                    {
                        lsTemplate += "0";
                    }
                    lsTemplate += "1";
                    ResourceLoader.GetDouble(lsTemplate, 1.0d / 10.0d);
                }
                // Example: for 0.0234 the nice value is 5 * 10^-2, which is 0.05, rounded against
                // the template "0.01".
                return (ResourceLoader.GetDouble(this.RoundAsTemplate(ldNiceFract * Math.Pow(10.0d, ldExp), lsTemplate), 1.0d));
            }
            return (0.0d);
        }

        /// <summary>
        /// Rounds adTarget to as many decimals as the template has, then cuts the text of the
        /// result to that length. NiceNum always passes a positive target.
        /// </summary>
        private string RoundAsTemplate(double adTarget, string asTemplate)
        {
            string lsTemplate = asTemplate;
            double ldInteger = Math.Floor(ResourceLoader.GetDouble(asTemplate, 0.0d));
            string lsInteger = ldInteger.ToString();

            // Drops the integer part of the template. For example, "0.01" becomes ".01" and "1"
            // becomes empty, which leaves the target unrounded.
            lsTemplate = lsTemplate.Substring(lsInteger.Length);

            if (lsTemplate.Length > 0)
            {
                int liRound = 1;
                // Gives 10 to the power of the template's decimal count. For example, ".01" has
                // length 3, which gives 100.
                for (int i = 0; i < lsTemplate.Length - 1; i++)
                {
                    liRound *= 10;
                }
                adTarget = Math.Round(adTarget * liRound) / liRound;
            }

            string lsResult = adTarget.ToString();
            string lsTargetInteger = Math.Floor(adTarget).ToString();
            // Builds the target's fractional text with a leading "0", so that its length can be
            // compared with the template.
            lsResult = "0" + lsResult.Substring(lsTargetInteger.Length);

            string lsTrimmed = adTarget.ToString();
            if (lsResult.Length > lsTemplate.Length)
            {
                // Removes the digits beyond the template. For example, the text
                // "0.30000000000000004" with the template ".1" loses 19-2-1 = 16 characters, which
                // leaves "0.3".
                lsTrimmed = lsTrimmed.Substring(0, lsTrimmed.Length - (lsResult.Length - lsTemplate.Length - 1));
            }

            return (lsTrimmed);
        }

        /// <summary>
        /// Rebuilds the data as each cell's share of its category's Total, in percent. It uses
        /// copies of the categories and series that keep a link to their Original objects, which
        /// CreateElementLabel uses to reach the raw values.
        /// </summary>
        private Data.IChartDataSource Prepare100(Data.IChartDataSource aoDataSource)
        {
            CategoryList loCategoryList = new CategoryList(null);
            SeriesList loSeriesList = new SeriesList(null);
            // The rows are addressed by each category's Index, so this relies on the original
            // Index values lying within 0 to Count-1.
            double[,] ladData = new double[this.m_oChart.CategoryList.Count, this.m_oSeriesList.Count];

            for (int i = 0; i < this.m_oChart.CategoryList.Count; i++)
            {
                Category loOrigCategory = this.m_oChart.CategoryList[i];
                Category loCategory = new Category(loCategoryList);

                loCategory.CopyFrom(loOrigCategory);

                loCategory.Index = loOrigCategory.Index;
                loCategory.Original = loOrigCategory;
                loCategoryList.Add(loCategory);

                for (int j = 0; j < this.m_oSeriesList.Count; j++)
                {
                    Series loOrigSeries = this.m_oSeriesList[j];
                    Series loSeries;

                    // The series copies are made once, while the first category is handled, and
                    // are reused for the later categories.
                    if (i == 0)
                    {
                        loSeries = new Series(loSeriesList);

                        loSeries.CopyFrom(loOrigSeries);

                        loSeries.Index = j;
                        loSeriesList.Add(loSeries);

                        loSeries.Original = loOrigSeries;
                    }
                    else
                    {
                        loSeries = loSeriesList[j];
                    }

                    double ldData = aoDataSource[loOrigCategory.Index, loOrigSeries.Index];
                    // Example: a value of -30 in a category whose Total is 120 becomes 25. NaN
                    // cells stay NaN, so gaps are kept.
                    double ldValue = (double.IsNaN(ldData)) ? double.NaN : Math.Abs(ldData) * 100.0d / loOrigCategory.Total;
                    ladData[loCategory.Index, loSeries.Index] = ldValue;
                }
            }

            Data.ArrayDataSource loResult = new Data.ArrayDataSource(ladData, Cylarel.Chart.CF.Data.DataOrientation.CategoryInRow);

            // A second pass is needed because the target cells exist only once loResult has been
            // built from the array.
            for (int i = 0; i < this.m_oChart.CategoryList.Count; i++)
            {
                Category loOrigCategory = this.m_oChart.CategoryList[i];
                Category loCategory = loCategoryList[i];

                for (int j = 0; j < this.m_oSeriesList.Count; j++)
                {
                    Series loOrigSeries = this.m_oSeriesList[j];
                    Series loSeries = loSeriesList[j];

                    Data.DataPoint loOriginalCell = aoDataSource[loOrigCategory, loOrigSeries];
                    Data.DataPoint loCell = loResult[loCategory, loSeries];

                    loCell.CopyFrom(loOriginalCell);
                }
            }

            loCategoryList.Calculate(loResult);

            loSeriesList.Calculate(loResult);

            // The percentage scales are rounded to whole numbers and anchored at zero, which
            // stacked ranges then use.
            this.m_oCategoryList = loCategoryList;
            foreach (Category loCategory in this.m_oCategoryList)
            {
                loCategory.HightScale = Math.Round(loCategory.HightScale);
                loCategory.LowScale = 0.0d;
            }

            this.m_oSeriesList = loSeriesList;
            foreach (Series loSeries in this.m_oSeriesList)
            {
                loSeries.HightScale = Math.Round(loSeries.HightScale);
                loSeries.LowScale = 0.0d;
            }

            return (loResult);
        }

        /// <summary>
        /// Builds a one-series Kagi table from the first series. A row holds one line's end value,
        /// and a new row starts only when the price reverses by at least the reversal size. Returns
        /// null without series, which makes PrepareData fall back to its fixed range.
        /// </summary>
        private Data.IChartDataSource PrepareKagi(Data.IChartDataSource aoDataSource)
        {
            CategoryList loCategoryList = new CategoryList(null);
            SeriesList loSeriesList = new SeriesList(null);

            if (this.m_oSeriesList.Count > 0)
            {
                Kagi loKagi = this.m_oChart.ChartSpecific.Kagi;
                Series loOrigSeries = this.m_oSeriesList[0];

                double ldPreviousData = double.NaN;

                Series loSeries = new Series(loSeriesList);
                loSeries.CopyFrom(loOrigSeries);
                loSeries.Index = 0;
                loSeriesList.Add(loSeries);
                loSeries.Original = loOrigSeries;

                // One row more than the categories, so that with none the trim below still finds
                // row 0.
                double[,] ladData = new double[this.m_oChart.CategoryList.Count + 1, 1];
                // liIndex is the row being extended. The first real value fills two rows, and each
                // later category adds at most one, so Count+1 rows always suffice.
                int liIndex = 0;
                int liDirection = 0;
                double ldMax = 0.0d;
                double ldMin = 0.0d;

                for (int i = 0; i < this.m_oChart.CategoryList.Count; i++)
                {
                    Category loOrigCategory = this.m_oChart.CategoryList[i];
                    double ldData = aoDataSource[loOrigCategory.Index, loOrigSeries.Index];

                    if (!double.IsNaN(ldData))
                    {
                        if (!double.IsNaN(ldPreviousData))
                        {
                            // liDirection holds the current direction: 1 means rising, -1 means
                            // falling, 0 means no direction yet.
                            switch (liDirection)
                            {
                                case -1: // previous real was less then previous value
                                    if (ldPreviousData >= ldData)
                                    {
                                        ladData[liIndex, 0] = Math.Min(ldData, ladData[liIndex, 0]);
                                        ldMin = Math.Min(ldData, ldMin);
                                    }
                                    else
                                    {
                                        double ldReversalSize = 0.0d;

                                        // Example: with IsPercentage and ReversalAmount 5, a
                                        // previous value of 80 gives a reversal size of 4.
                                        if (loKagi.IsPercentage)
                                        {
                                            ldReversalSize = Math.Abs(ldPreviousData * loKagi.ReversalAmount / 100.0);
                                        }
                                        else
                                        {
                                            ldReversalSize = Math.Abs(loKagi.ReversalAmount);
                                        }

                                        // Measured from the lowest value of the falling line. With
                                        // a minimum of 8 and a size of 3, a rise to 11 starts a
                                        // new rising row and a rise to 10 is ignored.
                                        if (ldReversalSize <= Math.Abs(ldData - ldMin))
                                        {
                                            ladData[++liIndex, 0] = ldData;

                                            Category loCategory = new Category(loCategoryList);

                                            loCategory.CopyFrom(loOrigCategory);

                                            loCategory.Index = liIndex;
                                            loCategory.Original = loOrigCategory;
                                            loCategoryList.Add(loCategory);

                                            liDirection = 1;
                                            ldMax = ldData;
                                        }
                                    }
                                    break;

                                case 0: // first data or the same then real value
                                    // Equal values leave the direction at 0, so the line waits for
                                    // the first real move.
                                    if (ldPreviousData < ldData)
                                    {
                                        liDirection = 1;
                                        ladData[liIndex, 0] = (ldData);
                                        ldMax = ldData;
                                    }
                                    else if (ldPreviousData > ldData)
                                    {
                                        liDirection = -1;
                                        ladData[liIndex, 0] = (ldData);
                                        ldMin = ldData;
                                    }
                                    break;

                                case 1: // previous real was greater then previous value
                                    if (ldPreviousData <= ldData)
                                    {
                                        ladData[liIndex, 0] = Math.Max(ldData, ladData[liIndex, 0]);
                                        ldMax = Math.Max(ldData, ldMax);
                                    }
                                    else
                                    {
                                        double ldReversalSize = 0.0d;

                                        if (loKagi.IsPercentage)
                                        {
                                            ldReversalSize = Math.Abs(ldPreviousData * loKagi.ReversalAmount / 100.0);
                                        }
                                        else
                                        {
                                            ldReversalSize = Math.Abs(loKagi.ReversalAmount);
                                        }

                                        // Example with size 3: the values 10, 12, 11, 8 give the
                                        // rows 10, 12, 8. The drop from 12 to 11 is too small, and
                                        // the drop to 8 reverses.
                                        if (ldReversalSize <= Math.Abs(ldData - ldMax))
                                        {
                                            ladData[++liIndex, 0] = ldData;

                                            Category loCategory = new Category(loCategoryList);

                                            loCategory.CopyFrom(loOrigCategory);

                                            loCategory.Index = liIndex;
                                            loCategory.Original = loOrigCategory;
                                            loCategoryList.Add(loCategory);

                                            liDirection = -1;
                                            ldMin = ldData;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // The first real value fills two rows: a start point and the point
                            // that later moves are applied to. It also uses the next category for
                            // the second one, so a last value has no line and draws nothing.
                            if (i + 1 == this.m_oChart.CategoryList.Count)
                                break;
                            // Row 0 is labelled with this category and row 1 with the next one.
                            // Later moves only overwrite row 1 until a reversal.
                            ladData[liIndex++, 0] = ldData;
                            ladData[liIndex, 0] = ldData;

                            Category loCategory = new Category(loCategoryList);

                            loCategory.CopyFrom(loOrigCategory);

                            loCategory.Index = liIndex - 1;
                            loCategory.Original = loOrigCategory;
                            loCategoryList.Add(loCategory);


                            loOrigCategory = this.m_oChart.CategoryList[i + 1];
                            loCategory = new Category(loCategoryList);
                            loCategory.CopyFrom(loOrigCategory);

                            loCategory.Index = liIndex;
                            loCategory.Original = loOrigCategory;
                            loCategoryList.Add(loCategory);

                            ldMax = ldData;
                            ldMin = ldData;
                        }
                        ldPreviousData = ldData;
                    }
                }

                // Keeps only the rows that were used. If there was no real value, a single row of
                // 0 remains with no category.
                double[,] ladNewData = new double[liIndex + 1, 1];

                for (int i = 0; i < liIndex + 1; i++)
                {
                    ladNewData[i, 0] = ladData[i, 0];
                }

                Data.ArrayDataSource loResult = new Data.ArrayDataSource(ladNewData, Cylarel.Chart.CF.Data.DataOrientation.CategoryInRow);

                loCategoryList.Calculate(loResult);

                loSeriesList.Calculate(loResult);

                this.m_oCategoryList = loCategoryList;
                this.m_oSeriesList = loSeriesList;

                return (loResult);
            }

            return (null);
        }

        /// <summary>
        /// Builds a Renko table from the first series, with one row per brick and three columns.
        /// The columns are the value that caused the brick, the brick's new top edge and the
        /// direction (+1 or -1). The brick spans from that top minus BoxSize up to the top. Returns
        /// null without series.
        /// </summary>
        private Data.IChartDataSource PrepareRenko(Data.IChartDataSource aoDataSource)
        {
            CategoryList loCategoryList = new CategoryList(null);
            SeriesList loSeriesList = new SeriesList(null);

            if (this.m_oSeriesList.Count > 0)
            {
                Renko loRenko = this.m_oChart.ChartSpecific.Renko;
                Series loOrigSeries = this.m_oSeriesList[0];

                double ldPreviousData = double.NaN;

                Series loSeries = new Series(loSeriesList);
                loSeries.CopyFrom(loOrigSeries);
                loSeries.Index = 0;
                loSeriesList.Add(loSeries);
                loSeries.Original = loOrigSeries;

                // The three series are copies of the same original, one for each column of the
                // brick table.
                loSeries = new Series(loSeriesList);
                loSeries.CopyFrom(loOrigSeries);
                loSeries.Index = 1;
                loSeriesList.Add(loSeries);
                loSeries.Original = loOrigSeries;

                loSeries = new Series(loSeriesList);
                loSeries.CopyFrom(loOrigSeries);
                loSeries.Index = 2;
                loSeriesList.Add(loSeries);
                loSeries.Original = loOrigSeries;

                // A category adds at most one brick and the first real value adds none, so Count
                // rows are enough.
                double[,] ladData = new double[this.m_oChart.CategoryList.Count, 3];
                int liIndex = 0;
                double ldTop = 0.0d;
                double ldBottom = 0.0d;
                double ldBoxSize = loRenko.BoxSize;

                for (int i = 0; i < this.m_oChart.CategoryList.Count; i++)
                {
                    Category loOrigCategory = this.m_oChart.CategoryList[i];
                    double ldData = aoDataSource[loOrigCategory.Index, loOrigSeries.Index];

                    if (!double.IsNaN(ldData))
                    {
                        if (!double.IsNaN(ldPreviousData))
                        {
                            // Each value adds at most one brick, even when it moves several boxes.
                            // For example, with box 5 and values 100, 107, 112, 96, the rows are
                            // [107, 105, 1], [112, 110, 1] and [96, 105, -1].
                            if (ldData - ldTop >= ldBoxSize)
                            {
                                ladData[liIndex, 0] = ldData;
                                ladData[liIndex, 1] = ldTop + ldBoxSize;
                                ladData[liIndex++, 2] = 1.0d;

                                ldBottom = ldTop;
                                ldTop += ldBoxSize;

                                Category loCategory = new Category(loCategoryList);
                                loCategory.CopyFrom(loOrigCategory);

                                loCategory.Index = liIndex - 1;
                                loCategory.Original = loOrigCategory;
                                loCategoryList.Add(loCategory);
                            }
                            else if (ldBottom - ldData >= ldBoxSize)
                            {
                                // A falling brick's column 1 is the old bottom, which becomes the
                                // new top. Column 1 therefore always equals ldTop after the row is
                                // written.
                                ladData[liIndex, 0] = ldData;
                                ladData[liIndex, 1] = ldBottom;
                                ladData[liIndex++, 2] = -1.0d;

                                ldTop = ldBottom;
                                ldBottom -= ldBoxSize;

                                Category loCategory = new Category(loCategoryList);
                                loCategory.CopyFrom(loOrigCategory);

                                loCategory.Index = liIndex - 1;
                                loCategory.Original = loOrigCategory;
                                loCategoryList.Add(loCategory);
                            }
                        }
                        else
                        {
                            // The first real value only sets the reference edge. Top and bottom
                            // start equal, so either direction needs a full box.
                            ldTop = ldData;
                            ldBottom = ldData;
                        }
                        ldPreviousData = ldData;
                    }
                }

                // Trims the table to the bricks made. With no bricks the table has zero rows.
                double[,] ladNewData = new double[liIndex, 3];
                for (int i = 0; i < liIndex; i++)
                {
                    ladNewData[i, 0] = ladData[i, 0];
                    ladNewData[i, 1] = ladData[i, 1];
                    ladNewData[i, 2] = ladData[i, 2];
                }

                Data.ArrayDataSource loResult = new Data.ArrayDataSource(ladNewData, Cylarel.Chart.CF.Data.DataOrientation.CategoryInRow);

                loCategoryList.Calculate(loResult);

                loSeriesList.Calculate(loResult);

                this.m_oCategoryList = loCategoryList;
                this.m_oSeriesList = loSeriesList;

                return (loResult);
            }

            return (null);
        }
        #endregion

        #region Internal declaration

        /// <summary>
        /// Falls back to the chart's type when the layer was created with ChartType.None.
        /// </summary>
        internal ChartType ChartType
        {
            get
            {
                return (m_eChartType == ChartType.None) ? m_oChart.ChartType : m_eChartType;
            }
        }

        internal ChartTypeProperties ChartTypeProperties
        {
            get
            {
                return this.m_oChartProps;
            }
        }

        internal ValueAxis ValueAxis
        {
            get
            {
                return this.m_oValueAxis;
            }
        }

        internal double LowScale
        {
            get
            {
                return this.m_dLowScale;
            }
        }

        internal double HighScale
        {
            get
            {
                return this.m_dHighScale;
            }
        }

        internal double Scale
        {
            get
            {
                return this.m_dScale;
            }
        }

        internal double LowXScale
        {
            get
            {
                return m_dLowXScale;
            }
        }

        internal double HighXScale
        {
            get
            {
                return m_dHighXScale;
            }
        }

        internal double XScale
        {
            get
            {
                return m_dXScale;
            }
        }
        internal CategoryList CategoryList
        {
            get
            {
                return this.m_oCategoryList;
            }
        }
        internal SeriesList SeriesList
        {
            get
            {
                return this.m_oSeriesList;
            }
        }
        /// <summary>
        /// Returns the cell's value clamped to the axis's CalcMin..CalcMax. For example, a value of
        /// 130 with CalcMax 100 gives 100. NaN passes through unchanged because both comparisons
        /// are false.
        /// </summary>
        internal double this[Category aoCategory, Series aoSeries]
        {
            get
            {
                double ldResult = double.NaN;
                if (this.m_oDataSource != null)
                {
                    ldResult = this.m_oDataSource[aoCategory, aoSeries].Value;
                    ldResult = (ldResult >= this.m_oValueAxis.CalcMax) ? this.m_oValueAxis.CalcMax : ldResult;
                    ldResult = (ldResult <= this.m_oValueAxis.CalcMin) ? this.m_oValueAxis.CalcMin : ldResult;
                }

                return ldResult;
            }
        }
        /// <summary>
        /// Uses the same clamping as the category/series indexer but addresses the raw value by its
        /// numeric indexes.
        /// </summary>
        internal double this[int aiCategory, int aiSeries]
        {
            get
            {
                double ldResult = double.NaN;
                if (this.m_oDataSource != null)
                {
                    ldResult = this.m_oDataSource[aiCategory, aiSeries];
                    ldResult = (ldResult >= this.m_oValueAxis.CalcMax) ? this.m_oValueAxis.CalcMax : ldResult;
                    ldResult = (ldResult <= this.m_oValueAxis.CalcMin) ? this.m_oValueAxis.CalcMin : ldResult;
                }

                return ldResult;
            }
        }
        internal Data.IChartDataSource Data
        {
            get
            {
                return this.m_oDataSource;
            }
        }

        /// <summary>
        /// Fills the shared element label's "Data" values and returns a TextRegion sized to the
        /// measured text. Both branches use the same five positions: value, object, percentage,
        /// category title and series title.
        /// </summary>
        internal TextRegion CreateElementLabel(Category aoCategory, Series aoSeries)
        {
            Data.DataPoint loCell = this.m_oDataSource[aoCategory, aoSeries];
            object[] lvData;

            // Percentage layers hold rebuilt cells, so the raw value, its object and the titles
            // come from the Original category and series in the chart's data, while the stored
            // cell supplies the percentage.
            if (ChartTypeProperties.IsChart100)
            {
                Data.DataPoint loOrigData = m_oChart.Data[aoCategory.Original, aoSeries.Original];
                lvData = new object[] { loOrigData.Value, loOrigData.Object, loCell.Value, aoCategory.Original.Title, aoSeries.Original.Title };
            }
            else
            {
                lvData = new object[] { loCell.Value, loCell.Object, loCell.CalculatePercentage(m_oChart.Element.PercentageMode), aoCategory.Title, aoSeries.Title };
            }

            // The chart's element label is a single object, so each call overwrites the Data left
            // by the previous one.
            m_oChart.Element.Label.SetValue("Data", lvData, false);

            // The region starts at a zero size and then takes the size of its measured text.
            TextRegion loResult = new TextRegion(m_oChart.Element.Label, new System.Drawing.Size(0, 0), m_oChart.Element.Label.Rotation);
            loResult.Size = loResult.TextSize;
            return (loResult);
        }

        /// <summary>
        /// Uses the same first five positions as the single-series overload and adds the second
        /// series' value, object and title as positions 5 to 7.
        /// </summary>
        internal TextRegion CreateElementLabel(Category aoCategory, Series aoSeries, Series aoSecondSeries)
        {
            Data.DataPoint loCell = this.m_oDataSource[aoCategory, aoSeries];
            Data.DataPoint loSecondCell = this.m_oDataSource[aoCategory, aoSecondSeries];

            object[] lvData = new object[] { loCell.Value, loCell.Object, loCell.CalculatePercentage(m_oChart.Element.PercentageMode), aoCategory.Title, aoSeries.Title, loSecondCell.Value, loSecondCell.Object, aoSecondSeries.Title };

            m_oChart.Element.Label.SetValue("Data", lvData, false);

            TextRegion loResult = new TextRegion(m_oChart.Element.Label, new System.Drawing.Size(0, 0), m_oChart.Element.Label.Rotation);
            loResult.Size = loResult.TextSize;
            return (loResult);
        }
        #endregion
    }
}
