/*
 * Shape area with a set size whose region is a rectangle of that size; Prepare draws a
 * rectangle-shaped fill inset for its border.
 */
using System.Drawing;
using Cylarel.Chart.CF.Layout;

internal abstract class SizedArea : ShapeArea
{
	protected System.Drawing.Size m_Size;

	public SizedArea(RectangularArea oFill, System.Drawing.Size size) : base(oFill)
	{
		SetSize(size);
	}

	protected void SetSize(System.Drawing.Size size)
	{
		if (m_Region != null)
		{
			m_Region.Dispose();
			m_Region = null;
		}

		// The region is rebuilt on every call, even when the size is unchanged.
		m_Region = new System.Drawing.Region(new Rectangle(0, 0, size.Width, size.Height));

		if (m_Size != size)
		{
			m_Size = size;

			// So that the child containers are laid out again, as they may have computed their sizes
			// from the old size.
			Location = Location;
			foreach (ChartRegion child in m_dctChildren.Keys)
				child.IsReady = false;
		}
	}

	public override void Prepare()
	{
		RectangularArea oArea = m_oFill as RectangularArea;
		if (oArea != null)
		{
			// Inset by half the border so the stroke stays inside the cell: 100 by 20 with border
			// 2 gives (1,1) sized 97 by 17.
			m_oShapeParams = new RectangleShapeParameters(
				new Rectangle(oArea.BorderWidth / 2, oArea.BorderWidth / 2, m_Size.Width - oArea.BorderWidth - 1, m_Size.Height - oArea.BorderWidth - 1), oArea.RadiusX, oArea.RadiusY);

			base.Prepare();
		}
	}

	public virtual System.Drawing.Size Size
	{
		get { return m_Size; }
		set { SetSize(value); }
	}
}
