/*
 * Adds text content to a filled rectangular area: a data object, a composite format string, a text
 * color, an alignment and a child font definition. Text applies Format to Data, spreading an
 * array's items over the numbered placeholders. It falls back to Data.ToString() when the format
 * is empty or when formatting throws.
 */
using System;
using System.Drawing;

namespace Cylarel.Chart.CF.Layout
{
    public class FormattedData : RectangularArea
    {
        public FormattedData(BaseLayoutComponent oParent, string sXmlElementName)
            : base(oParent, sXmlElementName)
        {
            this.RegisterProperty("Foreground", typeof(System.Drawing.Color), Color.Black);
            this.RegisterProperty("Data", typeof(System.Object), null);
            // The default "{0}" prints Data through its own formatting.
            this.RegisterProperty("Format", typeof(string), "{0}");
            this.RegisterProperty("Alignment", typeof(TextAlignment), TextAlignment.Center);
            this.RegisterChild("Font", new FontDefinition(this));
        }


        public FontDefinition Font
        {
            get { return (FontDefinition)this.GetChild("Font"); }
        }

        public Color Foreground
        {
            get { return (Color)this.GetValue("Foreground"); }
            set { this.SetValue("Foreground", value); }
        }

        public object Data
        {
            get { return this.GetValue("Data"); }
            set { this.SetValue("Data", value); }
        }

        public string Format
        {
            get { return (string)this.GetValue("Format"); }
            set { this.SetValue("Format", value); }
        }

        public TextAlignment Alignment
        {
            get { return (TextAlignment)this.GetValue("Alignment"); }
            set { this.SetValue("Alignment", value); }
        }

        /// <summary>
        /// Gets the formatted text by combining the Data property with
        /// the Format property.
        /// </summary>
        public string Text
        {
            get
            {
                string strRet = "";

                // A null Data gives an empty string whatever the format is.
                if (this.Data != null)
                    if (!string.IsNullOrEmpty(this.Format))
                    {
                        try
                        {
                            // An array of references, such as string[], casts to object[] and
                            // fills {0}, {1} and so on in order; for example, { "A", 3 } with
                            // "{0}: {1}" gives "A: 3". An array of value types, such as int[],
                            // fails the cast and lands in the catch.
                            if (this.Data is Array)
                                strRet = string.Format(this.Format, (object[])this.Data);
                            else
                                strRet = string.Format(this.Format, this.Data);
                        }
                        catch
                        {
                            // The catch also covers a format with more placeholders than
                            // arguments. For example, "{1}" with a single value throws, and the
                            // plain ToString text is returned.
                            strRet = this.Data.ToString();
                        }
                    }
                    else
                        strRet = this.Data.ToString();

                return strRet;
            }
        }
    }
}
