using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.Regions
{
	/// <summary>
	/// An area filled with a color
	/// </summary>
	class FilledRegion : BaseChartRegion
	{
		protected ShapeParameters m_oShapeParams;
		protected Fill m_oFill;


		/// <summary>
		/// An area filled with a color. Without shape parameters nothing is drawn, unless a subclass
		/// sets them before Prepare.
		/// </summary>
		public FilledRegion(Fill aoFill)
		{
			m_oFill = aoFill;
		}


		public FilledRegion(Fill aoFill, ShapeParameters aoShapeParams)
			: this(aoFill)
		{
			m_oShapeParams = aoShapeParams;
		}

		#region BaseChartRegion Members

		public override void Prepare()
		{
			ShapeBase oRegionShape = ShapeBase.GetShape(m_oShapeParams);
			if (oRegionShape != null && m_oFill != null)
			{
				// Paths are kept for the polygon hit-test, and other shapes keep their bounding
				// Region.
				oRegionShape.Draw(this, m_oFill);

				PathShape oPathShape = oRegionShape as PathShape;
				if (oPathShape != null)
				{
					m_Path = oPathShape.PathData;
				}
				else
				{
					m_Region = oRegionShape.Region;
				}
			}
			// The region is marked ready even when no shape or fill was there to draw.
			m_bIsReady = true;
		}

		#endregion
	}
}
