using System;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
    /// <summary>
    /// Base class for chart data. Subclasses must allocate m_daData before calling CreateDataPoint,
    /// indexed by category index and then series index.
    /// </summary>
    public abstract class ChartDataSourceBase : IChartDataSource
    {
        protected DataPoint[,] m_daData;

        public abstract int GetLength(DimensionDirection direction);
        public abstract DataPoint this[Category category, Series series] { get; }
        public abstract double this[int iCategoryIndex, int iSeriesIndex] { get; }
        public abstract string GetDimensionName(DimensionDirection direction, int iIndex);
        public abstract object GetDimensionTitle(DimensionDirection direction, int iIndex);

        /// <summary>
		/// Event that tells all listeners that the data has been changed.
		/// </summary>
		private event DataChangedEventHandler m_oDataChangedEvent;

        /// <summary>
        /// The numeric indexer's double is boxed as the data object, so DataPoint.Value reports it
        /// and a missing value is NaN.
        /// </summary>
        protected void CreateDataPoint(Category category, Series series)
        {
            m_daData[category.Index, series.Index] = new DataPoint(
                this[category.Index, series.Index],
                category,
                series);
            m_daData[category.Index, series.Index].ShowDataPoint = true;
            m_daData[category.Index, series.Index].ShowLabel = true;
            m_daData[category.Index, series.Index].LabelLocation = ElementLabelLocation.Left;
        }

        #region IChartDataSource Members

        public event DataChangedEventHandler DataChanged
        {
            add { m_oDataChangedEvent += value; }
            remove { m_oDataChangedEvent -= value; }
        }

        #endregion
    }
}
