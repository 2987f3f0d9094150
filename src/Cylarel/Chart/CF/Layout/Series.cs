namespace Cylarel.Chart.CF.Layout {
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
