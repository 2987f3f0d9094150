/*
 * Wraps one chart value together with its category and series, converts the stored object to a
 * double on demand, and derives percentages from it. The percentage is taken against the category
 * total, the series total or a dimension-list total. The category and series totals are read on
 * each call, but the dimension-list total is copied once in the constructor, so later changes to
 * that list's total are not seen. The display flags and label location are plain settable state,
 * and CopyFrom moves them between points.
 */
using System;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
    public class DataPoint
    {
        private object m_oObject;
        private Category m_oCategory;
        private Series m_oSeries;
        /// <summary>
        /// Copy of a dimension list's total taken at construction. It stays 0 when neither the
        /// category nor the series has a dimension list, so the Total percentage mode then returns
        /// 100.
        /// </summary>
        private double m_dDimensionTotal;

        public DataPoint(object data, Category category, Series series)
        {
            m_oObject = data;
            m_oCategory = category;
            m_oSeries = series;

            // When both the category and the series have a dimension list, the category's list is
            // the one used.
            if (m_oCategory.DimensionList != null)
                m_dDimensionTotal = m_oCategory.DimensionList.Total;
            else if (m_oSeries.DimensionList != null)
                m_dDimensionTotal = m_oSeries.DimensionList.Total;
        }

        /// <summary>
        /// Only Byte, Int16, Int32, Double and DateTime (as ticks) are numeric here. Every other
        /// type, including decimal, gives NaN.
        /// </summary>
        private double GetValue()
        {
            double dValue = double.NaN;

            // A null object skips the switch and the result stays NaN. Matching is on the exact
            // runtime type name, so types such as Single or Int64 fall through as well.
            if (m_oObject != null)
                switch (m_oObject.GetType().FullName)
                {
                    case "System.Byte":
                    case "System.Int16":
                    case "System.Int32":
                    case "System.Double":
                        dValue = Convert.ToDouble(m_oObject);
                        break;
                    case "System.DateTime":
                        dValue = Convert.ToDouble(((DateTime)m_oObject).Ticks);
                        break;
                }

            return dValue;
        }

        public double Value
        {
            // Recomputed from the stored object on every read; nothing is cached.
            get { return GetValue(); }
        }

        public object Object 
        {
            get { return m_oObject; }
        }

        public Category Category
        {
            get { return m_oCategory; }
        }

        public Series Series
        {
            get { return m_oSeries; }
        }

        public bool ShowLabel { get; set; }
        
        public bool ShowDataPoint { get; set; }

        public ElementLabelLocation LabelLocation { get; set; }

        /// <summary>
        /// A NaN value gives 0. In every mode a zero total gives 100.
        /// </summary>
        public double CalculatePercentage(PercentageMode mode)
        {
            double dValue = this.Value;
            if (double.IsNaN(dValue))
                return 0;

            switch (mode)
            {
                case PercentageMode.Category:
                    // Example: a value of 25 with a category total of 200 gives 25 * 100 / 200 =
                    // 12.5.
                    return m_oCategory.Total != 0 ? dValue * 100 / m_oCategory.Total : 100;

                case PercentageMode.Series:
                    return m_oSeries.Total != 0 ? dValue * 100 / m_oSeries.Total : 100;

                // The default label sits on the Total case, so any mode value not listed above
                // also measures against the dimension-list total.
                default:
                case PercentageMode.Total:
                    if (m_dDimensionTotal != 0)
                        return dValue * 100 / m_dDimensionTotal;
                    else
                        return 100;
            }
        }

        /// <summary>
        /// Only the three display settings are copied; the value, category and series remain those
        /// of this point.
        /// </summary>
        public void CopyFrom(DataPoint dataPoint)
        {
            LabelLocation = dataPoint.LabelLocation;
            ShowDataPoint = dataPoint.ShowDataPoint;
            ShowLabel = dataPoint.ShowLabel;
        }

        /// <param name="format">
        /// 0: Category Title
        /// 1: Series Title
        /// 2: Value
        /// 3: Object
        /// 4: Percentage
        /// 5: Percentage + % symbol </param>
        public string ToString(string format, PercentageMode mode)
        {
            // The percentage is computed twice, and index 5 is built by concatenating the double's
            // default text with "%", so a format item cannot control its decimals. For example,
            // 12.5 becomes "12.5%".
            return string.Format(
                format,
                m_oCategory.Title,
                m_oSeries.Title,
                this.Value,
                this.Object,
                this.CalculatePercentage(mode),
                this.CalculatePercentage(mode) + "%");
        }
    }
}
