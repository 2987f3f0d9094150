using System.Drawing;
namespace Cylarel.Chart.CF.Layout{
	public class Renko:BaseLayoutComponent{
		public Renko(BaseLayoutComponent parent):base(parent){
			this.RegisterProperty(ResourceStrings.xa,typeof(double),1.0);
			this.RegisterChild(ResourceStrings.xb,new Fill(this,ResourceStrings.xc));
			// The white and black fills are set in the constructor and again in SetDefaults, so
			// resetting to defaults restores these colours too.
			this.WhiteFill.SetValueInternal(ResourceStrings.xd,Color.White,false);
			this.RegisterChild(ResourceStrings.xe,new Fill(this,ResourceStrings.xf));
			this.BlackFill.SetValueInternal(ResourceStrings.xg,Color.Black,false);
		}
		internal override string XmlElementName{
			get{
				return ResourceStrings.xh;
			}
		}
		public override void SetDefaults(){
			base.SetDefaults();
			this.WhiteFill.SetValueInternal(ResourceStrings.xi,Color.White,false);
			this.BlackFill.SetValueInternal(ResourceStrings.xj,Color.Black,false);
		}
		public double BoxSize{
			get{
				return (double)this.GetValue(ResourceStrings.xk);
			}
			set{
				this.SetValue(ResourceStrings.xl,value);
			}
		}
		public Fill WhiteFill{
			get{
				return (Fill)this.GetChild(ResourceStrings.xm);
			}
		}
		public Fill BlackFill{
			get{
				return (Fill)this.GetChild(ResourceStrings.xn);
			}
		}
	}
}
