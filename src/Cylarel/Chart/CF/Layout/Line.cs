namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Line class. Contains attributes of line chart.
	/// </summary>
	public class Line : StepLine
	{
		/// <summary>
		/// Basic constructor of Line class.
		/// </summary>
		public Line(BaseLayoutComponent owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Name of the XML element for this layout.
		/// </summary>
		internal override string XmlElementName
		{
			get { return ResourceStrings.LineElementName; }
		}
	}
}
