using System.Drawing;

using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Only Default has an explicit number. The rest count up from it, so inserting or reordering
	/// members shifts every later value.
	/// </summary>
	public enum ChartType
	{
		Default = 0,
		Area,
		Area100,
		AreaStacked,
		Bar,
		Bar100,
		BarStacked,
		Bubble,
		Column,
		Column100,
		ColumnStacked,
		Doughnut,
		FinancialBar,
		Funnel,
		JapaneseCandlestick,
		Kagi,
		Line,
		Pie,
		PieStacked,
		Pyramid,
		RangeArea,
		RangeColumn,
		Renko,
		ScatterXY,
		StepLine,
		ZeroAxisBar,
		ZeroAxisColumn
	}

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
