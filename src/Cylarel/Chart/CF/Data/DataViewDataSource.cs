/*
 * Adapts a DataView into chart data, with the same orientation rules as the table-based source.
 * Rows are read in view order, so the view's sort and row filter decide which rows appear and at
 * which index. Listed data columns stand for one dimension and view rows for the other, and
 * category_column labels the rows. Values are read through each DataRowView by column name, while
 * nullness is tested on the underlying DataRow. DataPoint objects are cached in the inherited
 * m_daData array and created on first request.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public class DataViewDataSource : ChartDataSourceBase
	{
		#region private members
		DataView data_view;
		DataOrientation orientation;
		DataColumn category_column;
		List<DataColumn> data_column_list;
		string category_label_format;
		#endregion
		
		#region constructor
		public DataViewDataSource(DataView aoDataView, DataOrientation aeOrientation, DataColumn aoCategoryColumn, List<DataColumn> aoDataColumnList, string asCategoryLabelFormat)
		{
			this.data_view = aoDataView;
			this.orientation = aeOrientation;
			this.category_column = aoCategoryColumn;
			this.data_column_list = aoDataColumnList;
			this.category_label_format = asCategoryLabelFormat;
			
			// The fields must be assigned first, since GetLength reads orientation, list and view.
			// The cache size starts from the counts at this moment.
			int nCategoryCount = this.GetLength(DimensionDirection.Category);
			int nSeriesCount = this.GetLength(DimensionDirection.Series);
			
			this.m_daData = new DataPoint[nCategoryCount, nSeriesCount];
		}
		#endregion
		
		#region public properties
		/// <summary>
		/// Exposes the wrapped view; a change to its filter or sort changes the counts GetLength
		/// reports on the next call.
		/// </summary>
		public DataView DataView
		{
			get
			{
				return this.data_view;
			}
		}
		#endregion
		
		#region ChartDataSourceBase overrides
		/// <summary>
		/// Counts follow the view, not the table, so a RowFilter that hides rows lowers the row
		/// dimension. The listed columns count for the other dimension.
		/// </summary>
		public override int GetLength(DimensionDirection aeDimension)
		{
			if ( this.orientation == DataOrientation.CategoryInColumn )
			{
				if ( aeDimension == DimensionDirection.Category )
					return this.data_column_list.Count;
				else
					return this.data_view.Count;
			}
			else
			{
				if ( aeDimension == DimensionDirection.Category )
					return this.data_view.Count;
				else
					return this.data_column_list.Count;
			}
		}

		public override DataPoint this[Category aoCategory, Series aoSeries]
		{
			get
			{
				
				// Out-of-range indices get a fresh DataPoint with null data, which is never
				// stored.
				if ( aoCategory.Index >= 0 &&
				     aoSeries.Index >= 0 &&
				     aoCategory.Index < this.GetLength(DimensionDirection.Category) &&
				     aoSeries.Index < this.GetLength(DimensionDirection.Series) )
				{
					// Rows added since construction outgrow the cache, which is then made anew.
					if ( aoCategory.Index >= this.m_daData.GetLength(0) || aoSeries.Index >= this.m_daData.GetLength(1) )
						this.m_daData = new DataPoint[this.GetLength(DimensionDirection.Category), this.GetLength(DimensionDirection.Series)];
					// Lazily fills the slot; the point returned is whatever CreateDataPoint left
					// there.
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
				// NaN results for a null or empty view, an index past either count, a null column
				// entry or a DBNull cell.
				if ( this.data_view != null && this.data_view.Count > 0 )
				{
					if ( this.orientation == DataOrientation.CategoryInColumn )
					{
						if ( anCategory < this.data_column_list.Count && anSeries < this.data_view.Count )
						{
							DataColumn oColumn = this.data_column_list[anCategory];
							// Nullness is tested on the DataRow, then the value is read by column
							// name through the DataRowView, so the column must exist under that
							// name in the view's table.
							if ( oColumn != null && !this.data_view[anSeries].Row.IsNull(oColumn) )
								return Convert.ToDouble( this.data_view[anSeries][oColumn.ColumnName] );
						}
					}
					else
					{
						// In this orientation the series selects the column and the category
						// selects the view row.
						if ( anSeries < this.data_column_list.Count && anCategory < this.data_view.Count )
						{
							DataColumn oColumn = this.data_column_list[anSeries];
							if ( oColumn != null && !this.data_view[anCategory].Row.IsNull(oColumn) )
								return Convert.ToDouble( this.data_view[anCategory][oColumn.ColumnName] );
						}
					}
				}
				
				return double.NaN;
			}
		}

		/// <summary>
		/// The column dimension returns listed column names. The row dimension returns
		/// category_column values of view rows, formatted with category_label_format when it is
		/// set. Example: with a view sorted descending on the category column, index 0 names the
		/// largest key. A null category_column, a DBNull cell or an out-of-range index gives null.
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
								if ( anIndex < this.data_view.Count && !this.data_view[anIndex].Row.IsNull(this.category_column) )
								{
									if ( this.category_label_format != null )
										return string.Format( this.category_label_format, this.data_view[anIndex][this.category_column.ColumnName] );
									
									return this.data_view[anIndex][this.category_column.ColumnName].ToString();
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
								if ( anIndex < this.data_view.Count && !this.data_view[anIndex].Row.IsNull(this.category_column) )
								{
									if ( this.category_label_format != null )
										return string.Format( this.category_label_format, this.data_view[anIndex][this.category_column.ColumnName] );
									
									return this.data_view[anIndex][this.category_column.ColumnName].ToString();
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
		/// Mirrors GetDimensionName, but returns the raw, unformatted cell object for rows and
		/// column names for columns.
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
								if ( anIndex < this.data_view.Count && !this.data_view[anIndex].Row.IsNull(this.category_column) )
									return this.data_view[anIndex][this.category_column.ColumnName];
								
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
								if ( anIndex < this.data_view.Count && !this.data_view[anIndex].Row.IsNull(this.category_column) )
									return this.data_view[anIndex][this.category_column.ColumnName];
								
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
