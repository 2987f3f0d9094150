/*
 * Names two funnel modes: by width or by height.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum FunnelType { Width, Height }
}
