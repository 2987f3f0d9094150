internal abstract class ChartRegion {
    protected bool m_bDisposed;
    protected System.Drawing.Bitmap m_RegionBitmap;
    protected System.Drawing.Graphics m_RegionGraphics;
    protected bool m_bIsReady;
    protected System.Drawing.Point m_Location;
    protected System.Drawing.Region m_Region;
    protected System.Drawing.Point[] m_Path;
    protected ChartRegion m_ParentRegion;
    protected System.Collections.Generic.Dictionary<ChartRegion, ChartRegion> m_dctChildren;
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
            if (m_Region != null && m_Region != value) m_Region.Dispose();
            m_Region = value;
        }
    }
    public ChartRegion ParentRegion {
        get => m_ParentRegion;
        set {
            m_ParentRegion = value;
            // The child draws into its parent's bitmap. The parent must not be null here, because
            // its field is read without a check.
            m_RegionBitmap = m_ParentRegion.m_RegionBitmap;
        }
    }
    public System.Drawing.Graphics Graphics {
        get {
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
            // Moves the region so that its bounds start at the new relative position. Without a
            // parent region, nothing is moved and m_Location stays unchanged.
            if (m_Region != null && m_ParentRegion != null && m_ParentRegion.Graphics != null) {
                System.Drawing.RectangleF bounds = m_Region.GetBounds(m_ParentRegion.Graphics);
                m_Region.Translate(-(int)bounds.X, -(int)bounds.Y);
                m_Region.Translate(value.X, value.Y);
            }
            // m_Location is absolute: the parent's absolute location plus the offset. The parent
            // must therefore be placed before its children.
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
    /// The sorted array is cached until AppendChild or ClearChildren resets m_bZOrderSorted.
    /// </summary>
    public ChartRegion[] Sort() {
        if (!m_bZOrderSorted) {
            if (m_dctChildren != null) {
                m_arrSortedChildren = new ChartRegion[m_dctChildren.Count];
                m_dctChildren.Keys.CopyTo(m_arrSortedChildren, 0);
                // Sorts by descending ZOrder so that HitTest checks the topmost child first.
                // Children appended with the default offset sit one level above their parent.
                System.Array.Sort<ChartRegion>(m_arrSortedChildren, (first, second) => -first.ZOrder.CompareTo(second.ZOrder));
            } else m_arrSortedChildren = new ChartRegion[0];
            m_bZOrderSorted = true;
        }
        return m_arrSortedChildren;
    }
    protected bool IsParent(ChartRegion region) {
        if (region != null) {
            if (region == this) return true;
            if (m_ParentRegion != null) return m_ParentRegion.IsParent(region);
        }
        return false;
    }
    public ChartRegion AppendChild(ChartRegion child) => AppendChild(child, 1);
    public ChartRegion AppendChild(ChartRegion child, int zOrderOffset) {
        // Rejects duplicates and any ancestor of this region, which prevents cycles. Appending an
        // existing child again only re-points its parent and keeps its z order.
        if (!m_dctChildren.ContainsKey(child) && !IsParent(child)) {
            m_dctChildren[child] = child;
            child.ParentRegion = this;
            child.m_iZOrder = m_iZOrder + zOrderOffset;
            m_bZOrderSorted = false;
        } else if (m_dctChildren.ContainsKey(child)) child.ParentRegion = this;
        return child;
    }
    public void ClearChildren() {
        // Disposes only the children that still point back to this region; the dictionary is
        // cleared either way.
        foreach (ChartRegion child in m_dctChildren.Keys) if (child.ParentRegion == this) child.Dispose();
        m_dctChildren.Clear();
        m_arrSortedChildren = null;
        m_bZOrderSorted = false;
    }
    /// <summary>
    /// Only the Graphics is disposed. The bitmap reference is dropped but not disposed, because
    /// children share the parent's bitmap.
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
    /// Children are disposed before this region's own resources. A second call does nothing.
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
    /// A bound category takes precedence; a region bound only to a series raises drill-down with a
    /// null category.
    /// </summary>
    internal void HandleDoubleClick(object sender, System.EventArgs args) {
        if (m_oCategory != null) {
            m_oCategory.ChartControl.RaiseDrillDown(m_oCategory, m_oSeries);
            return;
        }
        if (m_oSeries != null) m_oSeries.ChartControl.RaiseDrillDown(m_oCategory, m_oSeries);
    }
    /// <summary>
    /// Each call adds one more handler, so binding the same region twice raises drill-down twice.
    /// </summary>
    internal void BindCategorySeries(Cylarel.Chart.CF.Layout.Category category, Cylarel.Chart.CF.Layout.Series series) {
        m_oCategory = category != null && category.Original != null ? category.Original : category;
        m_oSeries = series != null && series.Original != null ? series.Original : series;
        LeftDoubleClickEventHandler += new Cylarel.Chart.CF.Regions.LeftDoubleClickEventHandler(HandleDoubleClick);
    }
    internal void RaiseLeftDoubleClick(object sender, System.EventArgs args) {
        if (m_oLeftDoubleClickEventHandler != null) m_oLeftDoubleClickEventHandler(this, args);
    }
    public void Draw(System.Drawing.Point location) {
        Location = location;
        Prepare();
    }
    /// <summary>
    /// Converts region-relative coordinates to absolute ones using the accumulated location.
    /// </summary>
    public System.Drawing.Point ShiftPoint(System.Drawing.Point point) => new System.Drawing.Point(point.X + m_Location.X, point.Y + m_Location.Y);
    public System.Drawing.Rectangle ShiftRectangle(System.Drawing.Rectangle rectangle) => new System.Drawing.Rectangle(rectangle.X + m_Location.X, rectangle.Y + m_Location.Y, rectangle.Width, rectangle.Height);
    public System.Drawing.RectangleF ShiftRectangle(System.Drawing.RectangleF rectangle) => new System.Drawing.RectangleF(rectangle.X + m_Location.X, rectangle.Y + m_Location.Y, rectangle.Width, rectangle.Height);
    public System.Drawing.Point[] ShiftPoints(System.Drawing.Point[] points) {
        System.Drawing.Point[] shifted = new System.Drawing.Point[points.Length];
        for (int index = 0; index < points.Length; index++) shifted[index] = ShiftPoint(points[index]);
        return shifted;
    }
    /// <summary>
    /// A polygon path takes precedence over a Region. The Region is tested on a translated clone so
    /// the stored region keeps its relative position; any failure counts as outside.
    /// </summary>
    public bool IsPointInRegion(System.Drawing.Point point) {
        bool isInside = false;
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
    /// Even-odd ray test that counts edge crossings on each side of the point. The point is inside
    /// only when both counts are odd. A crossing exactly at point.X counts on neither side, so
    /// points on a vertical edge usually test as outside. Example: for the square
    /// (0,0),(10,0),(10,10),(0,10) and the point (5,5), the edge at x=10 adds one right crossing
    /// and the closing edge at x=0 adds one left crossing, so the result is inside.
    /// </summary>
    private bool IsPointInPolygon(System.Drawing.Point point, System.Drawing.Point[] polygon) {
        int leftCrossings = 0;
        int rightCrossings = 0;
        int index;
        bool closePolygon = false;
        // The closing edge from last to first is added only when the path is not already closed,
        // so an explicitly closed path does not count that edge twice.
        if (polygon[0].X != polygon[polygon.Length - 1].X || polygon[0].Y != polygon[polygon.Length - 1].Y) closePolygon = true;
        index = 1;
        double crossX;
        // The half-open test (<= at one end, > at the other) counts a vertex lying on the scan
        // line once for the two edges that share it. It also guarantees startY != endY, so the
        // division below never divides by zero.
        for (; index < polygon.Length; index++) if (polygon[index - 1].Y <= point.Y && polygon[index].Y > point.Y || polygon[index - 1].Y > point.Y && polygon[index].Y <= point.Y) {
            double startX = polygon[index - 1].X;
            double endX = polygon[index].X;
            double startY = polygon[index - 1].Y;
            double endY = polygon[index].Y;
            // Interpolates the edge's X at the point's Y. Example: for the edge (0,0)-(10,10) at
            // Y=4, crossX is 0 + 10/10*4 = 4.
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
    /// Checks children first, topmost first, so the deepest hit wins. A region counts as a hit only
    /// if it has a double-click handler; otherwise null is returned and the search goes on.
    /// </summary>
    internal ChartRegion HitTest(System.Drawing.Point point, HitTestKind kind) {
        ChartRegion result = null;
        ChartRegion[] children = Sort();
        foreach (ChartRegion child in children) if ((result = child.HitTest(point, kind)) != null) return result;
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
    /// Matches on reference equality of both category and series. Passing null for both matches any
    /// unbound region, including this one.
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
namespace Cylarel.Chart.CF.Layout {
    public class Category : Dimension {
        /// <summary>
        /// Category registers a single bool setting that defaults to true.
        /// </summary>
        public Category(BaseLayoutComponent parent) : base(parent, DimensionDirection.Category) => RegisterProperty(ResourceStrings.iz, typeof(bool), true);
        internal Category Original {
            get;
            set;
        }
        public bool ShowLabel {
            get => (bool)GetValue(ResourceStrings.ja);
            set => SetValue(ResourceStrings.jb, value);
        }
    }
    public class Series : Dimension {
        /// <summary>
        /// Every Series setting is registered with a default here, so GetValue never returns null
        /// for these names.
        /// </summary>
        public Series(BaseLayoutComponent parent) : base(parent, DimensionDirection.Series) {
            RegisterProperty(ResourceStrings.rd, typeof(ChartType), Cylarel.Chart.CF.Layout.ChartType.Default);
            RegisterProperty(ResourceStrings.re, typeof(string), ResourceStrings.rf);
            RegisterProperty(ResourceStrings.rg, typeof(Cylarel.Chart.CF.Shapes.ShapeType), Cylarel.Chart.CF.Shapes.ShapeType.Rectangle);
            RegisterProperty(ResourceStrings.rh, typeof(int), 0);
            RegisterProperty(ResourceStrings.ri, typeof(int), 0);
            RegisterProperty(ResourceStrings.rj, typeof(Cylarel.Chart.CF.Shapes.ShapeOrientation), Cylarel.Chart.CF.Shapes.ShapeOrientation.Top);
        }
        public string AxisName {
            get => (string)GetValue(ResourceStrings.rk);
            set => SetValue(ResourceStrings.rl, value);
        }
        public ChartType ChartType {
            get => (ChartType)GetValue(ResourceStrings.rm);
            set => SetValue(ResourceStrings.rn, value);
        }
        public Cylarel.Chart.CF.Shapes.ShapeType Shape {
            get => (Cylarel.Chart.CF.Shapes.ShapeType)GetValue(ResourceStrings.ro);
            set => SetValue(ResourceStrings.rp, value);
        }
        public int RadiusX {
            get => (int)GetValue(ResourceStrings.rq);
            set => SetValue(ResourceStrings.rr, value);
        }
        public int RadiusY {
            get => (int)GetValue(ResourceStrings.rs);
            set => SetValue(ResourceStrings.rt, value);
        }
        internal Series Original {
            get;
            set;
        }
        public Cylarel.Chart.CF.Shapes.ShapeOrientation Orientation {
            get => (Cylarel.Chart.CF.Shapes.ShapeOrientation)GetValue(ResourceStrings.ru);
            set => SetValue(ResourceStrings.rv, value);
        }
    }
}
namespace Cylarel.Chart.CF {
    [Cylarel.Chart.CF.Licensing.ComponentModel.LicenseProvider(typeof(Cylarel.Chart.CF.Licensing.MobileLicenseProvider))]
    public sealed class ChartControl : System.Windows.Forms.UserControl, Cylarel.Chart.CF.Licensing.ILicenseKeyProvider {
        private Cylarel.Chart.CF.Licensing.LicenseManager m_oLicense;
        private Cylarel.Chart.CF.Layout.Charts m_oCharts;
        private ChartLayoutArea m_oLayoutArea;
        private ChartRegion m_oClickedRegion;
        private bool m_bLayoutSuspended;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox m_oPictureBox;
        public static string LicenseFilePath {
            get => s_strLicenseFilePath;
            set => s_strLicenseFilePath = value;
        }
        public static System.Reflection.Assembly LicenseAssembly {
            get => s_oLicenseAssembly;
            set => s_oLicenseAssembly = value;
        }
        public static string UnlockKey {
            internal get;
            set;
        }
        /// <summary>
        /// The licence is validated before the charts exist. A failure propagates out of the
        /// constructor, so no Charts object is created.
        /// </summary>
        public ChartControl() {
            InitializeComponent();
            try {
                m_oLicense = LicenseValidator2.Validate(typeof(ChartControl), this);
                m_oLicense.CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
                m_oLicense.LicensedAssembly = typeof(ChartControl).Assembly;
                m_oLicense.DoubleCheckUnlockKey = true;
                // The static UnlockKey is used only when the licence itself carries none.
                if (string.IsNullOrEmpty(m_oLicense.UnlockKey) && !string.IsNullOrEmpty(UnlockKey)) m_oLicense.UnlockKey = UnlockKey;
                m_oCharts = new Cylarel.Chart.CF.Layout.Charts(this);
                m_oCharts.LayoutChanged += new Cylarel.Chart.CF.Layout.LayoutChangedEventHandler(HandleLayoutChanged);
            } catch (System.Exception ex) {
                throw ex;
            }
        }
        public void Draw() {
            // A new bitmap sized to the control is created on every draw, so resizing takes effect
            // on the next Draw.
            m_oPictureBox.Image = new System.Drawing.Bitmap(base.Width, base.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(m_oPictureBox.Image);
            graphics.Clear(this.BackColor);
            m_oLayoutArea = new ChartLayoutArea(m_oCharts, new System.Drawing.Size(base.Width, base.Height));
            m_oLayoutArea.Draw((System.Drawing.Bitmap)m_oPictureBox.Image, new System.Drawing.Point(0, 0));
            graphics.Dispose();
            m_oPictureBox.Refresh();
            // Forces collection so that the replaced images and regions are reclaimed promptly on
            // memory-limited devices.
            System.GC.Collect();
        }
        public Cylarel.Chart.CF.Layout.Charts Charts {
            get => m_oCharts;
        }
        private ChartRegion HitTest(System.Drawing.Point point, HitTestKind kind) {
            if (m_oLayoutArea != null) return m_oLayoutArea.HitTest(point, kind);
            return null;
        }
        private void HandleMouseDown(object sender, System.Windows.Forms.MouseEventArgs args) {
            // The region under a left press is remembered here; the double-click handler uses it,
            // and it stays set until the next left press.
            if (args.Button == System.Windows.Forms.MouseButtons.Left) m_oClickedRegion = HitTest(new System.Drawing.Point(args.X, args.Y), HitTestKind.LeftClick);
        }
        private void HandlePictureDoubleClick(object sender, System.EventArgs args) {
            if (m_oClickedRegion != null) m_oClickedRegion.RaiseLeftDoubleClick(m_oClickedRegion, args);
        }
        public event DrillDownDelegate DrillDown;
        internal void RaiseDrillDown(Cylarel.Chart.CF.Layout.Category category, Cylarel.Chart.CF.Layout.Series series) {
            if (DrillDown != null) DrillDown(this, category, series);
        }
        private event Cylarel.Chart.CF.Layout.LayoutChangedEventHandler m_oLayoutChanged;
        public event Cylarel.Chart.CF.Layout.LayoutChangedEventHandler LayoutChanged {
            add {
                m_oLayoutChanged += value;
            }
            remove {
                m_oLayoutChanged -= value;
            }
        }
        public bool LayoutSuspended {
            get => m_bLayoutSuspended;
        }
        /// <summary>
        /// Suspension only skips redraws; LayoutChanged events are still raised.
        /// </summary>
        public void SuspendChartLayout() => m_bLayoutSuspended = true;
        public void ResumeChartLayout(bool redraw) {
            m_bLayoutSuspended = false;
            if (redraw) Draw();
        }
        public void ResumeChartLayout() => ResumeChartLayout(true);
        /// <summary>
        /// Outside subscribers are notified first, then the chart is redrawn unless bubbling was
        /// cancelled or layout is suspended.
        /// </summary>
        private void HandleLayoutChanged(object sender, Cylarel.Chart.CF.Layout.LayoutChangedEventArgs args) {
            if (m_oLayoutChanged != null) m_oLayoutChanged(this, args);
            if (!args.CancelBubbling && !m_bLayoutSuspended) Draw();
        }
        internal void NotifyLayoutChanged(Cylarel.Chart.CF.Layout.BaseLayoutComponent component) {
            Cylarel.Chart.CF.Layout.LayoutChangedEventArgs args = new Cylarel.Chart.CF.Layout.LayoutChangedEventArgs(component, ResourceStrings.fg, null, null);
            HandleLayoutChanged(this, args);
        }
        public void LoadTheme(System.Xml.XmlElement element) {
            // The load mode defaults to Overload. Enum.Parse is case-sensitive here and throws on
            // an unknown mode name.
            Cylarel.Chart.CF.Layout.XmlLoadMode loadMode = element.HasAttribute(ResourceStrings.fh) ? (Cylarel.Chart.CF.Layout.XmlLoadMode)System.Enum.Parse(typeof(Cylarel.Chart.CF.Layout.XmlLoadMode), element.GetAttribute(ResourceStrings.fi), false) : Cylarel.Chart.CF.Layout.XmlLoadMode.Overload;
            // The root element name decides what is loaded; any other root name is ignored without
            // error.
            if (element.LocalName == ResourceStrings.fj) {
                m_oCharts.ReadPropertiesFrom(element, loadMode);
                NotifyLayoutChanged(m_oCharts);
                return;
            }
            if (element.LocalName == ResourceStrings.fk) {
                m_oCharts.ControlLayout.ReadPropertiesFrom(element, loadMode);
                NotifyLayoutChanged(m_oCharts.ControlLayout);
            }
        }
        public void LoadTheme(System.IO.Stream stream) {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            document.XmlResolver = null;
            if (stream != null) {
                document.Load(stream);
                // A null stream or an empty document loads nothing and raises no layout change.
                if (document.DocumentElement != null) LoadTheme(document.DocumentElement);
            }
        }
        public void LoadTheme(string fileName, System.Reflection.Assembly assembly) {
            using (System.IO.Stream stream = ResourceLoader.GetFileStream(fileName, assembly, true)) LoadTheme(stream);
        }
        public void LoadTheme(string fileName) => LoadTheme(fileName, null);
        public System.Xml.XmlDocument GetChartTheme() {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            Charts.AppendLayoutElementTo(document);
            // Both nodes are expected to exist after AppendLayoutElementTo. If one is missing, the
            // cast yields null and SetAttribute throws.
            System.Xml.XmlElement chartsElement = (System.Xml.XmlElement)document.SelectSingleNode(ResourceStrings.fl);
            chartsElement.SetAttribute(ResourceStrings.fm, ResourceStrings.fn);
            System.Xml.XmlElement layoutElement = (System.Xml.XmlElement)document.SelectSingleNode(ResourceStrings.fo);
            layoutElement.SetAttribute(ResourceStrings.fp, ResourceStrings.fq);
            return document;
        }
        public void WriteTheme(System.IO.Stream stream) {
            System.Xml.XmlDocument document = GetChartTheme();
            // Output is UTF-8, indented with one tab per level.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.Indentation = 1;
            writer.IndentChar = '\t';
            document.Save(writer);
            writer.Close();
        }
        public void SaveThemeToFile(string fileName) {
            // File.Create overwrites an existing file.
            System.IO.FileStream stream = System.IO.File.Create(fileName);
            WriteTheme(stream);
            stream.Close();
        }
        public void SaveThemeToFile() {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = ResourceStrings.fr;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) SaveThemeToFile(dialog.FileName);
            dialog.Dispose();
        }
        public string LicenseParameters {
            get {
                string parameters = "";
                // The licence resource holds the parameters on its first line and the key on its
                // second. Without the resource the result is an empty string, and a missing line
                // gives null.
                System.IO.Stream stream = ResourceLoader.GetFileStream(LicenseResourceName, typeof(ChartControl).Assembly, false);
                if (stream != null) {
                    System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                    parameters = reader.ReadLine();
                    stream.Close();
                }
                return parameters;
            }
        }
        public string LicenseKey {
            get {
                string key = "";
                System.IO.Stream stream = ResourceLoader.GetFileStream(LicenseResourceName, typeof(ChartControl).Assembly, false);
                if (stream != null) {
                    System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                    key = reader.ReadLine();
                    key = reader.ReadLine();
                    stream.Close();
                }
                return key;
            }
        }
        public string LicenseFileName {
            get {
                // The file name is combined with the path only when a non-empty path was set.
                if (s_strLicenseFilePath != null && s_strLicenseFilePath != string.Empty) return System.IO.Path.Combine(s_strLicenseFilePath, ResourceStrings.fs);
                return ResourceStrings.ft;
            }
        }
        /// <summary>
        /// The members from here down give fixed answers to the licence key provider.
        /// </summary>
        public bool BypassExpirationCheck {
            get => false;
        }
        public bool UseMachineKeyStore {
            get => false;
        }
        public bool EmbeddedOnly {
            get => false;
        }
        public bool BypassSignatureForEmbedded {
            get => false;
        }
        public int ServiceIndex {
            get => 2;
        }
        public int ProtectedStorage {
            get => 2;
        }
        public System.Reflection.Assembly EmbeddedLicenseAssembly {
            get => s_oLicenseAssembly;
        }
        public bool UseMachineProtectedStorage {
            get => false;
        }
        internal Cylarel.Chart.CF.Licensing.LicenseManager License {
            get => m_oLicense;
        }
        public System.Drawing.Image Image {
            get => m_oPictureBox.Image;
        }
        private void HandlePictureClick(object sender, System.EventArgs args) {
            OnClick(args);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            m_oPictureBox = new System.Windows.Forms.PictureBox();
            base.SuspendLayout();
            m_oPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            m_oPictureBox.Location = new System.Drawing.Point(0, 0);
            m_oPictureBox.Name = ResourceStrings.fv;
            m_oPictureBox.Size = new System.Drawing.Size(150, 150);
            m_oPictureBox.DoubleClick += new System.EventHandler(HandlePictureDoubleClick);
            m_oPictureBox.Click += new System.EventHandler(HandlePictureClick);
            m_oPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(HandleMouseDown);
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.Controls.Add(m_oPictureBox);
            base.Name = ResourceStrings.fw;
            base.ResumeLayout(false);
        }
        private static readonly string LicenseResourceName = ResourceStrings.fx;
        private static string s_strLicenseFilePath = null;
        private static System.Reflection.Assembly s_oLicenseAssembly = null;
    }
}
namespace Cylarel.Chart.CF.Layout {
    public abstract class BaseLayoutComponent {
        protected ChartControl m_oChartControl;
        private BaseLayoutComponent m_oParent;
        internal abstract string XmlElementName {
            get;
        }
        private event LayoutChangedEventHandler m_oLayoutChanged;
        public event LayoutChangedEventHandler LayoutChanged {
            add {
                m_oLayoutChanged += value;
            }
            remove {
                m_oLayoutChanged -= value;
            }
        }
        protected virtual void OnLayoutChanged(string propertyName, object oldValue, object newValue) {
            LayoutChangedEventArgs args = new LayoutChangedEventArgs(this, propertyName, oldValue, newValue);
            RaiseLayoutChanged(args);
        }
        /// <summary>
        /// Notifies local subscribers, then bubbles to the parent unless a handler set
        /// CancelBubbling. The chart control receives the root's notifications through Charts.
        /// </summary>
        protected void RaiseLayoutChanged(LayoutChangedEventArgs args) {
            if (m_oLayoutChanged != null) m_oLayoutChanged(this, args);
            if (m_oParent != null && !args.CancelBubbling) m_oParent.RaiseLayoutChanged(args);
        }
        protected readonly System.Collections.Generic.Dictionary<string, BaseLayoutComponent> m_oChildren = new System.Collections.Generic.Dictionary<string, BaseLayoutComponent>();
        protected bool m_bIncludeToXml = true;
        internal readonly System.Collections.Generic.Dictionary<string, SettingDescriptor> m_dctProperties = new System.Collections.Generic.Dictionary<string, SettingDescriptor>();
        public BaseLayoutComponent(BaseLayoutComponent parent) {
            // The control reference is taken from the parent at construction, so a component built
            // without a parent has none.
            if (parent != null) m_oChartControl = parent.ChartControl;
            m_oParent = parent;
        }
        public ChartControl ChartControl {
            get => m_oChartControl;
        }
        public BaseLayoutComponent Parent {
            get => m_oParent;
        }
        public bool IncludeToXml {
            get => m_bIncludeToXml;
            set => m_bIncludeToXml = value;
        }
        protected void RegisterProperty(string name, System.Type type, object defaultValue) {
            SettingDescriptor setting = new SettingDescriptor(name, type, defaultValue);
            setting.PropertyChanged += new PropertyChangedHandler(HandlePropertyChanged);
            m_dctProperties[name] = setting;
        }
        private void HandlePropertyChanged(object sender, SettingChangedEventArgs args) => OnPropertyChanged(args);
        internal virtual void OnPropertyChanged(SettingChangedEventArgs args) {
        }
        protected object GetValue(string name) {
            object value = null;
            if (m_dctProperties.ContainsKey(name)) value = m_dctProperties[name].Value;
            return value;
        }
        protected void SetValue(string name, object value) => SetValueInternal(name, value, true);
        /// <summary>
        /// Unknown names are ignored silently. The change event fires even when the new value
        /// equals the old one.
        /// </summary>
        internal void SetValueInternal(string name, object value, bool raiseLayoutChanged) {
            if (m_dctProperties.ContainsKey(name)) {
                object oldValue = m_dctProperties[name].Value;
                m_dctProperties[name].Value = value;
                if (raiseLayoutChanged) OnLayoutChanged(name, oldValue, value);
            }
        }
        protected void RegisterChild(string name, BaseLayoutComponent child) => m_oChildren[name] = child;
        protected BaseLayoutComponent GetChild(string name) {
            if (m_oChildren.ContainsKey(name)) return m_oChildren[name];
            // Unlike GetValue, an unknown child name throws.
            throw new System.ArgumentOutOfRangeException(ResourceStrings.cn, name + ResourceStrings.co);
        }
        public virtual void SetDefaults() {
            foreach (SettingDescriptor setting in m_dctProperties.Values) setting.SetDefault();
            foreach (BaseLayoutComponent child in m_oChildren.Values) child.SetDefaults();
        }
        public virtual void CopyFrom(BaseLayoutComponent source) {
            // Copies only when the source is this type or derived from it. Children are matched by
            // name, and the source must have every child this component has.
            if (GetType().IsInstanceOfType(source)) {
                foreach (SettingDescriptor setting in m_dctProperties.Values) setting.Value = source.GetValue(setting.Name);
                BaseLayoutComponent child;
                foreach (string name in m_oChildren.Keys) {
                    child = m_oChildren[name];
                    child.CopyFrom(source.GetChild(name));
                }
            }
        }
        public void WritePropertiesTo(System.Xml.XmlElement element) {
            // Colours go through ColorConverter; a null value removes the attribute so a reload
            // does not keep a stale value.
            foreach (SettingDescriptor setting in m_dctProperties.Values) if (setting.Value != null) if (setting.Type == typeof(System.Drawing.Color)) element.SetAttribute(setting.Name, ColorConverter.ColorToString((System.Drawing.Color)setting.Value)); else element.SetAttribute(setting.Name, setting.Value.ToString()); else element.RemoveAttribute(setting.Name);
        }
        private void ParseValue(string text, SettingDescriptor setting) {
            if (setting.Type == typeof(string)) {
                setting.Value = text;
                return;
            }
            if (setting.Type == typeof(int)) {
                // Unparsable numbers fall back to the setting's default.
                setting.Value = ResourceLoader.GetInteger(text, (int)setting.Default);
                return;
            }
            if (setting.Type == typeof(double)) {
                setting.Value = ResourceLoader.GetDouble(text, (double)setting.Default);
                return;
            }
            if (setting.Type == typeof(float)) {
                setting.Value = (float)ResourceLoader.GetDouble(text, System.Convert.ToDouble(setting.Default));
                return;
            }
            if (setting.Type == typeof(bool)) {
                // Only the exact text bool.TrueString gives true; any other case or text gives
                // false.
                setting.Value = text == bool.TrueString;
                return;
            }
            if (setting.Type.IsEnum) {
                try {
                    // Enum names are case-insensitive here; an invalid name restores the default.
                    setting.Value = System.Enum.Parse(setting.Type, text, true);
                } catch {
                    setting.SetDefault();
                }
            } else {
                if (setting.Type == typeof(System.Drawing.Color)) {
                    setting.Value = ColorConverter.GetColor(text, (System.Drawing.Color)setting.Default);
                    return;
                }
                // Other types are stored as the raw string.
                setting.Value = text;
            }
        }
        public virtual void ReadPropertiesFrom(System.Xml.XmlElement element, XmlLoadMode loadMode) {
            // Overload reads only the attributes that are present. Override reads every setting,
            // so a missing attribute parses as an empty string: numbers get defaults, bools become
            // false, and strings become empty. SetDefaults ignores the attributes.
            foreach (SettingDescriptor setting in m_dctProperties.Values) switch (loadMode) {
            case XmlLoadMode.Overload:
                if (element.HasAttribute(setting.Name)) ParseValue(element.GetAttribute(setting.Name), setting);
                break;
            case XmlLoadMode.Override:
            case XmlLoadMode.OverrideAttributes:
                ParseValue(element.GetAttribute(setting.Name), setting);
                break;
            case XmlLoadMode.SetDefaults:
                setting.SetDefault();
                break;
            }
            System.Xml.XmlElement childElement;
            XmlLoadMode childLoadMode;
            foreach (BaseLayoutComponent child in m_oChildren.Values) {
                childElement = (System.Xml.XmlElement)element.SelectSingleNode(child.XmlElementName);
                if (childElement != null) {
                    // A child element may carry its own load mode, which then applies to its
                    // subtree.
                    childLoadMode = childElement.HasAttribute(ResourceStrings.cp) ? (XmlLoadMode)System.Enum.Parse(typeof(XmlLoadMode), childElement.GetAttribute(ResourceStrings.cq), false) : loadMode;
                    child.ReadPropertiesFrom(childElement, childLoadMode);
                } else if (loadMode == XmlLoadMode.Override || loadMode == XmlLoadMode.SetDefaults) child.SetDefaults();
            }
        }
        public virtual System.Xml.XmlElement AppendLayoutElementTo(System.Xml.XmlNode parentNode) {
            System.Xml.XmlElement element = null;
            if (m_bIncludeToXml) {
                // A document needs its own CreateElement; any other node uses its OwnerDocument. A
                // null parent or IncludeToXml false writes nothing and returns null.
                if (parentNode is System.Xml.XmlDocument) element = (System.Xml.XmlElement)parentNode.AppendChild(((System.Xml.XmlDocument)parentNode).CreateElement(XmlElementName)); else if (parentNode != null) element = (System.Xml.XmlElement)parentNode.AppendChild(parentNode.OwnerDocument.CreateElement(XmlElementName));
                if (element != null) {
                    WritePropertiesTo(element);
                    foreach (BaseLayoutComponent child in m_oChildren.Values) child.AppendLayoutElementTo(element);
                }
            }
            return element;
        }
        /// <summary>
        /// In Override, newItem is appended and filled. In Overload, the existing item at index is
        /// updated, and an index past the end is skipped. Other modes leave the list untouched.
        /// </summary>
        protected void ProcessListElement<T>(XmlLoadMode loadMode, System.Xml.XmlElement element, System.Collections.Generic.List<T> list, int index, T newItem) where T : BaseLayoutComponent {
            XmlLoadMode itemLoadMode = element.HasAttribute(ResourceStrings.cr) ? (XmlLoadMode)System.Enum.Parse(typeof(XmlLoadMode), element.GetAttribute(ResourceStrings.cs), false) : loadMode;
            T item;
            item = default(T);
            if (loadMode == XmlLoadMode.Override) {
                item = newItem;
                list.Add(item);
            } else if (loadMode == XmlLoadMode.Overload && index < list.Count) item = list[index];
            if (item != null) item.ReadPropertiesFrom(element, itemLoadMode);
        }
    }
}
