using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class FinancialChartTests
	{
		static readonly Size Plot = new Size(300, 200);

		/// <summary>Draws the layer with the renderer ValueChartLayout picks for its type.</summary>
		static Bitmap Draw(ChartSettings chart, ChartDataModel layer)
		{
			IAxisRegion axis = TestChart.CategoryAxis(chart, layer, Plot);
			switch (layer.ChartType)
			{
				case ChartType.FinancialBar: return TestChart.Draw(new FinancialBarRenderer(chart, Plot, layer, axis), Plot);
				case ChartType.JapaneseCandlestick: return TestChart.Draw(new JapaneseCandlestickRenderer(chart, Plot, layer, axis), Plot);
				case ChartType.Kagi: return TestChart.Draw(new KagiChart(chart, Plot, layer, axis), Plot);
				default: return TestChart.Draw(new RenkoRenderer(chart, Plot, layer, axis), Plot);
			}
		}

		static ChartSettings Financial(ChartType type)
		{
			ChartSettings chart = TestChart.New(type);
			chart.ChartSpecific.FinancialBar.Color = Color.Blue;
			chart.ChartSpecific.JapaneseCandlestick.ShadowColor = Color.Blue;
			chart.ChartSpecific.JapaneseCandlestick.WhiteFill.Color = Color.Lime;
			chart.ChartSpecific.JapaneseCandlestick.BlackFill.Color = Color.Red;
			return chart;
		}

		/// <summary>The first and last row of a colour in a column of pixels, or null.</summary>
		static int[] Span(Bitmap bitmap, int x, Color color)
		{
			int[] span = null;
			for (int y = 0; y < bitmap.Height; y++)
				if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
					span = span == null ? new[] { y, y } : new[] { span[0], y };
			return span;
		}

		static void AssertSpan(double top, double bottom, int[] span)
		{
			Assert.NotNull(span);
			Assert.InRange(span[0], (int)top - 1, (int)top + 1);
			// A filled body may end two rows above its bottom edge: its top and its height are
			// each cut to whole pixels.
			Assert.InRange(span[1], (int)bottom - 2, (int)bottom + 1);
		}

		// Low, open, close and high of three categories; the axis runs 0..90 on 200 pixels.
		static readonly double[,] Ohlc = { { 10, 20, 30, 40 }, { 50, 80, 60, 90 }, { 20, 30, 70, 80 } };

		static double Y90(double value)
		{
			return 200 - value * 200 / 90;
		}

		[Theory]
		[InlineData(ChartType.FinancialBar)]
		[InlineData(ChartType.JapaneseCandlestick)]
		public void BarsAndCandlesSpanLowToHighWithOpenAndCloseAtTheirValues(ChartType type)
		{
			ChartSettings chart = Financial(type);
			Bitmap bitmap = Draw(chart, TestChart.Layer(chart, TestChart.Data(Ohlc)));

			for (int c = 0; c < 3; c++)
			{
				// Each category has a slot of 100 pixels; the line runs high..low at its middle.
				int x = c * 100 + 50;
				double low = Ohlc[c, 0], open = Ohlc[c, 1], close = Ohlc[c, 2], high = Ohlc[c, 3];
				AssertSpan(Y90(high), Y90(low), Span(bitmap, x, Color.Blue));
				if (type == ChartType.FinancialBar)
				{
					// The open tick points left, the close tick right.
					AssertSpan(Y90(open), Y90(open), Span(bitmap, x - 20, Color.Blue));
					AssertSpan(Y90(close), Y90(close), Span(bitmap, x + 20, Color.Blue));
				}
				else
				{
					// The body runs open..close, white fill rising, black fill falling.
					Color body = close > open ? Color.Lime : Color.Red;
					AssertSpan(Y90(System.Math.Max(open, close)), Y90(System.Math.Min(open, close)), Span(bitmap, x - 20, body));
					Assert.Null(Span(bitmap, x - 20, close > open ? Color.Red : Color.Lime));
				}
			}
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
		}

		[Theory]
		[InlineData(ChartType.FinancialBar)]
		[InlineData(ChartType.JapaneseCandlestick)]
		public void AFinancialLayerReadsOnlyItsOwnSeries(ChartType type)
		{
			// Series 0 belongs to another layer (say a line at 5); the set is series 1..4.
			ChartSettings chart = Financial(type);
			ChartDataModel layer = PartLayer(chart, new double[,] { { 5, 10, 20, 30, 40 }, { 5, 50, 80, 60, 90 }, { 5, 20, 30, 70, 80 } }, 1, 4);
			AssertSpan(Y90(90), Y90(50), Span(Draw(chart, layer), 150, Color.Blue));

			// A layer of two series holds no set, though the chart has four series.
			chart = Financial(type);
			Bitmap bitmap = Draw(chart, PartLayer(chart, Ohlc, 0, 2));
			for (int x = 0; x < 300; x += 10)
				Assert.Null(Span(bitmap, x, Color.Blue));

			// A layer of five series holds one set: its fifth series and the chart's next three
			// (5..20) make none. The axis runs 0..40.
			chart = Financial(type);
			layer = PartLayer(chart, new double[,] { { 20, 25, 30, 40, 5, 10, 15, 20 } }, 0, 5);
			AssertSpan(200 - 40 * 200 / layer.Scale, 200 - 20 * 200 / layer.Scale, Span(Draw(chart, layer), 150, Color.Blue));
		}

		/// <summary>A layer of some of the chart's series, as PlotAreaLayout makes one per type.</summary>
		static ChartDataModel PartLayer(ChartSettings chart, double[,] values, int first, int count)
		{
			Cylarel.Chart.CF.Data.ArrayDataSource data = TestChart.Data(values);
			TestChart.SetData(chart, data);
			ChartDataModel layer = new ChartDataModel(chart, chart.ChartType, chart.ValueAxisList[0]);
			for (int s = first; s < first + count; s++)
				layer.AddSeries(chart.SeriesList[s]);
			layer.ApplyDataSource(data);
			layer.ValueAxis.CalcMin = layer.LowScale;
			layer.ValueAxis.CalcMax = layer.HighScale;
			return layer;
		}

		[Fact]
		public void KagiTurnsThinBelowTheLastWaistAndThickAboveTheLastShoulder()
		{
			ChartSettings chart = TestChart.New(ChartType.Kagi);
			Kagi kagi = chart.ChartSpecific.Kagi;
			kagi.ThickColor = Color.Red;
			kagi.ThinColor = Color.Blue;
			kagi.ShowDataPoints = false;
			// 118 is within 5% of 120 and makes no line; six lines remain, 50 pixels apart, on an
			// axis of 0..140.
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 100 }, { 120 }, { 118 }, { 110 }, { 130 }, { 90 }, { 140 } }));
			Assert.Equal(6, layer.CategoryList.Count);
			Bitmap bitmap = Draw(chart, layer);
			System.Func<double, double> y = v => 200 - v * 200 / 140;

			// Rising from 100 starts thick; the fall to 110 stays above the waist at 100.
			AssertSpan(y(120), y(110), Span(bitmap, 125, Color.Red));
			// Falling from 130 to 90 passes the waist at 110: thick down to it, thin below.
			AssertSpan(y(130), y(110), Span(bitmap, 225, Color.Red));
			AssertSpan(y(110), y(90), Span(bitmap, 225, Color.Blue));
			Assert.NotNull(Span(bitmap, 250, Color.Blue));
			// Rising from 90 to 140 passes the shoulder at 130: thin up to it, thick above.
			AssertSpan(y(130), y(90), Span(bitmap, 275, Color.Blue));
			AssertSpan(y(140), y(130), Span(bitmap, 275, Color.Red));

			// A reversal right after the first move counts from that move's extreme: 110 to 103
			// falls 6.4%, past 5% of 110.
			layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 100 }, { 110 }, { 103 }, { 112 } }));
			double[] turns = { 100, 110, 103, 112 };
			Assert.Equal(4, layer.CategoryList.Count);
			for (int c = 0; c < 4; c++)
				Assert.Equal(turns[c], layer.Data[c, 0]);

			// One price, or none (a table with no rows yet), makes no line, and nothing is drawn.
			foreach (double[,] prices in new[] { new double[,] { { 100 } }, new double[0, 1] })
			{
				layer = TestChart.Layer(chart, TestChart.Data(prices));
				bitmap = Draw(chart, layer);
				Assert.True(TestChart.Bounds(bitmap, new Rectangle(Point.Empty, Plot), p => p.ToArgb() != Color.White.ToArgb()).IsEmpty);
			}
		}

		[Fact]
		public void RenkoBricksStepByTheBoxSizeInTheirDirectionColour()
		{
			ChartSettings chart = TestChart.New(ChartType.Renko);
			chart.ChartSpecific.Renko.BoxSize = 10;
			chart.ChartSpecific.Renko.WhiteFill.Color = Color.Lime;
			chart.ChartSpecific.Renko.BlackFill.Color = Color.Red;
			// Bricks 100..110 up, 110..120 up, 100..110 down, 90..100 down, 100..110 up and
			// 110..120 up; the axis runs -20..140 (the direction column holds -1).
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 100 }, { 110 }, { 120 }, { 100 }, { 90 }, { 110 }, { 130 } }));
			Bitmap bitmap = Draw(chart, layer);
			System.Func<double, double> y = v => 200 - (v + 20) * 200 / 160;

			double[] tops = { 110, 120, 110, 100, 110, 120 };
			for (int b = 0; b < 6; b++)
			{
				Color fill = b == 2 || b == 3 ? Color.Red : Color.Lime;
				AssertSpan(y(tops[b]), y(tops[b] - 10), Span(bitmap, b * 50 + 25, fill));
				Assert.Null(Span(bitmap, b * 50 + 25, fill == Color.Red ? Color.Lime : Color.Red));
			}

			// A single brick is drawn too.
			layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 100 }, { 110 } }));
			bitmap = Draw(chart, layer);
			AssertSpan(200 - 110 * 200 / 120.0, 200 - 100 * 200 / 120.0, Span(bitmap, 150, Color.Lime));
		}
	}
}
