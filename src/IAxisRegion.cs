/*
 * Declares what an axis region exposes for layout: size, label size, axis, tick counts, tick shift
 * and length, and band rectangles for value ranges.
 */
using System.Drawing;

using Cylarel.Chart.CF.Layout;

internal interface IAxisRegion
{
	Size Size
	{
		get;
		set;
	}
	
	Size MaxLabelSize
	{
		get;
	}
	
	AxisDecoration Axis
	{
		get;
	}

	int MajorTicks
	{
		get;
	}

	int MinorTicks
	{
		get;
	}
	
	int TickShift
	{
		get;
	}
	
	double TickLength
	{
		get;
	}

	Rectangle GetBandRectangle ( Rectangle oArea , double dStartValue , double dEndValue );
}
