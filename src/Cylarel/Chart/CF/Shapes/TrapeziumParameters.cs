/*
 * Holds the inputs for a trapezium shape: a bounding rectangle, a LowSide value, a reverse flag,
 * and a trunk rectangle with a flag to show it. All of them are fixed at construction and exposed
 * read-only. The Trapezium tag makes GetShape pair these parameters with TrapeziumShape, and
 * Adjust leaves every value unchanged.
 */
using System.Drawing;

namespace Cylarel.Chart.CF.Shapes
{
	#region TrapeziumParameters
	class TrapeziumParameters : ShapeParameters
	{
		private Rectangle m_oRectangle;
		private double m_dLowSide;
		private bool m_bReverse;
		private bool m_bShowTrunk;
		private Rectangle m_oTrunkRect;

		public TrapeziumParameters(
			Rectangle aoRectangle,
			double adLowSide, 
			bool abReverse, 
			bool abShowTrunk,
			Rectangle aoTrunkRect) :
			base(ShapeType.Trapezium)
		{
			m_oRectangle = aoRectangle;
			m_dLowSide = adLowSide;
			m_bReverse = abReverse;
			m_bShowTrunk = abShowTrunk;
			m_oTrunkRect = aoTrunkRect;
		}

		public Rectangle Rectangle { get { return m_oRectangle; } }

		public double LowSide { get { return m_dLowSide; } }

		public bool Reverse { get { return m_bReverse; } }

		public bool ShowTrunk { get { return m_bShowTrunk; } }

		public Rectangle TrunkRect { get { return m_oTrunkRect; } }

		public override void Adjust(Layout.Fill aoFill) {	}
	}
	#endregion
}
