using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ColumnChartTests
	{
		/// <summary>All values negative, the axis still runs to zero, and the columns hang down from it.</summary>
		[Theory]
		[InlineData(1)]
		[InlineData(-1)]
		public void ColumnsHaveTheirSeriesColourAndTallerValuesAreTaller(int sign)
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 10 * sign, 20 * sign }, { 30 * sign, 5 * sign }, { 15 * sign, 25 * sign } }));
			chart.SeriesList[0].Fill.Color = Color.Red;
			chart.SeriesList[1].Fill.Color = Color.Blue;
			Size size = new Size(300, 200);

			Bitmap bitmap = TestChart.Draw(new ColumnRenderer(chart, size, layer, TestChart.CategoryAxis(chart, layer, size)), size);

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
