/*
 * Defines the abstract base for chart regions arranged in a tree, where each child shares its
 * parent's bitmap and opens a Graphics on it when first needed. Location keeps an absolute offset
 * built from the parent's location and moves the clip Region to the relative point it is given.
 * Hit testing visits children in descending z-order before it tests the region itself, using the
 * polygon path when one is set and the Region otherwise. Drill-down wires a double-click handler
 * to the chart control's OnDrillDown. Dispose tears down children, graphics and region in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

namespace Cylarel.Chart.CF.Regions
{
	/// <summary>
	/// Base class for chart regions.
	/// </summary>
	abstract class BaseChartRegion
	{
		/// <summary>
		/// True if this region is disposed.
		/// </summary>
		protected bool m_bDisposed;

		/// <summary>
		/// Bitmap to render graphics. Passed to child regions.
		/// Is null if the region is not a parent
		/// </summary>
		protected Bitmap m_RegionBitmap;

		/// <summary>
		/// Graphics on the Bitmap
		/// </summary>
		protected Graphics m_RegionGraphics;

		protected bool m_bIsReady = false;

		/// <summary>
		/// Absolute offset, equal to the parent's Location plus the value last assigned. The setter
		/// writes it only when a parent is set, so a root region keeps its default.
		/// </summary>
		protected Point m_Location;

		protected Region m_Region;

		/// <summary>
		/// Polygon in region-local coordinates; when it is set, hit testing uses it instead of
		/// m_Region.
		/// </summary>
		protected Point[] m_Path;

		protected BaseChartRegion m_ParentRegion;

		/// <summary>
		/// Children are keyed by themselves, so the dictionary works as a reference set that
		/// rejects duplicates.
		/// </summary>
		protected Dictionary<BaseChartRegion, BaseChartRegion> m_dctChildren;

		/// <summary>
		/// Children cached in descending z-order; Sort rebuilds the cache whenever m_bZOrderSorted
		/// is false.
		/// </summary>
		private BaseChartRegion[] m_oaSorted;

		protected int m_iZOrder = 0;
		protected bool m_bZOrderSorted;

		protected Category m_oCategory;
		protected Series m_oSeries;
		protected event LeftDoubleClickEventHandler m_oLeftDoubleClickEventHandler;

		public BaseChartRegion()
		{
			m_dctChildren = new Dictionary<BaseChartRegion, BaseChartRegion>();
		}

		public Region Region
		{
			get { return m_Region; }
			set
			{
				// A different Region replaces and disposes the old one, so this object owns the
				// region it is given; assigning the same instance keeps it alive.
				if (m_Region != null && m_Region != value)
					m_Region.Dispose();

				m_Region = value;
			}
		}

		public BaseChartRegion ParentRegion
		{
			get { return m_ParentRegion; }
			set
			{
				// The child draws onto the parent's bitmap. The value must not be null, because
				// its bitmap is read right away.
				m_ParentRegion = value;
				m_RegionBitmap = m_ParentRegion.m_RegionBitmap;
			}
		}

		public Graphics Graphics
		{
			get
			{
				// The Graphics is created once and cached. It stays null while no bitmap is
				// shared, for example on a child whose parent has not been set yet.
				if (m_RegionGraphics == null)
				{
					if (m_RegionBitmap != null)
					{
						m_RegionGraphics = Graphics.FromImage(m_RegionBitmap);
						return m_RegionGraphics;
					}
					return null;
				}
				return m_RegionGraphics;
			}
		}

		public Point Location
		{
			get
			{
				return m_Location;
			}
			set
			{
				// The Region is first moved so its bounding box starts at the origin, then moved
				// to the new relative point. For example, bounds at (30,40) and value (5,5) give
				// translations of (-30,-40) and then (5,5).
				if ((m_Region != null) &&
					(m_ParentRegion != null) &&
					(m_ParentRegion.Graphics != null))
				{
					RectangleF oBounds = m_Region.GetBounds(m_ParentRegion.Graphics);

					m_Region.Translate(-(int)oBounds.X, -(int)oBounds.Y);
					m_Region.Translate(value.X, value.Y);
				}

				// For example, a parent at (100,50) and a value of (10,20) give m_Location
				// (110,70).
				if (m_ParentRegion != null)
				{
					m_Location = new Point(
						m_ParentRegion.Location.X + value.X,
						m_ParentRegion.Location.Y + value.Y);
				}
			}
		}
		
		/// <summary>
		/// Is this region ready to be drawn.
		/// </summary>
		/// <remarks>The region that is marked as ready is not repainted during refresh</remarks>
		public virtual bool IsReady
		{
			get { return m_bIsReady; }
			set { m_bIsReady = value; }
		}

		public int ZOrder { get { return m_iZOrder; } }

		/// <summary>
		/// The comparison is negated, so higher ZOrder values come first and hit testing reaches
		/// the topmost child first. The result stays cached until a child is added or the children
		/// are cleared.
		/// </summary>
		public BaseChartRegion[] Sort()
		{
			if (!m_bZOrderSorted)
			{
				if (m_dctChildren != null)
				{
					m_oaSorted = new BaseChartRegion[m_dctChildren.Count];
					m_dctChildren.Keys.CopyTo(m_oaSorted, 0);
					Array.Sort(m_oaSorted, delegate(BaseChartRegion aoXRegion, BaseChartRegion aoYRegion)
					{ return -(aoXRegion.ZOrder.CompareTo(aoYRegion.ZOrder)); });
				}
				else
				{
					m_oaSorted = new BaseChartRegion[0];
				}
				m_bZOrderSorted = true;
			}
			return m_oaSorted;
		}

		/// <summary>
		/// Returns true when aoRegion is this region or any region up the parent chain. AppendChild
		/// uses this to keep a region from becoming a child of itself or of its own descendant.
		/// </summary>
		protected bool IsParent(BaseChartRegion aoRegion)
		{
			if (aoRegion != null)
			{
				if (System.Object.ReferenceEquals(aoRegion, this))
				{
					return true;
				}
				else if (m_ParentRegion != null)
				{
					return m_ParentRegion.IsParent(aoRegion);
				}
			}

			return false;
		}

		public BaseChartRegion AppendChild(BaseChartRegion aoChildRegion)
		{
			return AppendChild(aoChildRegion, 1);
		}

		/// <summary>
		/// A new child gets a z-order aiZOrderIncrement above this region's (parent 2 with the
		/// default increment 1 gives 3), and the sort cache is reset. A child that is already
		/// present only has its parent reset, which also re-shares the bitmap. A region that is
		/// this one or one of its ancestors is left unattached, and it is returned all the same.
		/// </summary>
		public BaseChartRegion AppendChild(BaseChartRegion aoChildRegion, int aiZOrderIncrement)
		{
			if (!m_dctChildren.ContainsKey(aoChildRegion) &&
				!IsParent(aoChildRegion))
			{
				m_dctChildren[aoChildRegion] = aoChildRegion;
				aoChildRegion.ParentRegion = this;
				aoChildRegion.m_iZOrder = m_iZOrder + aiZOrderIncrement;
				m_bZOrderSorted = false;
			}
			else if (m_dctChildren.ContainsKey(aoChildRegion))
			{
				aoChildRegion.ParentRegion = this;
			}

			return aoChildRegion;
		}

		/// <summary>
		/// Clears the list of child regions
		/// </summary>
		/// <remarks>The method will also dispose all child regions for which
		/// this region is a parent</remarks>
		public void ClearChildren()
		{

			// Only children whose parent is still this region are disposed; a child since attached
			// elsewhere is just dropped from the set.
			foreach (BaseChartRegion oChildRegion in m_dctChildren.Keys)
			{
				if ((oChildRegion).ParentRegion == this)
				{
					oChildRegion.Dispose();
				}
			}
			m_dctChildren.Clear();
			m_oaSorted = null;
			m_bZOrderSorted = false;
		}

		/// <summary>
		/// Disposes the bitmap
		/// </summary>
		public void DisposeBitmap()
		{
			// Only the Graphics is disposed here. The bitmap reference is dropped, and the Bitmap
			// object, which children share with their parent, is not disposed.
			if (m_RegionBitmap != null)
			{
				if (m_RegionGraphics != null)
				{
					m_RegionGraphics.Dispose();
					m_RegionGraphics = null;
				}

				m_RegionBitmap = null;
			}
		}

		public virtual void Dispose()
		{
			// Repeated calls do nothing. Because m_dctChildren is set to null, the region cannot
			// take children again after this.
			if (!m_bDisposed)
			{
				ClearChildren();

				DisposeBitmap();

				if (m_Region != null)
				{
					m_Region.Dispose();
					m_Region = null;
				}
				m_dctChildren = null;
				m_oaSorted = null;
				m_bZOrderSorted = false;

				m_ParentRegion = null;
				m_bIsReady = false;

				m_bDisposed = true;
			}
		}

		public event LeftDoubleClickEventHandler LeftDoubleClickEventHandler
		{
			add
			{
				m_oLeftDoubleClickEventHandler += value;
			}
			remove
			{
				m_oLeftDoubleClickEventHandler -= value;
			}
		}

		/// <summary>
		/// Reports the region's category and series to the chart control, reached through the
		/// category when one is set and otherwise through the series. If neither is set, nothing
		/// happens.
		/// </summary>
		internal void DrillDownLeftDoubleClick(object sender, EventArgs e)
		{
			if (m_oCategory != null)
			{
				m_oCategory.ChartControl.OnDrillDown(m_oCategory, m_oSeries);
			}
			else
			{
				// Don't know if this will ever happen, just in case.
				if (m_oSeries != null)
				{
					m_oSeries.ChartControl.OnDrillDown(m_oCategory, m_oSeries);
				}
			}
		}

		/// <summary>
		/// Called to prepare the region to be drawn (render child regions)
		/// </summary>
		public abstract void Prepare();

		internal void SetupDrillDown(Category aoCategory, Series aoSeries)
		{
			m_oCategory = aoCategory;
			m_oSeries = aoSeries;
			// Each call adds one more handler, so it is meant to be called once per region.
			LeftDoubleClickEventHandler += new LeftDoubleClickEventHandler(DrillDownLeftDoubleClick);
		}

		internal void OnDoubleClick(object sender, EventArgs e)
		{
			if (m_oLeftDoubleClickEventHandler != null)
			{
				// The event is raised with this region as its sender, whatever sender was passed
				// in.
				m_oLeftDoubleClickEventHandler(this, e);
			}
		}

		#region Drawing methods
		public void Draw(Point aoLocation)
		{
			// Location has to be set before Prepare, because drawing goes through ShiftPoints and
			// ShiftRectangle, which offset by m_Location.
			Location = aoLocation;
			Prepare();
		}

		/// <summary>
		/// Converts region-local coordinates to absolute ones. For example, (3,4) in a region at
		/// (110,70) becomes (113,74).
		/// </summary>
		public Point ShiftPoint(Point point)
		{
			return new Point(point.X + m_Location.X, point.Y + m_Location.Y);
		}

		public Rectangle ShiftRectangle(Rectangle rect)
		{
			return new Rectangle(rect.X + m_Location.X, rect.Y + m_Location.Y, rect.Width, rect.Height);
		}

		public RectangleF ShiftRectangle(RectangleF rect)
		{
			return new RectangleF(rect.X + m_Location.X, rect.Y + m_Location.Y, rect.Width, rect.Height);
		}

		public Point[] ShiftPoints(Point[] points)
		{
			Point[] oPoints = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				oPoints[i] = ShiftPoint(points[i]);
			}
			return oPoints;
		}
		#endregion

		#region Input methods
		public bool IsPointInRegion(Point aoPoint)
		{
			bool bResult = false;

			// aoPoint is in absolute coordinates. The path is shifted to match, and the Region is
			// tested on a translated clone so that m_Region keeps its own position. An exception
			// from the Region test leaves the result false.
			if (m_Path != null)
			{
				bResult = IsPointInPath(aoPoint, ShiftPoints(m_Path));
			}
			else if (m_Region != null)
			{
				try
				{
					Region oRegion = m_Region.Clone();
					oRegion.Translate(m_Location.X, m_Location.Y);
					bResult = oRegion.IsVisible(aoPoint);
					oRegion.Dispose();
				}
				catch { }
			}

			return bResult;
		}

		/// <summary>
		/// Casts a horizontal ray through the point and counts edge crossings on each side; the
		/// point is inside only when both counts are odd. An edge counts when one end is at or
		/// below the point's Y and the other is above it, so horizontal edges are skipped and a
		/// shared vertex counts once. The last-to-first edge is added when the path is open, and
		/// aoPath must not be empty. Example: for the square (0,0),(10,0),(10,10),(0,10) and the
		/// point (5,5), the edge at x=10 counts right and the closing edge at x=0 counts left, so
		/// the point is inside.
		/// </summary>
		private bool IsPointInPath(Point aoPoint, Point[] aoPath)
		{
			int iCrossesLeft = 0;
			int iCrossesRight = 0;
			int i;
			bool bAddClosingEdge = false;
			if ((aoPath[0].X != aoPath[aoPath.Length - 1].X) || (aoPath[0].Y != aoPath[aoPath.Length - 1].Y))
				bAddClosingEdge = true;

			for (i = 1; i < aoPath.Length; i++)
			{
				if (((aoPath[i - 1].Y <= aoPoint.Y) && (aoPath[i].Y > aoPoint.Y))
					|| ((aoPath[i - 1].Y > aoPoint.Y) && (aoPath[i].Y <= aoPoint.Y)))
				{
					double dX1 = aoPath[i - 1].X;
					double dX2 = aoPath[i].X;
					double dY1 = aoPath[i - 1].Y;
					double dY2 = aoPath[i].Y;

					double x = dX1 + (dX2 - dX1) / (dY2 - dY1) * (aoPoint.Y - dY1);

					if (x < aoPoint.X)
						iCrossesLeft++;
					if (x > aoPoint.X)
						iCrossesRight++;
				}
			}

			if (bAddClosingEdge)
			{
				i = aoPath.Length - 1;
				if (((aoPath[i].Y <= aoPoint.Y) && (aoPath[0].Y > aoPoint.Y))
					|| ((aoPath[i].Y > aoPoint.Y) && (aoPath[0].Y <= aoPoint.Y)))
				{
					double dX1 = aoPath[0].X;
					double dX2 = aoPath[i].X;

					double dY1 = aoPath[0].Y;
					double dY2 = aoPath[i].Y;

					double x = dX2 + (dX1 - dX2) / (dY1 - dY2) * (aoPoint.Y - dY2);

					if (x < aoPoint.X)
						iCrossesLeft++;
					if (x > aoPoint.X)
						iCrossesRight++;

				}
			}

			if ((iCrossesLeft % 2 == 1) && (iCrossesRight % 2 == 1))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Searches depth-first with the topmost child first, so the deepest match under the
		/// highest child wins. In LeftClick mode the region itself is returned only when it has a
		/// double-click handler. In Tooltip and ContextMenu modes only a child match is ever
		/// returned.
		/// </summary>
		internal BaseChartRegion GetRegionAtPoint(Point aoPoint, GetRegionMode aeMode)
		{
			BaseChartRegion oRegion = null;
			BaseChartRegion[] oaSortedRegions = Sort();
			foreach (BaseChartRegion oChildRegion in oaSortedRegions)
			{
				if ((oRegion = oChildRegion.GetRegionAtPoint(aoPoint, aeMode)) != null)
					return oRegion;
			}

			if (IsPointInRegion(aoPoint))
			{
				try
				{
					switch (aeMode)
					{
						case GetRegionMode.LeftClick:
							if (m_oLeftDoubleClickEventHandler != null) oRegion = this;
							break;
						case GetRegionMode.Tooltip:
							break;
						case GetRegionMode.ContextMenu:
							break;
					}
				}
				catch
				{
				}

			}
			return oRegion;
		}

		internal BaseChartRegion GetRegionByDimensions(Category aoCategory, Series aoSeries)
		{
			BaseChartRegion oResultingRegion = null;
			// Both series and category are compared by reference. This region is checked before
			// its children, which are visited in dictionary order, and the first match is
			// returned. Two nulls match the first region that has no drill-down data.
			if (ReferenceEquals(m_oSeries, aoSeries) &&
				ReferenceEquals(m_oCategory, aoCategory))
			{
				return this;
			}
			else if (m_dctChildren != null)
			{
				foreach (BaseChartRegion oChildRegion in m_dctChildren.Keys)
				{
					if ((oResultingRegion = oChildRegion.GetRegionByDimensions(aoCategory, aoSeries)) != null)
						break;
				}
			}
			return oResultingRegion;
		}

		#endregion
	}
}
