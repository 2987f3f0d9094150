/*
 * Declares the handler signature for a left double-click event.
 */
using System;

namespace Cylarel.Chart.CF.Regions
{
	public delegate void LeftDoubleClickEventHandler(object sender, EventArgs e);
}
