using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

partial class BubbleRenderer : ChartRenderer
{
	/// <summary>
	/// Draws the bubble of one value, centred on the category slot and on the height of the value.
	/// A NaN value draws nothing.
	/// </summary>
	/// <param name="oCategory">The represented category.</param>
	/// <param name="oSeries">The represented series.</param>
	/// <param name="nCenterX">The x coordinate of the category slot centre.</param>
	private void DrawPoint(Category oCategory, Series oSeries, double nCenterX)
	{
		double nData = this.m_oLayer[oCategory, oSeries];

		if (!double.IsNaN(nData))
		{
			// The value axis keeps a negative minimum in NegativeMin and leaves CalcMin at 0 then,
			// so the lowest axis value is taken from NegativeMin when it is set.
			double nMin = this.m_oLayer.ValueAxis.IsNegativeMinSet ? this.m_oLayer.ValueAxis.NegativeMin : this.m_oLayer.ValueAxis.CalcMin;

			// The centre of the bubble: the middle of the category slot, and the value mapped onto
			// the height with the axis minimum on the bottom edge. CalcBubbleShape then moves this
			// location back by half the diameter.
			this.m_oBubbleLocation.X = (int)Math.Round(nCenterX);
			this.m_oBubbleLocation.Y = (int)(this.m_Size.Height - (nData - nMin) * this.m_Size.Height / this.m_oLayer.Scale);

			ShapeParameters oBubbleShape = this.CalcBubbleShape(oSeries, nData);

			// The bubble is filled with the series fill and answers drill-down for its value.
			ShapeArea oBubble = new ShapeArea(oSeries.Fill, oBubbleShape);
			this.AppendChild(oBubble);
			oBubble.Draw(this.m_oBubbleLocation);
			oBubble.BindCategorySeries(oCategory, oSeries);
		}
	}
}
