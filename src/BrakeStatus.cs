/*
 * Names three brake states: none, a brake at the start, a brake at the end.
 */
using System.Drawing.Imaging;

using Cylarel.Chart.CF.Layout;

internal enum BrakeStatus
{
	NoBrakes,
	BrakeAtStart,
	BrakeAtEnd
}
