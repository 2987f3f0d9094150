/// <summary>
/// Abstract node in a tree of chart regions used to find which part of a drawn chart lies under a
/// point. Each region has a shape, given either as a polygon path or as a GDI+ Region, and an
/// absolute location built by adding its own offset to its parent's. Children share the parent's
/// bitmap and are tried in descending z-order during hit testing. A region bound to a category and
/// series reacts to a left double-click by raising drill-down on the chart control. Draw sets
/// Location before calling the subclass's Prepare.
/// </summary>
internal abstract class ChartRegion {
    protected bool m_bDisposed;
    protected System.Drawing.Bitmap m_RegionBitmap;
    protected System.Drawing.Graphics m_RegionGraphics;
    protected bool m_bIsReady;
    protected System.Drawing.Point m_Location;
    protected System.Drawing.Region m_Region;
    protected System.Drawing.Point[] m_Path;
    protected ChartRegion m_ParentRegion;
    /// <summary>
    /// Used as a set, with each child stored under itself. Disposal sets it to null.
    /// </summary>
    protected System.Collections.Generic.Dictionary<ChartRegion, ChartRegion> m_dctChildren;
    /// <summary>
    /// Cache filled by Sort. It is valid only while m_bZOrderSorted is true, and AppendChild and
    /// ClearChildren clear that flag.
    /// </summary>
    private ChartRegion[] m_arrSortedChildren;
    protected int m_iZOrder;
    protected bool m_bZOrderSorted;
    protected Cylarel.Chart.CF.Layout.Category m_oCategory;
    protected Cylarel.Chart.CF.Layout.Series m_oSeries;
    public abstract void Prepare();
    public ChartRegion() => m_dctChildren = new System.Collections.Generic.Dictionary<ChartRegion, ChartRegion>();
    public System.Drawing.Region Region {
        get => m_Region;
        set {
            // The old region is disposed only when a different instance replaces it, so assigning
            // the same instance again keeps it alive.
            if (m_Region != null && m_Region != value) m_Region.Dispose();
            m_Region = value;
        }
    }
    public ChartRegion ParentRegion {
        get => m_ParentRegion;
        set {
            m_ParentRegion = value;
            // Requires a non-null parent because it copies the parent's bitmap reference. The
            // Graphics object is not copied; each region creates its own.
            m_RegionBitmap = m_ParentRegion.m_RegionBitmap;
        }
    }
    public System.Drawing.Graphics Graphics {
        get {
            // Created once from the bitmap and cached. The getter gives null while no bitmap is
            // attached.
            if (m_RegionGraphics == null) {
                if (m_RegionBitmap != null) {
                    m_RegionGraphics = System.Drawing.Graphics.FromImage(m_RegionBitmap);
                    return m_RegionGraphics;
                }
                return null;
            }
            return m_RegionGraphics;
        }
    }
    public System.Drawing.Point Location {
        get => m_Location;
        set {
            // Moves the region so its bounding box starts at value, with the bounds truncated to
            // int. For example, with bounds at (10.7, 5) and value (3, 4), the region is
            // translated by (-10, -5) and then by (3, 4), which leaves its top-left at (3.7, 4).
            if (m_Region != null && m_ParentRegion != null && m_ParentRegion.Graphics != null) {
                System.Drawing.RectangleF bounds = m_Region.GetBounds(m_ParentRegion.Graphics);
                m_Region.Translate(-(int)bounds.X, -(int)bounds.Y);
                m_Region.Translate(value.X, value.Y);
            }
            // Stores an absolute position. A parent at (100, 50) and a value of (10, 20) give
            // (110, 70). Without a parent, the stored location is left unchanged.
            if (m_ParentRegion != null) m_Location = new System.Drawing.Point(m_ParentRegion.Location.X + value.X, m_ParentRegion.Location.Y + value.Y);
        }
    }
    public virtual bool IsReady {
        get => m_bIsReady;
        set => m_bIsReady = value;
    }
    public int ZOrder {
        get => m_iZOrder;
    }
    /// <summary>
    /// Returns the children with the highest z-order first because the comparison is negated, so
    /// z-orders 1, 3, 2 come back as 3, 2, 1.
    /// </summary>
    public ChartRegion[] Sort() {
        if (!m_bZOrderSorted) {
            if (m_dctChildren != null) {
                m_arrSortedChildren = new ChartRegion[m_dctChildren.Count];
                m_dctChildren.Keys.CopyTo(m_arrSortedChildren, 0);
                System.Array.Sort<ChartRegion>(m_arrSortedChildren, (first, second) => -first.ZOrder.CompareTo(second.ZOrder));
            } else m_arrSortedChildren = new ChartRegion[0];
            m_bZOrderSorted = true;
        }
        return m_arrSortedChildren;
    }
    /// <summary>
    /// True when region is this node or any of its ancestors, found by walking up the parent chain.
    /// </summary>
    protected bool IsParent(ChartRegion region) {
        if (region != null) {
            if (region == this) return true;
            if (m_ParentRegion != null) return m_ParentRegion.IsParent(region);
        }
        return false;
    }
    public ChartRegion AppendChild(ChartRegion child) => AppendChild(child, 1);
    public ChartRegion AppendChild(ChartRegion child, int zOrderOffset) {
        // Refuses duplicates and refuses this node or its ancestors, which keeps cycles out of the
        // tree. A new child's z-order is the parent's plus the offset, so a parent at 2 with the
        // default offset gives a child at 3. A child that is already present only gets its parent
        // and bitmap set again; its z-order stays as it was.
        if (!m_dctChildren.ContainsKey(child) && !IsParent(child)) {
            m_dctChildren[child] = child;
            child.ParentRegion = this;
            child.m_iZOrder = m_iZOrder + zOrderOffset;
            m_bZOrderSorted = false;
        } else if (m_dctChildren.ContainsKey(child)) child.ParentRegion = this;
        return child;
    }
    public void ClearChildren() {
        // Disposes only the children whose ParentRegion still points at this node.
        foreach (ChartRegion child in m_dctChildren.Keys) if (child.ParentRegion == this) child.Dispose();
        m_dctChildren.Clear();
        m_arrSortedChildren = null;
        m_bZOrderSorted = false;
    }
    /// <summary>
    /// Disposes the Graphics but only drops the reference to the bitmap, which child regions may
    /// also hold.
    /// </summary>
    public void DisposeBitmap() {
        if (m_RegionBitmap != null) {
            if (m_RegionGraphics != null) {
                m_RegionGraphics.Dispose();
                m_RegionGraphics = null;
            }
            m_RegionBitmap = null;
        }
    }
    /// <summary>
    /// Repeated calls do nothing. Children are cleared before the dictionary is set to null.
    /// </summary>
    public virtual void Dispose() {
        if (!m_bDisposed) {
            ClearChildren();
            DisposeBitmap();
            if (m_Region != null) {
                m_Region.Dispose();
                m_Region = null;
            }
            m_dctChildren = null;
            m_arrSortedChildren = null;
            m_bZOrderSorted = false;
            m_ParentRegion = null;
            m_bIsReady = false;
            m_bDisposed = true;
        }
    }
    protected event Cylarel.Chart.CF.Regions.LeftDoubleClickEventHandler m_oLeftDoubleClickEventHandler;
    public event Cylarel.Chart.CF.Regions.LeftDoubleClickEventHandler LeftDoubleClickEventHandler {
        add {
            m_oLeftDoubleClickEventHandler += value;
        }
        remove {
            m_oLeftDoubleClickEventHandler -= value;
        }
    }
    /// <summary>
    /// A bound category takes precedence and is used for drill-down; the series' control is used
    /// only when no category is bound. Both values are passed in either case.
    /// </summary>
    internal void HandleDoubleClick(object sender, System.EventArgs args) {
        if (m_oCategory != null) {
            m_oCategory.ChartControl.RaiseDrillDown(m_oCategory, m_oSeries);
            return;
        }
        if (m_oSeries != null) m_oSeries.ChartControl.RaiseDrillDown(m_oCategory, m_oSeries);
    }
    internal void BindCategorySeries(Cylarel.Chart.CF.Layout.Category category, Cylarel.Chart.CF.Layout.Series series) {
        // Stores the Original object when there is one, so FindRegion must be called with the
        // original objects.
        m_oCategory = category != null && category.Original != null ? category.Original : category;
        m_oSeries = series != null && series.Original != null ? series.Original : series;
        // Each call adds another subscription, so binding twice raises drill-down twice for one
        // double-click.
        LeftDoubleClickEventHandler += new Cylarel.Chart.CF.Regions.LeftDoubleClickEventHandler(HandleDoubleClick);
    }
    internal void RaiseLeftDoubleClick(object sender, System.EventArgs args) {
        // Always passes this region as the sender, whatever sender was given.
        if (m_oLeftDoubleClickEventHandler != null) m_oLeftDoubleClickEventHandler(this, args);
    }
    /// <summary>
    /// Location comes first so that Prepare works with the updated absolute position.
    /// </summary>
    public void Draw(System.Drawing.Point location) {
        Location = location;
        Prepare();
    }
    /// <summary>
    /// Converts region-local coordinates to absolute ones by adding m_Location.
    /// </summary>
    public System.Drawing.Point ShiftPoint(System.Drawing.Point point) => new System.Drawing.Point(point.X + m_Location.X, point.Y + m_Location.Y);
    public System.Drawing.Rectangle ShiftRectangle(System.Drawing.Rectangle rectangle) => new System.Drawing.Rectangle(rectangle.X + m_Location.X, rectangle.Y + m_Location.Y, rectangle.Width, rectangle.Height);
    public System.Drawing.RectangleF ShiftRectangle(System.Drawing.RectangleF rectangle) => new System.Drawing.RectangleF(rectangle.X + m_Location.X, rectangle.Y + m_Location.Y, rectangle.Width, rectangle.Height);
    public System.Drawing.Point[] ShiftPoints(System.Drawing.Point[] points) {
        System.Drawing.Point[] shifted = new System.Drawing.Point[points.Length];
        for (int index = 0; index < points.Length; index++) shifted[index] = ShiftPoint(points[index]);
        return shifted;
    }
    public bool IsPointInRegion(System.Drawing.Point point) {
        bool isInside = false;
        // The path is checked before the region. The region is cloned so the stored one is not
        // moved, and any exception is treated as a miss.
        if (m_Path != null) isInside = IsPointInPolygon(point, ShiftPoints(m_Path)); else if (m_Region != null) {
            try {
                System.Drawing.Region region = m_Region.Clone();
                region.Translate(m_Location.X, m_Location.Y);
                isInside = region.IsVisible(point);
                region.Dispose();
            } catch {
            }
        }
        return isInside;
    }
    /// <summary>
    /// Casts a horizontal ray both ways from the point, adding a closing edge when the first and
    /// last vertices differ. The point is inside only when the left and right crossing counts are
    /// both odd. For the square (0,0), (10,0), (10,10), (0,10) and the point (5,5), the right edge
    /// crosses at x=10 and the closing edge at x=0, so both counts are 1. A crossing exactly at
    /// point.X is counted in neither.
    /// </summary>
    private bool IsPointInPolygon(System.Drawing.Point point, System.Drawing.Point[] polygon) {
        int leftCrossings = 0;
        int rightCrossings = 0;
        int index;
        bool closePolygon = false;
        if (polygon[0].X != polygon[polygon.Length - 1].X || polygon[0].Y != polygon[polygon.Length - 1].Y) closePolygon = true;
        index = 1;
        double crossX;
        // The half-open Y test counts a vertex on the ray for only one of its two edges.
        for (; index < polygon.Length; index++) if (polygon[index - 1].Y <= point.Y && polygon[index].Y > point.Y || polygon[index - 1].Y > point.Y && polygon[index].Y <= point.Y) {
            double startX = polygon[index - 1].X;
            double endX = polygon[index].X;
            double startY = polygon[index - 1].Y;
            double endY = polygon[index].Y;
            // The crossing condition ensures endY differs from startY, so this never divides by
            // zero.
            crossX = startX + (endX - startX) / (endY - startY) * (point.Y - startY);
            if (crossX < point.X) leftCrossings++;
            if (crossX > point.X) rightCrossings++;
        }
        if (closePolygon) {
            index = polygon.Length - 1;
            if (polygon[index].Y <= point.Y && polygon[0].Y > point.Y || polygon[index].Y > point.Y && polygon[0].Y <= point.Y) {
                double firstX = polygon[0].X;
                double lastX = polygon[index].X;
                double firstY = polygon[0].Y;
                double lastY = polygon[index].Y;
                crossX = lastX + (firstX - lastX) / (firstY - lastY) * (point.Y - lastY);
                if (crossX < point.X) leftCrossings++;
                if (crossX > point.X) rightCrossings++;
            }
        }
        if (leftCrossings % 2 == 1 && rightCrossings % 2 == 1) return true;
        return false;
    }
    /// <summary>
    /// Children are tried in descending z-order, and the first hit wins. This node matches only for
    /// LeftClick, and only when it has double-click subscribers; otherwise the result is null.
    /// </summary>
    internal ChartRegion HitTest(System.Drawing.Point point, HitTestKind kind) {
        ChartRegion result = null;
        foreach (ChartRegion child in Sort()) if ((result = child.HitTest(point, kind)) != null) return result;
        if (IsPointInRegion(point)) {
            try {
                switch (kind) {
                case HitTestKind.LeftClick:
                    if (m_oLeftDoubleClickEventHandler != null) result = this;
                    break;
                }
            } catch {
            }
        }
        return result;
    }
    /// <summary>
    /// Depth-first search comparing with ==. It returns the first match in dictionary enumeration
    /// order, or null. A disposed region checks only itself.
    /// </summary>
    internal ChartRegion FindRegion(Cylarel.Chart.CF.Layout.Category category, Cylarel.Chart.CF.Layout.Series series) {
        ChartRegion result = null;
        if (m_oSeries == series && m_oCategory == category) return this;
        if (m_dctChildren != null) {
            foreach (ChartRegion child in m_dctChildren.Keys) if ((result = child.FindRegion(category, series)) != null) {
                break;
            }
        }
        return result;
    }
}
