/*
 * Names three length measures, numbered 0 to 2: percentage, pixel and bound.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum LengthType
	{
		Percentage = 0,
		Pixel = 1,
		Bound = 2
	}
}
