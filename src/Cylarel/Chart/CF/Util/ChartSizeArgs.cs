namespace Cylarel.Chart.CF.Util
{
    /// <summary>
    /// The default XML element name and the setting keys of <see cref="Cylarel.Chart.CF.Layout.ChartSize"/>.
    /// </summary>
    internal static class ChartSizeArgs
    {
        public const string Elem_Size = "Size";
        public const string OptionWidthType = "WidthType";
        public const string OptionWidth = "Width";
        public const string OptionHeightType = "HeightType";
        public const string OptionHeight = "Height";
    }
}
