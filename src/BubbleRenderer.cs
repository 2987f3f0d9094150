using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using System.Drawing.Drawing2D;

/// <summary>
/// The bubble renderer.
/// </summary>
partial class BubbleRenderer : ChartRenderer
{
	Point m_oBarLocation;
	Size m_oBarSize;

	public BubbleRenderer(ChartSettings oChart, Size NewSize, ChartDataModel CategoryAxis, IAxisRegion ValueAxis)
		: base(oChart, NewSize, CategoryAxis, ValueAxis)
	{
	}

	/// <summary>
	/// Prepare the bubble chart.
	/// </summary>
	public override void Prepare()
	{
		if (this.m_oChart.SeriesList.Count > 0)
		{
			this.m_bIsReady = true;
			this.m_oBarSize = new Size((int)this.m_oCategoryAxis.TickLength, 0);

			//draw 0 line
			this.DrawZeroLine();

			this.m_oBarLocation = new Point(0, 0);

			double TickWidth = this.m_oCategoryAxis.TickLength / 2;


			// One slot per category; each category's bubbles are centred half a tick length into
			// its slot.
			for (int cat = 0; cat < this.m_oLayer.CategoryList.Count; cat++)
			{
				for (int ser = 0; ser < this.m_oLayer.SeriesList.Count; ser++)
				{
					Category oCategory = this.m_oLayer.CategoryList[cat];
					Series oSeries = this.m_oLayer.SeriesList[ser];

					this.DrawPoint(oCategory, oSeries, TickWidth);
				}

				TickWidth += this.m_oCategoryAxis.TickLength;
			}
		}
	}

	/// <summary>
	/// Prepare the bubble chart.
	/// </summary>
	/// <param name="oSeries">The represetend serie.</param>
	/// <param name="nData">The serie inside parameter.</param>
	/// <returns>The label shift.</returns>
	internal ShapeParameters CalcBubbleShape(Series oSeries, double nData)
	{
		Bubble b = this.m_oChart.ChartSpecific.Bubble;

		// The radius grows linearly from MinRadius to MaxRadius over the scaled value. Example:
		// radii 5 and 25, offset value 30, scale 60 give radius 15 and diameter 30.
		double Diameter = 2 * (
			b.MinRadius
			+ (((double)b.MaxRadius - (double)b.MinRadius) * (nData - this.m_oLayer.LowScale) / this.m_oLayer.Scale)
			);														

		this.m_oBarSize = new Size((int) Math.Round(Diameter),(int) Math.Round(Diameter));

		// The height is cut by half the zero line thickness and half the border width, so the
		// bubble does not overlap either.
		this.m_oBarSize.Height -= (this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2);
		
		this.m_oBarSize.Height -= (int) Math.Ceiling(oSeries.Fill.BorderWidth / 2.0);
		
		// Moves the location back by half the diameter so the bubble is centred on the point.
		this.m_oBarLocation.X -= (int) Math.Round(Diameter / 2);
		this.m_oBarLocation.Y -= (int) Math.Round(Diameter / 2);
		
		return this.CreateShape(oSeries, this.m_oBarSize);
	}
}
