/*
 * Declares the orientation choice and the contract charts read data through: sizes per dimension,
 * cached points, raw values, labels, titles and a change event.
 */
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public enum DataOrientation
	{
		CategoryInColumn = 0,
		CategoryInRow = 1
	}

	/// <summary>
	/// Implemented by every data source, through ChartDataSourceBase.
	/// </summary>
	public interface IChartDataSource
	{
		int GetLength(DimensionDirection aeDimension);
		DataPoint this[Category aoCategory, Series aoSeries]{get;}
		double this[int anCategory, int anSeries]{get;}
		string GetDimensionName(DimensionDirection aeDimension, int anIndex);
		object GetDimensionTitle(DimensionDirection aeDimension, int anIndex);
		event DataChangedEventHandler DataChanged;
	}
}
