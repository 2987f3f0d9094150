/*
 * Names left, center and right text alignment.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}
}
