using System;
using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

internal partial class ZeroAxisBarRenderer : ChartRenderer
{
	/// <summary>
	/// Draws the horizontal bar of one value of a ZeroAxisBar chart, growing left or right from
	/// the zero position, and its value label. aoBarLocation and aoBarSize are value types, so
	/// changes here never reach the caller, which can pass the same values for every bar.
	/// </summary>
	void DrawBar(Category aoCategory, Series aoSeries,
		double afSeriesTop, int aiPairIndex, Point aoBarLocation, Size aoBarSize)
	{
		double curValue = m_oLayer[aoCategory, aoSeries];

		if (!double.IsNaN(curValue))
		{
			//Bar width...
			aoBarSize.Width = (int)(
				m_oLayer.ValueAxis.CalcMax < 0 ?
					Math.Abs(curValue - m_oLayer.ValueAxis.CalcMax) * m_Size.Width / m_oLayer.Scale :
					Math.Abs(curValue) * m_Size.Width / m_oLayer.Scale);

			//Draw a full bar!
			// The value axis runs from LowScale at the left edge, so zero lies -LowScale units in
			// from the left, where DrawZeroLine draws it. Negative bars end there, the others
			// start there.
			aoBarLocation.X = (int)(curValue < 0 ?
				-m_oLayer.LowScale * m_Size.Width / m_oLayer.Scale - aoBarSize.Width :
				-m_oLayer.LowScale * m_Size.Width / m_oLayer.Scale);
			aoBarLocation.Y = (int)(aiPairIndex * aoBarSize.Height + afSeriesTop + m_oChart.Element.Gap * aiPairIndex);

			// A value above CalcMax on an all-negative axis is off the chart, so only a
			// zero-width speck is kept; with IsMinSet the value must also be above CalcMin.
			if (curValue != 0)
			{
				if (m_oLayer.ValueAxis.IsMinSet)
				{
					if (curValue > m_oLayer.ValueAxis.CalcMin && m_oLayer.ValueAxis.CalcMax < 0 && curValue > m_oLayer.ValueAxis.CalcMax)
					{
						//Just draw a speck!
						aoBarSize.Width = 0;
					}
				}
				else
				{
					if (m_oLayer.ValueAxis.CalcMax < 0 && curValue > m_oLayer.ValueAxis.CalcMax)
					{
						//Just draw a speck!
						aoBarSize.Width = 0;
					}
				}
			}

			//Move the left boundary!
			if (curValue < 0)
			{
				// Negative bars are shortened by half the zero-line thickness so they stop at
				// the edge of the line instead of drawing over it.
				aoBarSize.Width -= m_oLayer.ValueAxis.ZeroLine.Thickness / 2;
			}

			// Zero-width bars are not drawn, but their label below is still placed.
			if (aoBarSize.Width > 0)
			{
				//Draw the bar...
				ShapeParameters loParam = CreateShape(aoSeries, aoBarSize);
				ShapeArea loBar = new ShapeArea(aoSeries.Fill, loParam);
				AppendChild(loBar);
				loBar.Draw(aoBarLocation);
				loBar.BindCategorySeries(aoCategory, aoSeries);
			}

			DataPoint loDataPoint = m_oLayer.Data[aoCategory, aoSeries];
			if (m_oChart.Element.ShowValues && loDataPoint.ShowLabel)
			{
				//Draw the bar caption!
				RotatedText loLabel = m_oLayer.CreateLabel(aoCategory, aoSeries);
				AppendChild(loLabel);
				loLabel.Size = aoBarSize;
				loLabel.Draw(aoBarLocation);
			}
		}
	}
}
