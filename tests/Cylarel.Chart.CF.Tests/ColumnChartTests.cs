using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ColumnChartTests
	{
		[Fact]
		public void ColumnsHaveTheirSeriesColourAndTallerValuesAreTaller()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 10, 20 }, { 30, 5 }, { 15, 25 } }));
			chart.SeriesList[0].Fill.Color = Color.Red;
			chart.SeriesList[1].Fill.Color = Color.Blue;
			Size size = new Size(300, 200);

			Bitmap bitmap = TestChart.Draw(new ColumnChartBuilder(chart, size, layer, TestChart.CategoryAxis(chart, layer, size)), size);

			// Three slots of 100 pixels; each pair of columns sits in the middle of its slot.
			int[] red = new int[3], blue = new int[3];
			for (int c = 0; c < 3; c++)
			{
				for (int x = c * 100; x < c * 100 + 100; x++)
				{
					red[c] = System.Math.Max(red[c], TestChart.ColumnHeight(bitmap, x, Color.Red));
					blue[c] = System.Math.Max(blue[c], TestChart.ColumnHeight(bitmap, x, Color.Blue));
				}
			}
			Assert.True(red[1] > blue[2] && blue[2] > blue[0] && blue[0] > red[2] && red[2] > red[0] && red[0] > blue[1] && blue[1] > 0);
			// The highest value reaches the top of the plot; the others are in proportion.
			Assert.InRange(red[1], 195, 200);
			Assert.InRange(red[0], red[1] / 3 - 3, red[1] / 3 + 3);
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
		}
	}
}
