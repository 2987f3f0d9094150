using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class CategoryChartTests
	{
		/// <summary>
		/// One figure per category, as CategoryChartLayout makes them, with one slice per series:
		/// pies and doughnuts share the round by value, the funnel stacks its slices from the
		/// largest value down at equal heights, the pyramid stacks them upward in series order
		/// at heights by value. All but the stacked pie write the category title above the figure.
		/// These figures have no value axis: a range set on the chart's axis, which clips the layer's
		/// values, caught pies and doughnuts drawing a zero value raised to the axis Min as a whole
		/// disk, and the pyramid sizing its slices by values cut at the axis Max.
		/// </summary>
		[Theory]
		[InlineData(ChartType.Pie)]
		[InlineData(ChartType.PieStacked)]
		[InlineData(ChartType.Doughnut)]
		[InlineData(ChartType.Funnel)]
		[InlineData(ChartType.Pyramid)]
		public void EachCategoryIsAFigureWithASlicePerSeries(ChartType type)
		{
			ChartSettings chart = TestChart.New(type);
			chart.ValueAxisList[0].Min = 5;
			chart.ValueAxisList[0].Max = 20;
			double[,] data = { { 10, 30, 0 }, { 30, 10, 0 }, { 20, 25, 0 } };
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(data));
			Color[] colors = { Color.Red, Color.Blue, Color.Green };
			for (int s = 0; s < 3; s++)
				chart.SeriesList[s].Fill.Color = colors[s];
			Size size = new Size(150, 150);

			for (int c = 0; c < 3; c++)
			{
				Category category = chart.CategoryList[c];
				SingleCategoryRenderer figure;
				if (type == ChartType.Doughnut)
					figure = new DoughnutRenderer(chart, size, layer, category);
				else if (type == ChartType.Funnel)
					figure = new FunnelRenderer(chart, size, layer, category);
				else if (type == ChartType.Pyramid)
					figure = new PyramidRenderer(chart, size, layer, category);
				else
					figure = new PieRenderer(chart, size, layer, category);
				Bitmap bitmap = TestChart.Draw(figure, size);

				// Pixels of each colour, the rows the figure spans, and the colours down its middle column.
				int[] count = new int[3], column = new int[3];
				int top = size.Height, bottom = -1;
				for (int y = 0; y < size.Height; y++)
				{
					for (int x = 0; x < size.Width; x++)
					{
						for (int s = 0; s < 3; s++)
						{
							if (bitmap.GetPixel(x, y).ToArgb() != colors[s].ToArgb())
								continue;
							count[s]++;
							top = System.Math.Min(top, y);
							bottom = y;
							if (x == size.Width / 2)
								column[s]++;
						}
					}
				}
				Assert.Equal(0, count[2]);
				double share = data[c, 0] / (data[c, 0] + data[c, 1]);
				int large = data[c, 0] > data[c, 1] ? 0 : 1;
				int middle = size.Width / 2;
				switch (type)
				{
					case ChartType.Funnel:
						Assert.InRange(column[0], column[1] - 3, column[1] + 3);
						Assert.Equal(colors[large].ToArgb(), bitmap.GetPixel(middle, top).ToArgb());
						Assert.Equal(colors[1 - large].ToArgb(), bitmap.GetPixel(middle, bottom).ToArgb());
						// The larger slice narrows to the width of the smaller value.
						int width = 0;
						for (int x = 0; x < size.Width; x++)
							if (bitmap.GetPixel(x, top + column[large] - 1).ToArgb() == colors[large].ToArgb())
								width++;
						Assert.InRange(width, size.Width * data[c, 1 - large] / data[c, large] - 3, size.Width * data[c, 1 - large] / data[c, large] + 3);
						break;
					case ChartType.Pyramid:
						Assert.InRange((double)column[0] / (column[0] + column[1]), share - 0.03, share + 0.03);
						Assert.Equal(colors[0].ToArgb(), bitmap.GetPixel(middle, bottom).ToArgb());
						break;
					default:
						Assert.InRange((double)count[0] / (count[0] + count[1]), share - 0.03, share + 0.03);
						Color centre = bitmap.GetPixel(middle, (top + bottom) / 2);
						Assert.Equal(type == ChartType.Doughnut, centre.ToArgb() == Color.White.ToArgb());
						break;
				}
				// The title, drawn above the figure.
				int title = 0;
				for (int y = 0; y < top; y++)
					for (int x = 0; x < size.Width; x++)
						if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							title++;
				Assert.Equal(type != ChartType.PieStacked, title > 0);
			}
		}

		/// <summary>
		/// A slice that crosses 0 degrees, from the fourth quarter or round from the first, covers
		/// its own angles only: the arc is split at each quarter it leaves.
		/// </summary>
		[Theory]
		[InlineData(300, 420)]
		[InlineData(45, 375)]
		public void ASliceCrossingZeroDegreesCoversItsAngles(double start, double end)
		{
			Layout.Fill fill = new Layout.Fill(null);
			fill.Color = Color.Red;
			Bitmap bitmap = TestChart.Draw(new ShapeArea(fill, new PieShapeParameters(new Point(50, 50), 40, start, end)), new Size(100, 100));
			for (int angle = 0; angle < 360; angle += 10)
			{
				double radians = angle * System.Math.PI / 180, from = (angle - start + 720) % 360;
				if (from < 5 || from > end - start - 5 && from < end - start + 5)
					continue;
				Color pixel = bitmap.GetPixel(50 + (int)(30 * System.Math.Cos(radians)), 50 + (int)(30 * System.Math.Sin(radians)));
				Assert.True(from < end - start == (pixel.ToArgb() == Color.Red.ToArgb()), "angle " + angle);
			}
		}
	}
}
