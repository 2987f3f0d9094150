namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Area class. Contains attributes of area chart.
	/// </summary>
	public class Area : Line
	{
		/// <summary>
		/// Basic constructor of Area class.
		/// </summary>
		public Area(BaseLayoutComponent owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Name of the XML element for this layout.
		/// </summary>
		internal override string XmlElementName
		{
			get { return ResourceStrings.AreaElementName; }
		}
	}
}
