namespace Cylarel.Chart.CF.Layout
{
    /// <summary>
    /// XML element names that more than one class reads.
    /// </summary>
    internal static class XmlTags
    {
        /// <summary>The element of a <see cref="ValueAxis"/>; ValueAxisList selects it by this name.</summary>
        public const string VALUE_AXIS_TAG_CF = "ValueAxis";
    }
}
