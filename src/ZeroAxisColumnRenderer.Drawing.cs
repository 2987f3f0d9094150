using System;
using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

internal partial class ZeroAxisColumnRenderer : ChartRenderer
{
	/// <summary>
	/// Draws the vertical column of one value of a ZeroAxisColumn chart, growing up or down from
	/// the zero line, and its value label. aoBarLocation and aoBarSize are value types, so
	/// changes here never reach the caller, which can pass the same values for every column.
	/// </summary>
	private void DrawColumn(Category aoCategory, Series aoSeries, double afSeriesLeft, int aiPairIndex, Point aoBarLocation, Size aoBarSize)
	{

		double fValue = this.m_oLayer[aoCategory, aoSeries];
		if (!double.IsNaN(fValue))
		{
			// When the whole axis is below zero the height is measured from CalcMax, the top
			// of the plot, instead of from zero.
			aoBarSize.Height = (int)(this.m_oLayer.ValueAxis.CalcMax < 0 ? Math.Abs(fValue - this.m_oLayer.ValueAxis.CalcMax) * m_Size.Height / this.m_oLayer.Scale : Math.Abs(fValue) * m_Size.Height / this.m_oLayer.Scale);
			// Both branches start at the zero line; positive bars are moved up by their height
			// so they grow upwards, negative ones hang down from it.
			aoBarLocation.Y = (int)(fValue < 0 ? m_Size.Height + this.m_oLayer.LowScale * m_Size.Height / this.m_oLayer.Scale : m_Size.Height + this.m_oLayer.LowScale * m_Size.Height / this.m_oLayer.Scale - aoBarSize.Height);
			aoBarLocation.X = (int)(aiPairIndex * aoBarSize.Width + afSeriesLeft + m_oChart.Element.Gap * aiPairIndex);


			// Values above a negative CalcMax are off the plot and get no column; with IsMinSet
			// they must also be above CalcMin.
			if (fValue != 0)
			{
				// If the axis setting set, we should act accordingly.
				if (this.m_oLayer.ValueAxis.IsMinSet)
				{
					if (fValue > this.m_oLayer.ValueAxis.CalcMin && this.m_oLayer.ValueAxis.CalcMax < 0 && fValue > this.m_oLayer.ValueAxis.CalcMax)
					{
						aoBarSize.Height = 0;
					}
				}
				else
				{
					if (this.m_oLayer.ValueAxis.CalcMax < 0 && fValue > this.m_oLayer.ValueAxis.CalcMax)
					{
						aoBarSize.Height = 0;
					}
				}
			}

			// Half the zero line's thickness is taken off every column so it does not cover the
			// line; negative bars also start below it.
			if (fValue < 0)
			{
				aoBarLocation.Y += this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2;
			}
			aoBarSize.Height -= this.m_oLayer.ValueAxis.ZeroLine.Thickness / 2;

			// Zero-height and clipped bars draw no shape, but the value label below can still
			// appear.
			if (aoBarSize.Height > 0)
			{
				ShapeParameters oParameters = CreateShape(aoSeries, aoBarSize);
				ShapeArea oColumn = new ShapeArea(aoSeries.Fill, oParameters);
				AppendChild(oColumn);
				oColumn.Draw(aoBarLocation);


				//Set up drill down region.
				oColumn.BindCategorySeries(aoCategory, aoSeries);
			}

			DataPoint oDataPoint = this.m_oLayer.Data[aoCategory, aoSeries];

			//Create a text region to render value
			if (m_oChart.Element.ShowValues && oDataPoint.ShowLabel)
			{

				RotatedText oLabel = this.m_oLayer.CreateLabel(aoCategory, aoSeries);
				AppendChild(oLabel);
				oLabel.Size = aoBarSize; 
				oLabel.Draw(aoBarLocation);
			}
		}
	}
}
