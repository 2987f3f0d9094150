/*
 * Names horizontal and vertical orientation.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum Orientation
	{
		Horizontal,
		Vertical
	}
}
