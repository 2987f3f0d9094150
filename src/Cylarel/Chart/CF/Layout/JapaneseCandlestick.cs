using System.Drawing;

namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Candlestick style with a shadow line and separate fills for increasing (white) and
	/// decreasing (black) bars.
	/// </summary>
	public class JapaneseCandlestick : FinancialBase
	{
		public JapaneseCandlestick(BaseLayoutComponent aoParent) : base(aoParent, ResourceStrings.JapaneseCandlestickElement)
		{
			RegisterProperty(ResourceStrings.JapaneseCandlestickShadowColorAttribute, typeof(Color), Color.Green);
			RegisterProperty(ResourceStrings.JapaneseCandlestickShadowThicknessAttribute, typeof(int), 1);
			
			RegisterChild(ResourceStrings.JapaneseCandlestickWhiteFillElement, new Fill(this,ResourceStrings.ToolboxDescription_JapaneseCandlestickFillWhiteIncreasingBars));
			// Each fill must be registered before WhiteFill or BlackFill is read, because those
			// getters look the child up.
			this.WhiteFill.SetValueInternal(ResourceStrings.FillColorAttribute, Color.White, false);
			
			RegisterChild(ResourceStrings.JapaneseCandlestickBlackFillElement, new Fill(this, ResourceStrings.ToolboxDescription_JapaneseCandlestickFillBlackDecreasingBars));
			this.BlackFill.SetValueInternal(ResourceStrings.FillColorAttribute, Color.Black, false);
		}
		public override void SetDefaults()
		{
			// The colours are reapplied after base.SetDefaults so the fills end up white and
			// black.
			base.SetDefaults();
			this.WhiteFill.SetValueInternal(ResourceStrings.FillColorAttribute, Color.White, false);
			this.BlackFill.SetValueInternal(ResourceStrings.FillColorAttribute, Color.Black, false);
		}
		public Color ShadowColor
		{
			get { return (Color)GetValue(ResourceStrings.JapaneseCandlestickShadowColorAttribute); }
			set { SetValue(ResourceStrings.JapaneseCandlestickShadowColorAttribute, value); }
		}
		public int ShadowThickness
		{
			get { return (int)GetValue(ResourceStrings.JapaneseCandlestickShadowThicknessAttribute); }
			set { SetValue(ResourceStrings.JapaneseCandlestickShadowThicknessAttribute, value); }
		}
		public Fill WhiteFill
		{
			get { return (Fill)GetChild(ResourceStrings.JapaneseCandlestickWhiteFillElement); }
		}
		public Fill BlackFill
		{
			get { return (Fill)GetChild(ResourceStrings.JapaneseCandlestickBlackFillElement); }
		}
	}
}
