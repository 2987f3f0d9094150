/*
 * Names the four sides where an element label can be placed.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum ElementLabelLocation
	{
		Left,
		Right,
		Top,
		Bottom,
	}
}
