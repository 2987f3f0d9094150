/*
 * Defines the base for shape parameters, which carries the ShapeType tag that GetShape checks
 * along with the runtime class. Adjust lets the parameters react to a fill before a shape is
 * built. Triangle parameters hold a bounding rectangle and an orientation, and their Adjust does
 * nothing.
 */
using System;
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	abstract class ShapeParameters
	{
		private ShapeType m_eType;
		public ShapeParameters(ShapeType aeType)
		{
			m_eType = aeType;
		}

		public ShapeType Type { get { return m_eType; } }
		public abstract void Adjust(Layout.Fill aoFill);
	}


	class TriangleParameters : ShapeParameters
	{
		private Rectangle m_oRectangle;
		private ShapeOrientation m_oOrientation;

		public TriangleParameters(Rectangle aoRectangle)
			: base(ShapeType.Triangle)
		{
			m_oRectangle = aoRectangle;
		}

		public TriangleParameters(Rectangle aoRectangle,
			ShapeOrientation aoShapeOrientation) :
			this(aoRectangle)
		{
			m_oOrientation = aoShapeOrientation;
		}

		public Rectangle Rectangle { get { return m_oRectangle; } }
		public ShapeOrientation Orientation { get { return m_oOrientation; } }

		public override void Adjust(Layout.Fill aoFill) { }
	}
}
