/*
 * Names the two data dimensions that sources index by: category and series.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum DimensionDirection
	{
		Category,
		Series
	}
}
