/*
 * Declares the handler signature for a data-received event.
 */
namespace Cylarel.Chart.CF.Licensing
{
	public delegate void DataReceivedEventHandler(object aoSender, DataReceivedEventArgs aoEventArgs);
}
