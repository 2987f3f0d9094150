using Cylarel.Chart.CF.Layout;
using System.Drawing;

/// <summary>
/// Draws a fill in a shape and keeps its outline for later use: a path for path shapes, a region
/// otherwise.
/// </summary>
class ShapeArea : ChartRegion
{
	protected ShapeParameters m_oShapeParams;
	protected Fill m_oFill;

	public ShapeArea(Fill oFill)
	{
		m_oFill = oFill;
	}
	
	public ShapeArea(Fill oFill, ShapeParameters oParams) : this(oFill)
	{
		m_oShapeParams = oParams;
	}

	public override void Prepare()
	{
		ShapeRenderer s = ShapeRenderer.GetShape(m_oShapeParams);
		if (s != null && m_oFill != null)
		{
			s.Draw(this, m_oFill);

			PathShape p = s as PathShape;
			if (p != null)
				m_Path = p.PathData;
			else
				m_Region = s.Region;
		}
		// Marked ready even when nothing was drawn, so a missing shape or fill is not retried.
		m_bIsReady = true;
	}

}
