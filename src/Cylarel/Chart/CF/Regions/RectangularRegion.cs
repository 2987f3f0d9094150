/*
 * Keeps a filled region whose clip Region always matches its Size. Just before drawing, it builds
 * rectangle shape parameters from its fill, which must be a RectangularArea.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.Regions
{
	/// <summary>
	/// A rectangle
	/// </summary>
	abstract class RectangularRegion : FilledRegion
	{
		protected Size m_Size;


		public RectangularRegion(RectangularArea aoRectangle, Size aoSize)
			: base(aoRectangle)
		{
			SetSize(aoSize);
		}

		/// <summary>
		/// The Region is rebuilt at the origin on every call. On a real size change, Location is
		/// assigned to itself so the fresh Region is moved, and every child is marked not ready.
		/// </summary>
		protected void SetSize(Size aoSize)
		{
			if (m_Region != null)
			{
				m_Region.Dispose();
				m_Region = null;
			}
			m_Region = new Region(new Rectangle(0, 0, aoSize.Width, aoSize.Height));

			if (m_Size != aoSize)
			{
				m_Size = aoSize;

				Location = Location;

				// If the size changed, all child regions are not ready.
				foreach (BaseChartRegion oChildRegion in m_dctChildren.Keys)
					oChildRegion.IsReady = false;
			}
		}

		#region BaseChartRegion Members

		public override void Prepare()
		{
			RectangularArea oRectangle = m_oFill as RectangularArea;
			if (oRectangle != null)
			{
				// The border is kept inside the size. For example, a width of 100 with BorderWidth
				// 4 gives x = 2 and a width of 95.
				m_oShapeParams = new RectangleParameters(
					new Rectangle(oRectangle.BorderWidth / 2, oRectangle.BorderWidth / 2,
						m_Size.Width - oRectangle.BorderWidth - 1,
						m_Size.Height - oRectangle.BorderWidth - 1),
					oRectangle.RadiusX, oRectangle.RadiusY);

				base.Prepare();
			}
		}

		public virtual Size Size
		{
			get
			{
				return m_Size;
			}
			set
			{
				SetSize(value);
			}
		}

		#endregion
	}
}
