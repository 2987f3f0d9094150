/*
 * Serves chart values from a two-dimensional double array, with the orientation deciding whether
 * rows are categories or series. Numbers are read straight from the array. DataPoint objects are
 * created on first request and cached per category and series.
 */
using System;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public class ArrayDataSource : ChartDataSourceBase
	{
        private double[,] m_Data;
        private DataOrientation m_Orientation;
        private int m_CategoryCount;
        private int m_SeriesCount;

        public ArrayDataSource(double[,] data, DataOrientation orientation)
        {
			int rowCount = data.GetLength(0);
            int columnCount = data.GetLength(1);

            m_Data = data;
            m_Orientation = orientation;
            // Example: a 3 x 5 array with CategoryInRow gives 3 categories and 5 series; the other
            // orientation gives 5 categories and 3 series.
            if (m_Orientation == DataOrientation.CategoryInRow)
            {
                m_CategoryCount = rowCount;
                m_SeriesCount = columnCount;
            } else
            {
                m_CategoryCount = columnCount;
                m_SeriesCount = rowCount;				
            }
            m_daData = new DataPoint[m_CategoryCount, m_SeriesCount];
        }

        public override int GetLength(DimensionDirection direction)
        {
            return (direction == DimensionDirection.Category) ? m_CategoryCount : m_SeriesCount;
        }

		public override DataPoint this[Category category, Series series] {
            get
            {
                // An out-of-range request gets a new DataPoint built on null, which is not cached.
                // An in-range request relies on CreateDataPoint to fill the slot that is read back
                // below.
                if (category.Index >= 0 && series.Index >= 0 && category.Index < m_CategoryCount && series.Index < m_SeriesCount)
                {
                    if (m_daData[category.Index, series.Index] == null)
                        this.CreateDataPoint(category, series);

                    return m_daData[category.Index, series.Index];
                }
                else
                    return new DataPoint(null, category, series);
            }
        }

        public override double this[int category, int series]
        {
            get
            {
                // Indices are always given as category, then series, and are swapped before the
                // read when series are in rows. Any index out of range reads as NaN.
                if (category >= 0 && series >= 0 && category < m_CategoryCount && series < m_SeriesCount)
                    if (m_Orientation == DataOrientation.CategoryInRow)
                        return m_Data[category, series];
                    else
                        return m_Data[series, category];
                else
                    return double.NaN;
            }
        }

        public override string GetDimensionName(DimensionDirection direction, int index)
        {
            return string.Format(ResourceStrings.DimensionNameFormat, direction, index);
        }

        public override object GetDimensionTitle(DimensionDirection direction, int index)
        {
            // The title is the index itself, boxed.
            return index;
        }

    }
}
