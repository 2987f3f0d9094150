/*
 * Lists legend positions with fixed numbers: None is 0, Float is 1, then sides and corners run
 * from 2 to 13.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum LegendPlacement
	{
		None = 0,
		Float = 1,
		LeftTop = 2,
		LeftMiddle = 3,
		LeftBottom = 4,
		RightTop = 5,
		RightMiddle = 6,
		RightBottom = 7,
		TopLeft = 8,
		TopCenter = 9,
		TopRight = 10,
		BottomLeft = 11,
		BottomCenter = 12,
		BottomRight = 13
	}
}
