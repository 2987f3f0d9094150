using System;
using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ColumnBarChartTests
	{
		static readonly Size PlotSize = new Size(300, 200);
		static readonly Color[] Colours = { Color.Red, Color.Blue, Color.Green, Color.Orange };

		/// <summary>
		/// Draws a chart of the type with one fill colour per series, set before the layer is
		/// made because 100% layers copy the series.
		/// </summary>
		static Bitmap DrawChart(ChartSettings chart, double[,] values, out ChartRegion renderer, out ChartDataModel layer)
		{
			ArrayDataSource data = TestChart.Data(values);
			TestChart.SetData(chart, data);
			for (int s = 0; s < chart.SeriesList.Count; s++)
				chart.SeriesList[s].Fill.Color = Colours[s];
			layer = TestChart.Layer(chart, data);
			IAxisRegion axis = TestChart.CategoryAxis(chart, layer, PlotSize);
			switch (chart.ChartType)
			{
				case ChartType.Bar: case ChartType.Bar100: case ChartType.BarStacked:
					renderer = new BarRenderer(chart, PlotSize, layer, axis); break;
				case ChartType.ZeroAxisBar: renderer = new ZeroAxisBarRenderer(chart, PlotSize, layer, axis); break;
				case ChartType.ZeroAxisColumn: renderer = new ZeroAxisColumnRenderer(chart, PlotSize, layer, axis); break;
				case ChartType.RangeColumn: renderer = new RangeColumnRenderer(chart, PlotSize, layer, axis); break;
				case ChartType.FinancialBar: renderer = new FinancialBarRenderer(chart, PlotSize, layer, axis); break;
				default: renderer = new ColumnRenderer(chart, PlotSize, layer, axis); break;
			}
			return TestChart.Draw(renderer, PlotSize);
		}

		/// <summary>The bounds of the pixels of a colour inside an area; empty if there are none.</summary>
		static Rectangle Box(Bitmap bitmap, Rectangle area, Color colour)
		{
			return TestChart.Bounds(bitmap, area, p => p.ToArgb() == colour.ToArgb());
		}

		/// <summary>
		/// Each series' shape spans its values along the value axis, and each category's shapes
		/// sit centred in that category's slot. Stacked kinds put each segment where the one
		/// before it ends, 100% kinds end every stack at the far edge, zero-axis kinds grow both
		/// ways from zero, and a range column spans the pair's low to high.
		/// </summary>
		[Theory]
		[InlineData(ChartType.Bar, 1)]
		[InlineData(ChartType.Bar100, 1)]
		[InlineData(ChartType.BarStacked, 1)]
		[InlineData(ChartType.Column100, 1)]
		[InlineData(ChartType.ColumnStacked, 1)]
		[InlineData(ChartType.ZeroAxisBar, -1)]
		[InlineData(ChartType.ZeroAxisColumn, -1)]
		[InlineData(ChartType.RangeColumn, 1)]
		public void EachKindDrawsItsValuesInItsCategorySlot(ChartType type, int sign)
		{
			double[,] values = { { 10, 20 * sign }, { 30, 5 * sign }, { 15, 25 * sign } };
			ChartSettings chart = TestChart.New(type);
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(chart, values, out renderer, out layer);
			ChartTypeProperties kind = layer.ChartTypeProperties;
			bool vertical = kind.IsVerticalValue;
			double tick = (vertical ? PlotSize.Width : PlotSize.Height) / 3.0;
			int length = vertical ? PlotSize.Height : PlotSize.Width;
			// The pixel of a value along the value axis, counted from the low end.
			Func<double, double> at = v => (v - layer.LowScale) * length / layer.Scale;

			for (int c = 0; c < 3; c++)
			{
				Rectangle slot = vertical ? new Rectangle((int)(c * tick), 0, (int)tick, length) : new Rectangle(0, (int)(c * tick), length, (int)tick);
				double total = Math.Abs(values[c, 0]) + Math.Abs(values[c, 1]);
				double stack = 0;
				int first = int.MaxValue, last = -1;
				for (int s = 0; s < 2; s++)
				{
					double v = values[c, s], low = Math.Min(0, v), high = Math.Max(0, v);
					if (kind.IsStackedChart)
					{
						low = stack;
						high = stack += kind.IsChart100 ? v * 100 / total : v;
					}
					else if (type == ChartType.RangeColumn)
					{
						low = Math.Min(values[c, 0], values[c, 1]);
						high = Math.Max(values[c, 0], values[c, 1]);
					}
					Rectangle box = Box(bitmap, slot, Colours[s]);
					if (type == ChartType.RangeColumn && s == 1)
					{
						// The pair makes one column, in the first series' fill.
						Assert.True(box.IsEmpty);
						continue;
					}
					string where = type + " category " + c + " series " + s + ": " + box;
					int from = vertical ? length - box.Bottom : box.Left, to = vertical ? length - box.Top : box.Right;
					Assert.True(Math.Abs(from - at(low)) <= 2 && Math.Abs(to - at(high)) <= 2, where);
					first = Math.Min(first, vertical ? box.Left : box.Top);
					last = Math.Max(last, vertical ? box.Right : box.Bottom);
				}
				if (kind.IsChart100)
					Assert.InRange(at(stack), length - 1, length + 1);
				// As much room before the group as after it.
				Assert.True(Math.Abs((first - c * tick) - ((c + 1) * tick - last)) <= 2, type + " category " + c + " spans " + first + ".." + last);
			}
		}

		/// <summary>
		/// Two range columns in a slot keep one gap between them, inside the slot.
		/// </summary>
		[Fact]
		public void RangeColumnPairsStayInsideTheirSlot()
		{
			ChartSettings chart = TestChart.New(ChartType.RangeColumn);
			chart.Element.Gap = 10;
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(chart, new double[,] { { 10, 20, 5, 15 }, { 30, 5, 10, 20 }, { 15, 25, 0, 30 } }, out renderer, out layer);

			// A 100 px slot less one gap of 10, split in two and scaled by MaxWidth 0.8, gives
			// columns of 36 px; the group of 82 px starts a tenth of the slot in.
			for (int c = 0; c < 3; c++)
			{
				Rectangle first = Box(bitmap, new Rectangle(c * 100, 0, 100, 200), Color.Red);
				Rectangle second = Box(bitmap, new Rectangle(c * 100, 0, 100, 200), Color.Green);
				Assert.Equal(new[] { 36, 36 }, new[] { first.Width, second.Width });
				Assert.InRange(first.X - c * 100, 9, 10);
				Assert.InRange(second.X - first.Right, 10, 11);
			}
		}

		/// <summary>
		/// Pair kinds read their layer's series two by two: one series draws nothing, and an odd
		/// last series is left out.
		/// </summary>
		[Theory]
		[InlineData(ChartType.ZeroAxisBar, 1)]
		[InlineData(ChartType.ZeroAxisColumn, 1)]
		[InlineData(ChartType.RangeColumn, 1)]
		[InlineData(ChartType.ZeroAxisBar, 3)]
		[InlineData(ChartType.ZeroAxisColumn, 3)]
		public void PairKindsLeaveOutASeriesWithoutAPartner(ChartType type, int count)
		{
			double[,] values = new double[1, count];
			for (int s = 0; s < count; s++)
				values[0, s] = new double[] { 10, -20, 5 }[s];
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(TestChart.New(type), values, out renderer, out layer);
			for (int s = 0; s < count; s++)
				Assert.Equal(s < count - 1, !Box(bitmap, new Rectangle(Point.Empty, PlotSize), Colours[s]).IsEmpty);
		}

		/// <summary>
		/// A negative column hangs from the zero line down to its value and a positive one
		/// stands on it, also when the axis minimum is set (values below it are cut there).
		/// </summary>
		[Theory]
		[InlineData(double.NaN, -10)]
		[InlineData(-5, -5)]
		public void NegativeColumnsHangFromTheZeroLine(double min, double bottom)
		{
			double[,] values = { { 10, -5 }, { 20, 15 }, { -10, 5 } };
			ChartSettings chart = TestChart.New(ChartType.Column);
			chart.ValueAxisList[0].ZeroLine.Color = Color.Black;
			chart.ValueAxisList[0].Min = min;
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(chart, values, out renderer, out layer);

			// The axis runs from bottom to 20 over 200 px.
			double zero = 200 - (0 - bottom) * 200 / (20 - bottom);
			Assert.True(Math.Abs(Box(bitmap, new Rectangle(0, 0, 5, 200), Color.Black).Y - zero) <= 1);
			for (int c = 0; c < 3; c++)
				for (int s = 0; s < 2; s++)
				{
					Rectangle box = Box(bitmap, new Rectangle(c * 100, 0, 100, 200), Colours[s]);
					double end = zero - Math.Max(values[c, s], bottom) * 200 / (20 - bottom);
					Assert.True(Math.Abs(box.Top - Math.Min(zero, end)) <= 1 && Math.Abs(box.Bottom - Math.Max(zero, end)) <= 1, c + "," + s + ": " + box);
				}
		}

		/// <summary>
		/// A negative stack that starts above a set negative maximum shows from that maximum down
		/// to its total, or down to a set minimum. (The layer clips each value to the axis range, so
		/// -8 counts as -10.)
		/// </summary>
		[Theory]
		[InlineData(ChartType.ColumnStacked, double.NaN, -10, -8, -12, -20, -10)]
		[InlineData(ChartType.BarStacked, double.NaN, -10, -8, -12, -20, -10)]
		[InlineData(ChartType.ColumnStacked, -12, -10, -8, -5, -12, -10)]
		[InlineData(ChartType.BarStacked, -12, -10, -8, -5, -12, -10)]
		public void ANegativeStackCrossingTheMaximumShowsBelowIt(ChartType type, double min, double max, double first, double second, double low, double high)
		{
			ChartSettings chart = TestChart.New(type);
			chart.ValueAxisList[0].Min = min;
			chart.ValueAxisList[0].Max = max;
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(chart, new double[,] { { first, second } }, out renderer, out layer);
			bool vertical = layer.ChartTypeProperties.IsVerticalValue;
			int length = vertical ? PlotSize.Height : PlotSize.Width;
			Func<double, double> at = v => (v - layer.LowScale) * length / layer.Scale;

			// The first series lies wholly above the maximum; the second shows low..high.
			Rectangle all = new Rectangle(Point.Empty, PlotSize);
			Assert.True(Box(bitmap, all, Colours[0]).IsEmpty);
			Rectangle box = Box(bitmap, all, Colours[1]);
			int from = vertical ? length - box.Bottom : box.Left, to = vertical ? length - box.Top : box.Right;
			Assert.True(!box.IsEmpty && Math.Abs(from - at(low)) <= 2 && Math.Abs(to - at(high)) <= 2, type + ": " + box);
		}

		/// <summary>
		/// Price bars read their values by index; a negative low reaches below the zero line.
		/// </summary>
		[Fact]
		public void PriceBarsReachNegativeLows()
		{
			ChartSettings chart = TestChart.New(ChartType.FinancialBar);
			chart.ChartSpecific.FinancialBar.Color = Color.Black;
			ChartRegion renderer;
			ChartDataModel layer;
			// Low, open, close and high of one bar in the middle of a 300 px slot; the axis runs
			// from -10 to 10.
			Bitmap bitmap = DrawChart(chart, new double[,] { { -10, -5, 5, 10 } }, out renderer, out layer);

			Rectangle bar = Box(bitmap, new Rectangle(150, 0, 1, 200), Color.Black);
			Assert.InRange(bar.Top, 0, 1);
			Assert.InRange(bar.Bottom, 199, 200);
		}

		/// <summary>
		/// After drawing, a point inside a column finds the region bound to that column's category
		/// and series, and a point on the background finds none.
		/// </summary>
		[Fact]
		public void APointInAColumnFindsItsDrillDownRegion()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			ChartRegion renderer;
			ChartDataModel layer;
			Bitmap bitmap = DrawChart(chart, new double[,] { { 10, 20 }, { 30, 5 }, { 15, 25 } }, out renderer, out layer);
			ChartRegion root = renderer.ParentRegion;
			Category category = chart.CategoryList[1];

			// The second category's red column (30) fills the top of its slot's left half.
			Point inside = new Point(130, 100);
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(inside.X, inside.Y).ToArgb());
			ChartRegion hit = root.HitTest(inside, HitTestKind.LeftClick);
			Assert.True(hit is ShapeArea);
			Assert.Same(renderer.FindRegion(category, chart.SeriesList[0]), hit);
			Assert.NotSame(renderer.FindRegion(category, chart.SeriesList[1]), hit);

			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(170, 100).ToArgb());
			Assert.Null(root.HitTest(new Point(170, 100), HitTestKind.LeftClick));
		}

		/// <summary>
		/// A 100% layer draws from copies of the chart's categories and series; the region a
		/// column's point finds is still bound to the chart's own, which drill-down reports.
		/// </summary>
		[Fact]
		public void AColumn100RegionIsBoundToTheChartsOwnCategoryAndSeries()
		{
			ChartSettings chart = TestChart.New(ChartType.Column100);
			ChartRegion renderer;
			ChartDataModel layer;
			DrawChart(chart, new double[,] { { 10, 20 }, { 30, 5 }, { 15, 25 } }, out renderer, out layer);

			// The second category's red part (30 of 35) fills its column from the bottom.
			ChartRegion hit = renderer.ParentRegion.HitTest(new Point(150, 150), HitTestKind.LeftClick);
			Assert.True(hit is ShapeArea);
			Assert.Same(renderer.FindRegion(chart.CategoryList[1], chart.SeriesList[0]), hit);
		}
	}
}
