/*
 * Lists gradient fill kinds: none, diagonal, linear and cylinder forms.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum GradientType
	{
		None,
		BackwardDiagonal,
		ForwardDiagonal,
		Horizontal,
		Vertical,
		CylinderHorizontal,
		CylinderVertical
	}
}
