using System.Drawing;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;

// Mono's System.Drawing draws text through libgdiplus, which shares one Pango font map among all threads:
// text drawn on two threads at once can corrupt it, and glyphs then land at the wrong height or the process
// crashes. The control draws on one thread, so the tests do too.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cylarel.Chart.CF.Tests
{
	/// <summary>
	/// Builds charts as the control joins them, behind its licence check: a Charts with no control,
	/// the chart's categories and series made from a data source as the Data setter makes them,
	/// and a layer built by ChartDataModel.
	/// </summary>
	static class TestChart
	{
		public static ChartSettings New(ChartType type)
		{
			ChartSettings chart = new Charts(null).CreateChart();
			chart.ChartType = type;
			chart.ValueAxisList.CreateValueAxis();
			return chart;
		}

		public static void SetData(ChartSettings chart, IChartDataSource data)
		{
			chart.CategoryList.CreateDimensionsFromData(data);
			chart.SeriesList.CreateDimensionsFromData(data);
		}

		public static ChartDataModel Layer(ChartSettings chart, IChartDataSource data)
		{
			SetData(chart, data);
			ChartDataModel layer = new ChartDataModel(chart, chart.ChartType, chart.ValueAxisList[0]);
			foreach (Series series in chart.SeriesList)
				layer.AddSeries(series);
			layer.ApplyDataSource(data);
			// The unset ends of the axis take the layer's scale, as PlotAreaLayout sets them.
			if (!layer.ValueAxis.IsMinSet)
				layer.ValueAxis.CalcMin = layer.LowScale;
			if (!layer.ValueAxis.IsMaxSet)
				layer.ValueAxis.CalcMax = layer.HighScale;
			return layer;
		}

		/// <summary>
		/// The category axis along a plot of the given size, as ValueChartLayout makes it; drawing
		/// it (here aside) sets its tick length.
		/// </summary>
		public static IAxisRegion CategoryAxis(ChartSettings chart, ChartDataModel layer, Size plot)
		{
			IAxisRegion axis;
			if (layer.ChartTypeProperties.IsVerticalValue)
			{
				axis = new HorizontalAxisRenderer(chart.CategoryList, layer.CategoryList.Count, 0, layer.CategoryList.LabelList, chart);
				axis.Size = new Size(plot.Width, axis.Size.Height);
			}
			else
			{
				axis = new VerticalAxisRenderer(chart.CategoryList, layer.CategoryList.Count, 0, layer.CategoryList.LabelList);
				axis.Size = new Size(axis.Size.Width, plot.Height);
			}
			Draw((ChartRegion)axis, axis.Size);
			return axis;
		}

		/// <summary>Draws a renderer at the origin of a white bitmap of its size.</summary>
		public static Bitmap Draw(ChartRegion renderer, Size size)
		{
			Bitmap bitmap = White(size.Width, size.Height);
			new Canvas(bitmap).AppendChild(renderer);
			renderer.Draw(Point.Empty);
			return bitmap;
		}

		public static Bitmap White(int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(Color.White);
			return bitmap;
		}

		/// <summary>The bounds of the pixels in the area that match; empty when none does.</summary>
		public static Rectangle Bounds(Bitmap bitmap, Rectangle area, System.Func<Color, bool> match)
		{
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			area.Intersect(new Rectangle(Point.Empty, bitmap.Size));
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (match(bitmap.GetPixel(x, y)))
					{
						left = System.Math.Min(left, x);
						top = System.Math.Min(top, y);
						right = System.Math.Max(right, x);
						bottom = System.Math.Max(bottom, y);
					}
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		/// <summary>The height of the run of the given colour in a column of pixels.</summary>
		public static int ColumnHeight(Bitmap bitmap, int x, Color color)
		{
			int count = 0;
			for (int y = 0; y < bitmap.Height; y++)
				if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
					count++;
			return count;
		}

		public static ArrayDataSource Data(double[,] categoriesBySeries)
		{
			return new ArrayDataSource(categoriesBySeries, DataOrientation.CategoryInRow);
		}
	}

	/// <summary>A root region that owns the bitmap its children draw into.</summary>
	class Canvas : ChartRegion
	{
		public Canvas(Bitmap bitmap)
		{
			m_RegionBitmap = bitmap;
		}

		public override void Prepare()
		{
		}
	}
}
