using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
/// <summary>
/// Draws the Renko chart type: one brick per category, from the three series per brick that
/// ChartDataModel builds for Renko.
/// </summary>
internal class RenkoRenderer:ChartRenderer{
	public RenkoRenderer(ChartSettings settings,Size size,ChartDataModel dataModel,IAxisRegion context):base(settings,size,dataModel,context){}
	/// <summary>
	/// Function to preprocess the region
	/// </summary>
	public override void Prepare(){
		// Nothing is drawn unless at least one brick has formed.
		if (m_oLayer.CategoryList.Count > 0){
			DrawZeroLine();

			// size of a "section" inside one category

			Double tickLength = m_oCategoryAxis.TickLength;

			// Series are read in groups of three per brick, so a section is one third of the
			// tick width scaled by the column width. The height is one box size converted from
			// value units to pixels.
			Size sectionSize = new Size(
				(int)(3 * tickLength / m_oLayer.SeriesList.Count * this.m_oChart.ChartSpecific.Column.MaxWidth),
				(int)Math.Ceiling(this.m_oChart.ChartSpecific.Renko.BoxSize * this.m_Size.Height / this.m_oLayer.Scale));

			// offset from the left edge of the drawing area
			Double left = tickLength * (1 - this.m_oChart.ChartSpecific.Column.MaxWidth) / 2;

			// The value at the bottom edge. ValueAxis keeps a negative minimum in NegativeMin and
			// leaves CalcMin at 0 then, so NegativeMin is the bottom when it is set.
			Double minValue = this.m_oLayer.ValueAxis.IsNegativeMinSet ? this.m_oLayer.ValueAxis.NegativeMin : this.m_oLayer.ValueAxis.CalcMin;

			for (int i = 0; i < this.m_oLayer.CategoryList.Count; i ++){
				Category oCategory = this.m_oLayer.CategoryList[i];

				// Each brick uses three consecutive series: the value at j, the top edge at
				// j + 1, and the direction at j + 2.
				for (int j = 0; j < this.m_oLayer.SeriesList.Count; j += 3){
					Series oSeries = this.m_oLayer.SeriesList[j];

					Double value = this.m_oLayer[oCategory.Index, j];

					// the topmost pixel: series j + 1 holds the brick's top edge
					Double top = this.m_Size.Height - (this.m_oLayer[oCategory.Index, j + 1] - minValue)
						* this.m_Size.Height / this.m_oLayer.Scale;

					// The x position counts bricks (j / 3) inside the category, offset from
					// the left margin of that category.
					Point location = new Point((int)(sectionSize.Width * j / 3 + left), (int)(top));

					// A box size that rounds to zero pixels draws no brick and no label.
					if(sectionSize.Height > 0){
						RectangleShapeParameters rectParam = new RectangleShapeParameters(new Rectangle(0, 0, sectionSize.Width, sectionSize.Height));

						// A positive direction value gives the white fill. Zero or negative
						// gives the black fill.
						Fill fill = this.m_oLayer.Data[oCategory.Index, j + 2] > 0 ? 
							this.m_oChart.ChartSpecific.Renko.WhiteFill : this.m_oChart.ChartSpecific.Renko.BlackFill;


						ShapeArea region = new ShapeArea(fill, rectParam);
						this.AppendChild(region);
						region.Draw(location);

						// Drill-down is set after drawing and is tied to the first series of
						// the group of three.
						region.BindCategorySeries(oCategory, oSeries);
					}

					if (this.m_oChart.Element.ShowValues && sectionSize.Height > 0){
						RotatedText oText = this.m_oLayer.CreateLabel(oCategory, oSeries);
						this.AppendChild(oText);

						oText.Size = sectionSize;
						oText.Draw(location);
					}
				}
				// move on to the next category, adding the "right" margin
				left += tickLength;
			}
		}
	}
}
