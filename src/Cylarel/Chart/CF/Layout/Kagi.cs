using System.Drawing;


namespace Cylarel.Chart.CF.Layout {
	/// <summary>
	/// <para>A Kagi Chart accompanied by a base <c>BaseLayoutComponent</c>.</para>
	/// </summary>
	public class Kagi : StepLine {
		
		/// <summary>
		/// Creates a <c>Kagi</c> Chart accompanied by a base <c>BaseLayoutComponent</c>.
		/// </summary>
		/// <param name="parent">the Chart's layout component</param>
		public Kagi(BaseLayoutComponent parent):base(parent) {
			 RegisterProperty(ResourceStrings.KagiThickColorProperty, typeof(Color), Color.Red);
			 RegisterProperty(ResourceStrings.KagiThinColorProperty, typeof(Color), Color.Blue);
			 // The default must stay a double literal (5d), because ReversalAmount unboxes with
			 // (double) and a boxed int would throw InvalidCastException.
			 RegisterProperty(ResourceStrings.KagiReversalAmountProperty, typeof(double), 5d);
			 // With this default the amount of 5 is read as a percentage, so for a price of 200
			 // the line turns only after a move of 10.
			 RegisterProperty(ResourceStrings.KagiIsPercentageProperty, typeof(bool), true);
		}
		
		 internal override string XmlElementName {
			 get { return ResourceStrings.KagiXmlElement; }
		 }
		
		 /// <returns>The color of thick lines</returns>
		 public Color ThickColor {
			 get { return (Color)GetValue(ResourceStrings.KagiThickColorGetKey); }
			 set { SetValue(ResourceStrings.KagiThickColorSetKey, value); }
		 }
		
		 /// <returns>The color of thin lines</returns>
		 public Color ThinColor {
			 get { return (Color)GetValue(ResourceStrings.KagiThinColorGetKey); }
			 set { SetValue(ResourceStrings.KagiThinColorSetKey, value); }
		 }
		
		 /// <returns>The reversal amount</returns>
		 public double ReversalAmount {
			 // The cast only works if the stored value is a double, matching the type registered
			 // in the constructor.
			 get { return (double)GetValue(ResourceStrings.KagiReversalAmountGetKey); }
			 set { SetValue(ResourceStrings.KagiReversalAmountSetKey, value); }
		 }
		
		 /// <summary>
		 /// <para>
		 /// If <c>true</c>, the amount to be surpassed for the elbows to be drawn is calculated in percentage.
		 /// </para>
		 /// 
		 /// </summary>
		 /// <returns><c>true</c> if the reversal amount is a percentage; else <c>false</c></returns>
		 public bool IsPercentage {
			 get { return (bool)GetValue(ResourceStrings.KagiIsPercentageGetKey); }
			 set { SetValue(ResourceStrings.KagiIsPercentageSetKey, value); }
		 }
	 }
}
