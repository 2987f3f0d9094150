/*
 * Names three percentage bases: category, series and total.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum PercentageMode { Category, Series, Total }
}
