using System;
using System.Xml.Serialization;

namespace Cylarel.Chart.CF.Layout {
    public class Label : FormattedData {
        public Label(BaseLayoutComponent owner)
            : this(owner, DEFAULT_LABEL_FORMAT) {
        }

        /// <summary>
        /// Both constructors end here, so every Label registers Rotation with a default of 0.
        /// </summary>
        public Label(BaseLayoutComponent owner, string format)
            : base(owner, format) {
            RegisterProperty(Rotation_Str, typeof(Int32), 0);
        }

        public Int32 Rotation {
            get { return (Int32)GetValue(Rotation_Str); }
            set { SetValue(Rotation_Str, value); }
        }
    }
}
