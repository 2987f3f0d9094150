/*
 * Declares the handler signature for layout change notifications.
 */
namespace Cylarel.Chart.CF.Layout
{
	public delegate void LayoutChangedEventHandler(object sender, LayoutChangedEventArgs args);
}
