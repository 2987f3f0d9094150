using System;
using System.Xml.Serialization;

namespace Cylarel.Chart.CF.Layout {
    public class Label : FormattedData {
        /// <summary>The XML element name of every Label.</summary>
        internal const string Label_Str = "Label";
        /// <summary>The format of a Label built without one, the FormattedData default.</summary>
        internal const string DEFAULT_LABEL_FORMAT = "{0}";
        internal const string Rotation_Str = "Rotation";

        public Label(BaseLayoutComponent owner)
            : this(owner, DEFAULT_LABEL_FORMAT) {
        }

        /// <summary>
        /// Both constructors end here, so every Label registers Rotation with a default of 0
        /// and takes the given format.
        /// </summary>
        public Label(BaseLayoutComponent owner, string format)
            : base(owner, Label_Str) {
            RegisterProperty(Rotation_Str, typeof(Int32), 0);
            SetValueInternal("Format", format, false);
        }

        public Int32 Rotation {
            get { return (Int32)GetValue(Rotation_Str); }
            set { SetValue(Rotation_Str, value); }
        }
    }
}
