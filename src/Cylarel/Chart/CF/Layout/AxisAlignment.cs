/*
 * Names the two sides an axis can align to: left and right.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum AxisAlignment
	{
		Left,
		Right,
	}
}
