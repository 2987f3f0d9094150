/*
 * Serves chart values that come from an XML values matrix, with the category and series counts
 * given by the caller. Numbers are read from m_Data in category, series order. Names and titles
 * come from four lists that start empty. DataPoint objects are created on first request and cached
 * per cell.
 */
using System.Collections.Generic;
using System;
using System.Xml;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public partial class XmlDataSource : ChartDataSourceBase
	{

        private XmlElement m_MatrixElt;
        private string m_CategoryDimensionName;
        private double[,] m_Data;
        private int m_CategoryCount;
        private int m_SeriesCount;
        
        private List<string> m_oCategoryNames = new List<string>();
        private List<string> m_oSeriesNames = new List<string>();
        private List<string> m_oCategoryTitles = new List<string>();
        private List<string> m_oSeriesTitles = new List<string>();

        public XmlDataSource(XmlElement valuesMatrix, string categoryDimensionName, int categoryCount, int seriesCount, bool preload)
        {
            this.m_MatrixElt = valuesMatrix;
            this.m_CategoryDimensionName = categoryDimensionName;
            this.m_CategoryCount = categoryCount;
            this.m_SeriesCount = seriesCount;
            // With preload, UpdateCache runs now and must leave m_daData sized for the indexer
            // below. Without it, only an empty cache is allocated.
            if (preload)
                this.UpdateCache();
            else
                this.m_daData = new DataPoint[categoryCount, seriesCount];
        }

        public override int GetLength(DimensionDirection direction)
        {
            return (direction == DimensionDirection.Category) ? m_CategoryCount : m_SeriesCount;	
        }

        public override DataPoint this[Category category, Series series]
        {
            get
            {
                // An out-of-range cell gets a new, uncached DataPoint built on null.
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
                // Every value reads as NaN until m_Data is filled, and so does any index at or
                // past the counts.
                if (this.m_Data != null && category < m_CategoryCount && series < m_SeriesCount)
                    return this.m_Data[category, series];
                else
                    return double.NaN;
            }
        }

        public override string GetDimensionName(DimensionDirection direction, int index)
        {
            switch (direction)
            {
                case DimensionDirection.Category:
                    // An index past the end of the list, or an empty entry, gives null rather than
                    // an empty string.
                    return (index < this.m_oCategoryNames.Count && !string.IsNullOrEmpty(this.m_oCategoryNames[index])) ? this.m_oCategoryNames[index] : null;
                case DimensionDirection.Series:
                    return (index < this.m_oSeriesNames.Count && !string.IsNullOrEmpty(this.m_oSeriesNames[index])) ? this.m_oSeriesNames[index] : null;
                default:
                    return null;
            }
        }

        public override object GetDimensionTitle(DimensionDirection direction, int index)
        {
            switch (direction)
            {
                case DimensionDirection.Category:
                    // Falls back to the dimension name, so an index with neither a title nor a
                    // name gives null.
                    return (index < this.m_oCategoryTitles.Count && !string.IsNullOrEmpty(this.m_oCategoryTitles[index])) ? this.m_oCategoryTitles[index] : GetDimensionName(direction, index);
                case DimensionDirection.Series:
                    return (index < this.m_oSeriesTitles.Count && !string.IsNullOrEmpty(this.m_oSeriesTitles[index])) ? this.m_oSeriesTitles[index] : GetDimensionName(direction, index);
                default:
                    return null;
            }
        }
	}
}
