/*
 * Chart region that draws its fill as the shape chosen from its shape parameters. It then keeps
 * that shape's path points, or else its region, in the base fields, and marks itself ready even
 * when nothing was drawn.
 */
using Cylarel.Chart.CF.Layout;
using System.Drawing;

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
		ShapeRenderer oShape = ShapeRenderer.GetShape(m_oShapeParams);
		if (oShape != null && m_oFill != null)
		{
			oShape.Draw(this, m_oFill);

			PathShape oPath = oShape as PathShape;
			if (oPath != null)
				m_Path = oPath.PathData;
			else
				m_Region = oShape.Region;
		}
		m_bIsReady = true;
	}

}
