using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using System.Drawing.Drawing2D;

/// <summary>
/// The bubble renderer.
/// </summary>
partial class BubbleRenderer : ChartRenderer
{
	Point m_oBubbleLocation;
	Size m_oBubbleSize;

	public BubbleRenderer(ChartSettings oChart, Size oSize, ChartDataModel oLayer, IAxisRegion oCategoryAxis)
		: base(oChart, oSize, oLayer, oCategoryAxis)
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
			this.m_oBubbleSize = new Size((int)this.m_oCategoryAxis.TickLength, 0);

			//draw 0 line
			this.DrawZeroLine();

			this.m_oBubbleLocation = new Point(0, 0);

			double nCenterX = this.m_oCategoryAxis.TickLength / 2;


			// One slot per category; each category's bubbles are centred half a tick length into
			// its slot.
			for (int cat = 0; cat < this.m_oLayer.CategoryList.Count; cat++)
			{
				for (int ser = 0; ser < this.m_oLayer.SeriesList.Count; ser++)
				{
					Category oCategory = this.m_oLayer.CategoryList[cat];
					Series oSeries = this.m_oLayer.SeriesList[ser];

					this.DrawPoint(oCategory, oSeries, nCenterX);
				}

				nCenterX += this.m_oCategoryAxis.TickLength;
			}
		}
	}

	/// <summary>
	/// Sizes the bubble of a value and moves its location back by half the diameter.
	/// </summary>
	/// <param name="oSeries">The represented series.</param>
	/// <param name="nData">The value of the bubble.</param>
	/// <returns>The shape parameters of the bubble.</returns>
	internal ShapeParameters CalcBubbleShape(Series oSeries, double nData)
	{
		Bubble oBubble = this.m_oChart.ChartSpecific.Bubble;

		// The radius grows linearly from MinRadius to MaxRadius over the scaled value. Example:
		// radii 5 and 25, offset value 30, scale 60 give radius 15 and diameter 30.
		double nDiameter = 2 * (
			oBubble.MinRadius
			+ (((double)oBubble.MaxRadius - (double)oBubble.MinRadius) * (nData - this.m_oLayer.LowScale) / this.m_oLayer.Scale)
			);														

		this.m_oBubbleSize = new Size((int) Math.Round(nDiameter),(int) Math.Round(nDiameter));

		// The height is cut by half the zero line thickness and half the border width, so the
		// bubble does not overlap either.
		this.m_oBubbleSize.Height -= (this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2);
		
		this.m_oBubbleSize.Height -= (int) Math.Ceiling(oSeries.Fill.BorderWidth / 2.0);
		
		// Moves the location back by half the diameter so the bubble is centred on the point.
		this.m_oBubbleLocation.X -= (int) Math.Round(nDiameter / 2);
		this.m_oBubbleLocation.Y -= (int) Math.Round(nDiameter / 2);
		
		return this.CreateShape(oSeries, this.m_oBubbleSize);
	}
}
