/*
 * Declares the handler signature for the DataChanged event of chart data sources.
 */
namespace Cylarel.Chart.CF.Data
{
	public delegate void DataChangedEventHandler ( object sender , DataChangedEventArgs aoEventArgs );
}
