/*
 * Adapts a DataTable into chart data. The orientation decides which axis is which: with
 * CategoryInColumn each listed data column is a category and each table row is a series, while
 * with CategoryInRow rows are categories and the listed columns are series. category_column
 * supplies labels for the row dimension, whichever dimension that is. Raw values come straight
 * from the table through the integer indexer. The Category/Series indexer hands out DataPoint
 * objects kept in the inherited m_daData cache, which CreateDataPoint fills on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public class DataTableDataSource : ChartDataSourceBase
	{
		#region private members
		DataTable data_table;
		DataOrientation orientation;
		DataColumn category_column;
		List<DataColumn> data_column_list;
		/// <summary>
		/// Composite format applied to row labels in GetDimensionName only; when it is null, the
		/// cell's ToString is used instead.
		/// </summary>
		string category_label_format;
		#endregion
		
		#region constructor
		public DataTableDataSource(DataTable aoDataTable, DataOrientation aeOrientation, DataColumn aoCategoryColumn, List<DataColumn> aoDataColumnList, string asCategoryLabelFormat)
		{
			this.data_table = aoDataTable;
			this.orientation = aeOrientation;
			this.category_column = aoCategoryColumn;
			this.data_column_list = aoDataColumnList;
			this.category_label_format = asCategoryLabelFormat;
			
			// The cache is sized from the counts at this moment. Example: CategoryInColumn with 3
			// listed columns and 5 rows gives a 3 by 5 array.
			int nCategoryCount = this.GetLength(DimensionDirection.Category);
			int nSeriesCount = this.GetLength(DimensionDirection.Series);
			
			this.m_daData = new DataPoint[nCategoryCount, nSeriesCount];
		}
		#endregion
		
		#region ChartDataSourceBase overrides
		/// <summary>
		/// Maps a dimension to a count by orientation: the listed columns count for whichever
		/// dimension they stand for, and the table rows count for the other.
		/// </summary>
		public override int GetLength(DimensionDirection aeDimension)
		{
			if ( this.orientation == DataOrientation.CategoryInColumn )
			{
				if ( aeDimension == DimensionDirection.Category )
					return this.data_column_list.Count;
				else
					return this.data_table.Rows.Count;
			}
			else
			{
				if ( aeDimension == DimensionDirection.Category )
					return this.data_table.Rows.Count;
				else
					return this.data_column_list.Count;
			}
		}

		public override DataPoint this[Category aoCategory, Series aoSeries]
		{
			get
			{
				
				// Indices are checked against the live counts. Outside them, each call returns a
				// new DataPoint with null data that is never stored.
				if ( aoCategory.Index >= 0 &&
				     aoSeries.Index >= 0 &&
				     aoCategory.Index < this.GetLength(DimensionDirection.Category) &&
				     aoSeries.Index < this.GetLength(DimensionDirection.Series) )
				{
					// Rows added since construction outgrow the cache, which is then made anew.
					if ( aoCategory.Index >= this.m_daData.GetLength(0) || aoSeries.Index >= this.m_daData.GetLength(1) )
						this.m_daData = new DataPoint[this.GetLength(DimensionDirection.Category), this.GetLength(DimensionDirection.Series)];
					// Empty slots are filled on first use, and the point returned is whatever
					// CreateDataPoint left in the slot.
					if ( this.m_daData[aoCategory.Index, aoSeries.Index] == null )
						CreateDataPoint(aoCategory,aoSeries);
					return this.m_daData[aoCategory.Index, aoSeries.Index];
				}
				return new DataPoint(null,aoCategory,aoSeries);
			}
		}
		
		public override double this[int anCategory, int anSeries]
		{
			get
			{
				if ( this.data_table != null && this.data_table.Rows.Count > 0 )
				{
					if ( this.orientation == DataOrientation.CategoryInColumn )
					{
						// In this orientation the category picks the column and the series picks
						// the row.
						if ( anCategory < this.data_column_list.Count && anSeries < this.data_table.Rows.Count )
						{
							DataColumn oColumn = this.data_column_list[anCategory];
							if ( oColumn != null && !this.data_table.Rows[anSeries].IsNull(oColumn) )
								return Convert.ToDouble( this.data_table.Rows[anSeries][oColumn] );
						}
					}
					else
					{
						// The roles are swapped: the series picks the column and the category
						// picks the row.
						if ( anSeries < this.data_column_list.Count && anCategory < this.data_table.Rows.Count )
						{
							DataColumn oColumn = this.data_column_list[anSeries];
							if ( oColumn != null && !this.data_table.Rows[anCategory].IsNull(oColumn) )
								return Convert.ToDouble( this.data_table.Rows[anCategory][oColumn] );
						}
					}
				}
				
				return double.NaN;
			}
		}

		/// <summary>
		/// Labels the column dimension with column names and the row dimension with category_column
		/// values. Example: format "Q{0}" and a cell holding 3 give "Q3". A null category_column, a
		/// DBNull cell or an index past the end gives null.
		/// </summary>
		public override string GetDimensionName(DimensionDirection aeDimension, int anIndex)
		{
			switch ( aeDimension )
			{
					case DimensionDirection.Category :
						if ( this.orientation == DataOrientation.CategoryInColumn )
						{
							if ( anIndex < this.data_column_list.Count )
							{
								DataColumn oColumn = this.data_column_list[anIndex];
								if ( oColumn != null )
									return oColumn.ColumnName;
								return null;
							}
							return null;
						}
						else
						{
							if ( this.category_column != null )
							{
								if ( anIndex < this.data_table.Rows.Count && !this.data_table.Rows[anIndex].IsNull(this.category_column) )
								{
									if ( this.category_label_format != null )
										return string.Format( this.category_label_format, this.data_table.Rows[anIndex][this.category_column] );
									
									return this.data_table.Rows[anIndex][this.category_column].ToString();
								}
								return null;
							}
							return null;
						}

					case DimensionDirection.Series :
						if ( this.orientation == DataOrientation.CategoryInRow )
						{
							if ( anIndex < this.data_column_list.Count )
							{
								DataColumn oColumn = this.data_column_list[anIndex];
								if ( oColumn != null )
									return oColumn.ColumnName;
								return null;
							}
							return null;
						}
						else
						{
							if ( this.category_column != null )
							{
								if ( anIndex < this.data_table.Rows.Count && !this.data_table.Rows[anIndex].IsNull(this.category_column) )
								{
									if ( this.category_label_format != null )
										return string.Format( this.category_label_format, this.data_table.Rows[anIndex][this.category_column] );
									
									return this.data_table.Rows[anIndex][this.category_column].ToString();
								}
								return null;
							}
							return null;
						}

					default :
						return null;
			}
		}
		
		/// <summary>
		/// Uses the same lookups as GetDimensionName, but row titles are the raw cell object with
		/// no format applied, so callers receive the typed value.
		/// </summary>
		public override object GetDimensionTitle(DimensionDirection aeDimension, int anIndex)
		{
			switch ( aeDimension )
			{
					case DimensionDirection.Category :
						if ( this.orientation == DataOrientation.CategoryInColumn )
						{
							if ( anIndex < this.data_column_list.Count )
							{
								DataColumn oColumn = this.data_column_list[anIndex];
								if ( oColumn != null )
									return oColumn.ColumnName;
								return null;
							}
							return null;
						}
						else
						{
							if ( this.category_column != null )
							{
								if ( anIndex < this.data_table.Rows.Count && !this.data_table.Rows[anIndex].IsNull(this.category_column) )
									return this.data_table.Rows[anIndex][this.category_column];
								
								return null;
							}
							return null;
						}

					case DimensionDirection.Series :
						if ( this.orientation == DataOrientation.CategoryInRow )
						{
							if ( anIndex < this.data_column_list.Count )
							{
								DataColumn oColumn = this.data_column_list[anIndex];
								if ( oColumn != null )
									return oColumn.ColumnName;
								return null;
							}
							return null;
						}
						else
						{
							if ( this.category_column != null )
							{
								if ( anIndex < this.data_table.Rows.Count && !this.data_table.Rows[anIndex].IsNull(this.category_column) )
									return this.data_table.Rows[anIndex][this.category_column];
								
								return null;
							}
							return null;
						}

					default :
						return null;
			}
		}
		#endregion
	}
}
