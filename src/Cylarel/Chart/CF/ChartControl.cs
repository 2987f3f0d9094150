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
            HandleLayoutChanged(this, new Cylarel.Chart.CF.Layout.LayoutChangedEventArgs(component, ResourceStrings.fg, null, null));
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
