using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class BubbleChartTests
	{
		/// <summary>
		/// Each value gives both the height of its bubble's centre and its size: from MinRadius at
		/// the low end of the axis to MaxRadius at the high end. Series 0 keeps the default
		/// square shape, series 1 is round. The set range caught the size subtracting a set
		/// positive Min twice, which shrank the bubbles and left the lowest with a negative size.
		/// </summary>
		[Theory]
		[InlineData(double.NaN, double.NaN, 0, 40)]
		[InlineData(10, 40, 10, 40)]
		public void BubblesSitAtTheirValueAndGrowWithIt(double min, double max, double low, double high)
		{
			ChartSettings chart = TestChart.New(ChartType.Bubble);
			if (!double.IsNaN(min))
			{
				chart.ValueAxisList[0].Min = min;
				chart.ValueAxisList[0].Max = max;
			}
			double[,] data = { { 12, 35 }, { 30, 14 }, { 20, 38 } };
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(data));
			chart.SeriesList[0].Fill.Color = Color.Red;
			chart.SeriesList[1].Fill.Color = Color.Blue;
			chart.SeriesList[1].Shape = Cylarel.Chart.CF.Shapes.ShapeType.Pie;
			chart.ChartSpecific.Bubble.MinRadius = 5;
			chart.ChartSpecific.Bubble.MaxRadius = 25;
			Size size = new Size(300, 200);

			Bitmap bitmap = TestChart.Draw(new BubbleRenderer(chart, size, layer, TestChart.CategoryAxis(chart, layer, size)), size);

			for (int c = 0; c < 3; c++)
			{
				for (int s = 0; s < 2; s++)
				{
					Color color = s == 0 ? Color.Red : Color.Blue;
					int x = c * 100 + 50;
					int y = (int)(200 - (data[c, s] - low) * 200 / (high - low));
					double diameter = 2 * (5 + 20 * (data[c, s] - low) / (high - low));
					Assert.Equal(color.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
					int width = 0;
					for (int i = 0; i < 100; i++)
						if (bitmap.GetPixel(c * 100 + i, y).ToArgb() == color.ToArgb())
							width++;
					Assert.InRange(width, diameter - 3, diameter + 3);
					// Background beside the bubble; the square fills its corners, the round one does not.
					int radius = (int)(diameter / 2);
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(x - radius - 3, y).ToArgb());
					Assert.Equal((s == 0 ? color : Color.White).ToArgb(), bitmap.GetPixel(x + radius - 3, y + radius - 3).ToArgb());
				}
			}
		}
	}
}
