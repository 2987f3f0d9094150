/*
 * Lists the eight directions a shape can face and five drawable shape types.
 */
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	public enum ShapeOrientation
	{
		Top,
		LeftTop,
		RightTop,
		Bottom,
		LeftBottom,
		RightBottom,
		Left,
		Right
	}

	public enum ShapeType
	{
		Rectangle,
		Pie,
		Triangle,
		Rhomb,
		Trapezium
	}
}
