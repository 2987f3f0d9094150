/*
 * Stores a font's family, size and four style flags as registered properties under the "font"
 * element, and builds a System.Drawing.Font from them when asked. GetFont combines the flags into
 * one FontStyle mask and replaces an empty family name with the same family the constructor
 * registers as the default.
 */
using System;
using System.Drawing;

namespace Cylarel.Chart.CF.Layout
{
    public class FontDefinition : BaseLayoutComponent
    {
        public FontDefinition(BaseLayoutComponent oParent)
            : base(oParent)
        {
            // The defaults give a 10-point regular font; the same family name is used by GetFont
            // when Name is empty.
            this.RegisterProperty("Name", typeof(string), "Microsoft Sans Serif");
            this.RegisterProperty("Size", typeof(float), 10f);
            this.RegisterProperty("Bold", typeof(bool), false);
            this.RegisterProperty("Italic", typeof(bool), false);
            this.RegisterProperty("Strikeout", typeof(bool), false);
            this.RegisterProperty("Underline", typeof(bool), false);
        }

        internal override string XmlElementName
        {
            get { return "font"; }
        }

        public string Name
        {
            get { return (string)this.GetValue("Name"); }
            set { this.SetValue("Name", value); }
        }

        public float Size
        {
            get { return (float)this.GetValue("Size"); }
            set { this.SetValue("Size", value); }
        }

        public bool Bold
        {
            get { return (bool)this.GetValue("Bold"); }
            set { this.SetValue("Bold", value); }
        }

        public bool Italic
        {
            get { return (bool)this.GetValue("Italic"); }
            set { this.SetValue("Italic", value); }
        }

        public bool Strikeout
        {
            get { return (bool)this.GetValue("Strikeout"); }
            set { this.SetValue("Strikeout", value); }
        }

        public bool Underline
        {
            get { return (bool)this.GetValue("Underline"); }
            set { this.SetValue("Underline", value); }
        }

        /// <summary>
        /// Any exception while building the font is swallowed and null is returned. A null Name
        /// fails at Equals, and the Font constructor rejects a size of zero or less, so both of
        /// these cases also return null.
        /// </summary>
        public Font GetFont()
        {
            Font font = null;

            try
            {
                string sFamily = this.Name;
                if (sFamily.Equals(string.Empty))
                    sFamily = "Microsoft Sans Serif";

                // The flags are OR-ed together; for example, Bold and Underline both set give Bold
                // | Underline.
                System.Drawing.FontStyle style = FontStyle.Regular;
                if (this.Bold)
                    style |= FontStyle.Bold;
                if (this.Italic)
                    style |= FontStyle.Italic;
                if (this.Strikeout)
                    style |= FontStyle.Strikeout;
                if (this.Underline)
                    style |= FontStyle.Underline;

                font = new Font(sFamily, this.Size, style);
            }
            catch (Exception)
            {
            }
            return font;
        }
    }
}
