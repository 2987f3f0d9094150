using System.Drawing;
using System.Reflection;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class LineAreaChartTests
	{
		static readonly Size Plot = new Size(300, 200);
		ChartDataModel m_Layer;

		/// <summary>
		/// Draws a red and a blue series, three categories each, with the renderer and settings
		/// ValueChartLayout.Prepare gives the type; markers are filled unless asked transparent.
		/// </summary>
		Bitmap Draw(ChartType type, double[] first, double[] second, Color zeroLine, bool transparentPoints = false)
		{
			ChartSettings chart = TestChart.New(type);
			ArrayDataSource source = TestChart.Data(new double[,] { { first[0], second[0] }, { first[1], second[1] }, { first[2], second[2] } });
			// The Data setter needs a control; its field is set as the setter sets it, for the
			// markers and the scatter axis, which read the chart's data.
			typeof(ChartSettings).GetField("m_oData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chart, source);
			// Colours go on before the layer is built, since 100% layers copy their series.
			TestChart.SetData(chart, source);
			chart.SeriesList[0].Fill.Color = Color.Red;
			chart.SeriesList[1].Fill.Color = Color.Blue;
			chart.ValueAxisList[0].ZeroLine.Color = zeroLine;
			m_Layer = TestChart.Layer(chart, source);
			IAxisRegion axis = TestChart.CategoryAxis(chart, m_Layer, Plot);
			ChartSpecific specific = chart.ChartSpecific;
			foreach (StepLine settings in new StepLine[] { specific.Line, specific.StepLine, specific.Area, specific.ScatterXY })
				settings.TransparentDataPoints = transparentPoints;
			ChartRenderer renderer;
			switch (type)
			{
				case ChartType.Line:
					renderer = new LineChart(chart, Plot, m_Layer, axis, specific.Line);
					break;
				case ChartType.StepLine:
					renderer = new StepLineChart(chart, Plot, m_Layer, axis, specific.StepLine);
					break;
				case ChartType.RangeArea:
					renderer = new RangeAreaRenderer(chart, Plot, m_Layer, axis, specific.Area);
					break;
				case ChartType.ScatterXY:
					// The x range comes from the layer, as PlotAreaLayout sets it.
					specific.ScatterXY.CalcMax = m_Layer.HighXScale;
					specific.ScatterXY.CalcMin = m_Layer.LowXScale;
					specific.ScatterXY.XScale = specific.ScatterXY.CalcMax - specific.ScatterXY.CalcMin;
					renderer = new ScatterLineChart(chart, Plot, m_Layer, axis, specific.ScatterXY);
					break;
				default:
					renderer = new AreaRenderer(chart, Plot, m_Layer, axis, specific.Area);
					break;
			}
			return TestChart.Draw(renderer, Plot);
		}

		/// <summary>The pixel row of a value, with the axis minimum on the bottom edge.</summary>
		int Y(double value)
		{
			double min = m_Layer.ValueAxis.IsNegativeMinSet ? m_Layer.ValueAxis.NegativeMin : m_Layer.ValueAxis.CalcMin;
			return (int)(Plot.Height - (value - min) * Plot.Height / m_Layer.Scale);
		}

		/// <summary>Whether the colour is at (x, y) or up to two pixels above or below it.</summary>
		static bool Near(Bitmap bitmap, int x, int y, Color color)
		{
			for (int row = System.Math.Max(0, y - 2); row <= System.Math.Min(bitmap.Height - 1, y + 2); row++)
				if (bitmap.GetPixel(x, row).ToArgb() == color.ToArgb())
					return true;
			return false;
		}

		/// <summary>
		/// The colour halfway down a band at a category, five pixels inwards of the markers.
		/// </summary>
		static void Band(Bitmap bitmap, int x, int top, int bottom, Color color)
		{
			Assert.Equal(color.ToArgb(), bitmap.GetPixel(x + 5 * (1 - x / 100), (top + bottom) / 2).ToArgb());
		}

		/// <summary>The first row of a column that is not background; markers stand 3 pixels above their point.</summary>
		static int Top(Bitmap bitmap, int x)
		{
			int y = 0;
			while (y < bitmap.Height && bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb())
				y++;
			return y;
		}

		[Theory]
		[InlineData(ChartType.Line, new double[] { 10, 30, 15 }, new double[] { 20, 5, 25 })]
		[InlineData(ChartType.StepLine, new double[] { 10, 30, 15 }, new double[] { 20, 5, 25 })]
		[InlineData(ChartType.ScatterXY, new double[] { 2, 5, 9 }, new double[] { 10, 30, 15 })]
		[InlineData(ChartType.RangeArea, new double[] { 20, 30, 25 }, new double[] { 10, 5, 15 })]
		[InlineData(ChartType.Area, new double[] { 10, 30, 15 }, new double[] { 20, 5, 25 })]
		[InlineData(ChartType.AreaStacked, new double[] { 10, 30, 15 }, new double[] { 20, 5, 25 })]
		[InlineData(ChartType.Area100, new double[] { 10, 30, 15 }, new double[] { 20, 5, 25 })]
		public void EachKindDrawsItsSeriesWhereTheValuesPutThem(ChartType type, double[] first, double[] second)
		{
			Bitmap bitmap = Draw(type, first, second, Color.Transparent);

			for (int c = 0; c < 3; c++)
			{
				// Categories sit in the middle of 100-pixel slots.
				int x = 50 + 100 * c;
				switch (type)
				{
					case ChartType.Line:
					case ChartType.StepLine:
						Assert.True(Near(bitmap, x, Y(first[c]), Color.Red) && Near(bitmap, x, Y(second[c]), Color.Blue));
						// Halfway to the next category a line has come half the way there, a step
						// line still keeps its level.
						if (c < 2)
							foreach (double[] values in new[] { first, second })
							{
								Color color = values == first ? Color.Red : Color.Blue;
								Assert.Equal(type == ChartType.Line, Near(bitmap, x + 50, (Y(values[c]) + Y(values[c + 1])) / 2, color));
								Assert.Equal(type == ChartType.StepLine, Near(bitmap, x + 50, Y(values[c]), color));
							}
						break;
					case ChartType.ScatterXY:
						// The first series gives x on a 2..10 range, the second y; the pair draws
						// in the first series' colour, point to point.
						x = (int)((first[c] - 2) * Plot.Width / 8);
						Assert.True(Near(bitmap, x, Y(second[c]), Color.Red));
						if (c < 2)
							Assert.True(Near(bitmap, (x + (int)((first[c + 1] - 2) * Plot.Width / 8)) / 2, (Y(second[c]) + Y(second[c + 1])) / 2, Color.Red));
						break;
					case ChartType.RangeArea:
						// The band between the pair, background below it.
						Band(bitmap, x, Y(first[c]), Y(second[c]), Color.Red);
						Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(x, Y(second[c]) + 6).ToArgb());
						Assert.InRange(Top(bitmap, x), Y(first[c]) - 4, Y(first[c]) + 1);
						break;
					case ChartType.Area:
						// Each series down to the zero line, the second drawn over the first.
						Band(bitmap, x, Y(second[c]), Y(0), Color.Blue);
						if (first[c] > second[c])
							Band(bitmap, x, Y(first[c]), Y(second[c]), Color.Red);
						int top = Y(System.Math.Max(first[c], second[c]));
						Assert.InRange(Top(bitmap, x), top - 4, top + 1);
						break;
					case ChartType.AreaStacked:
						// The second series sits on top of the first.
						Band(bitmap, x, Y(first[c]), Y(0), Color.Red);
						Band(bitmap, x, Y(first[c] + second[c]), Y(first[c]), Color.Blue);
						Assert.InRange(Top(bitmap, x), Y(first[c] + second[c]) - 4, Y(first[c] + second[c]) + 1);
						break;
					case ChartType.Area100:
						// Shares of the category's total; the top series reaches the top.
						double share = first[c] * 100 / (first[c] + second[c]);
						Band(bitmap, x, Y(share), Y(0), Color.Red);
						Band(bitmap, x, Y(100), Y(share), Color.Blue);
						Assert.Equal(0, Top(bitmap, x));
						break;
				}
			}
			if (type == ChartType.ScatterXY)
				for (int x = 0; x < Plot.Width; x++)
					Assert.Equal(0, TestChart.ColumnHeight(bitmap, x, Color.Blue));
		}

		/// <summary>
		/// A line's markers fill with the series, or draw nothing when the settings ask for
		/// transparent data points (the default).
		/// </summary>
		[Theory]
		[InlineData(false, 7)]
		[InlineData(true, 1)]
		public void TransparentDataPointsHideTheMarkers(bool transparent, int height)
		{
			Bitmap bitmap = Draw(ChartType.Line, new double[] { 10, 10, 10 }, new double[] { 20, 20, 20 }, Color.Transparent, transparent);
			Assert.Equal(height, TestChart.ColumnHeight(bitmap, 50, Color.Red));
		}

		[Theory]
		[InlineData(ChartType.Line)]
		[InlineData(ChartType.AreaStacked)]
		public void NegativeValuesSitAtTheirValueFromTheZeroLine(ChartType type)
		{
			double[] first = { 10, -4, 20 }, second = { 20, 5, 25 };
			Bitmap bitmap = Draw(type, first, second, Color.Lime);

			// The axis runs from -5; the zero line, left of the first category, is 5 units up.
			Assert.Equal(-5, m_Layer.ValueAxis.NegativeMin);
			Assert.InRange(Plot.Height - Top(bitmap, 20), 5 * Plot.Height / m_Layer.Scale - 1, 5 * Plot.Height / m_Layer.Scale + 1);
			for (int c = 0; c < 3; c++)
			{
				int x = 50 + 100 * c;
				Assert.True(Near(bitmap, x, Y(first[c]), Color.Red));
				// A stacked second series' top edge sits its value above the first's.
				if (type == ChartType.Line)
					Assert.True(Near(bitmap, x, Y(second[c]), Color.Blue));
				else
					Assert.InRange(Top(bitmap, x), Y(first[c] + second[c]) - 4, Y(first[c] + second[c]) + 1);
			}
		}

		/// <summary>A scatter of one series has X values and no Y values; its value range is still a finite one around zero.</summary>
		[Fact]
		public void OneScatterSeriesGivesAFiniteValueRange()
		{
			ChartDataModel layer = TestChart.Layer(TestChart.New(ChartType.ScatterXY), TestChart.Data(new double[,] { { 2 }, { 5 } }));

			Assert.True(layer.LowScale < 0 && layer.HighScale > 0 && layer.Scale < 10, layer.LowScale + " " + layer.HighScale);
		}
	}
}
