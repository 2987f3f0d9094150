namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// The XML element name and the setting keys of <see cref="Funnel"/>.
    /// </summary>
    internal static class FunnelArgs
    {
        public const string Elem_Funnel = "Funnel";
        public const string OptionType = "Type";
        public const string OptionTrunkWidth = "TrunkWidth";
        public const string OptionTrunkHeight = "TrunkHeight";
        public const string OptionMinHeight = "MinHeight";
    }
}
