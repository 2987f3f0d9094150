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
}
