using System;
using System.Drawing;
using System.Reflection;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	/// <summary>Titles, footers, legend, annotations, value axes and the grid, drawn behind the licence check.</summary>
	public class FurnitureTests
	{
		/// <summary>Whether a pixel is the colour, or an antialiased edge of text in it over white.</summary>
		static bool Near(Color pixel, Color colour)
		{
			return Math.Abs(pixel.R - colour.R) + Math.Abs(pixel.G - colour.G) + Math.Abs(pixel.B - colour.B) < 200;
		}

		static Rectangle Bounds(Bitmap bitmap, Color colour)
		{
			return TestChart.Bounds(bitmap, new Rectangle(Point.Empty, bitmap.Size), p => Near(p, colour));
		}

		static bool Ink(Color pixel)
		{
			return pixel.R + pixel.G + pixel.B < 600;
		}

		[Fact]
		public void TitlesStackFromTheTopAndFootersSitAtTheBottom()
		{
			Charts charts = new Charts(null);
			charts.ControlLayout.Titles.Distance = 4;
			charts.ControlLayout.Footers.Distance = 4;
			FormattedData title = charts.ControlLayout.Titles.CreateTitle();
			title.Data = "Title";
			title.Foreground = Color.Red;
			FormattedData subtitle = charts.ControlLayout.Titles.CreateTitle();
			subtitle.Data = "Subtitle";
			subtitle.Foreground = Color.Lime;
			FormattedData footer = charts.ControlLayout.Footers.CreateTitle();
			footer.Data = "Footer";
			footer.Foreground = Color.Blue;
			Bitmap bitmap = TestChart.White(200, 150);

			new ChartLayoutArea(charts, bitmap.Size).Draw(bitmap, Point.Empty);

			Rectangle red = Bounds(bitmap, Color.Red), green = Bounds(bitmap, Color.Lime), blue = Bounds(bitmap, Color.Blue);
			Assert.InRange(red.Top, 4, 10);
			Assert.InRange(green.Top, red.Bottom, red.Bottom + 10);
			Assert.InRange(green.Bottom, green.Top, 45);
			Assert.InRange(blue.Bottom, 130, 146);
			// Centred text, and nothing between the titles and the footer.
			Assert.InRange(red.Left + red.Right, 190, 210);
			Assert.InRange(blue.Left + blue.Right, 190, 210);
			Assert.Equal(Rectangle.Empty, TestChart.Bounds(bitmap, Rectangle.FromLTRB(0, green.Bottom, 200, blue.Top), Ink));
		}

		[Theory]
		[InlineData(LegendPlacement.RightTop)]
		[InlineData(LegendPlacement.TopLeft)]
		public void LegendShowsEachSeriesInItsColourInOrder(LegendPlacement placement)
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			TestChart.SetData(chart, TestChart.Data(new double[,] { { 1, 2, 3 } }));
			Color[] colours = { Color.Red, Color.Lime, Color.Blue };
			for (int s = 0; s < 3; s++)
			{
				chart.SeriesList[s].Fill.Color = colours[s];
				chart.SeriesList[s].Title = "Series " + s;
			}
			chart.Legend.Placement = placement;
			LegendLayout legend = new LegendLayout(chart);
			Bitmap bitmap = TestChart.White(legend.Size.Width + 20, legend.Size.Height + 20);
			new Canvas(bitmap).AppendChild(legend);

			legend.Draw(new Point(10, 10));

			Rectangle area = new Rectangle(new Point(10, 10), legend.Size);
			Rectangle previous = Rectangle.Empty;
			foreach (Color colour in colours)
			{
				Rectangle symbol = Bounds(bitmap, colour);
				Assert.True(symbol.Width > 3 && area.Contains(symbol), colour + " " + symbol);
				// One column down the side, one row along the top.
				if (!previous.IsEmpty)
					Assert.True(placement == LegendPlacement.RightTop ? symbol.Top >= previous.Bottom && symbol.Left == previous.Left
						: symbol.Left > previous.Right && symbol.Top == previous.Top, colour + " " + symbol);
				// The series' title in black just right of its symbol.
				Rectangle text = TestChart.Bounds(bitmap, new Rectangle(symbol.Right, symbol.Top, 30, symbol.Height), p => Near(p, Color.Black));
				Assert.True(text.Width > 10 && text.Left < symbol.Right + 10, colour + " " + text);
				previous = symbol;
			}
		}

		/// <summary>
		/// An annotation is drawn as ChartArea draws it: a RotatedText over the chart's size, sized to its text and
		/// drawn at its location in the chart (Location.ResolveChartLocation takes the ChartArea itself, so
		/// GetLocation over the chart's rectangle stands in: the same percentages of the size). ChartArea puts
		/// annotations at 0 degrees; the same path at 90 degrees gives the turned text that axis titles use.
		/// </summary>
		[Theory]
		[InlineData(0)]
		[InlineData(90)]
		public void AnnotationTextLiesInItsBoxAtItsLocation(int rotation)
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			Annotation annotation = chart.AnnotationList.CreateAnnotation();
			annotation.Data = "Note here";
			annotation.Foreground = Color.Red;
			annotation.Color = Color.Yellow;
			annotation.Location.X = 30;
			annotation.Location.Y = 20;
			Size size = new Size(200, 150);
			Bitmap bitmap = TestChart.White(size.Width, size.Height);

			RotatedText text = new RotatedText(annotation, size, rotation);
			new Canvas(bitmap).AppendChild(text);
			text.Size = text.TextSize;
			text.Draw(annotation.Location.GetLocation(new Rectangle(Point.Empty, size)));

			Rectangle box = new Rectangle(new Point(60, 30), text.TextSize);
			// The yellow box filled at the location, the red text inside it, and white all around (but for the
			// faint edge of a glyph).
			Rectangle red = Bounds(bitmap, Color.Red), drawn = TestChart.Bounds(bitmap, new Rectangle(Point.Empty, size), Ink);
			Assert.True(Rectangle.Inflate(box, 1, 1).Contains(drawn) && drawn.Width >= box.Width - 2 && drawn.Height >= box.Height - 2, box + " " + drawn);
			Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(box.X + 1, box.Y + 1).ToArgb());
			Assert.True(box.Contains(red), box + " " + red);
			Assert.True(rotation == 0 ? red.Width > 2 * red.Height : red.Height > 2 * red.Width, red.ToString());
		}

		/// <summary>
		/// The value axis, the category axis, the grid and a layer drawn as ValueChartLayout sizes and places them,
		/// on an axis from -50 to 100 in six steps of 25: major grid lines, a band from 25 to 75, the zero line,
		/// and a label and a tick at every step of the value axis.
		/// </summary>
		[Theory]
		[InlineData(ChartType.Column)]
		[InlineData(ChartType.Bar)]
		public void ValueAxisGridBandsAndZeroLineSitAtTheirValues(ChartType type)
		{
			ChartSettings chart = TestChart.New(type);
			ValueAxis axis = chart.ValueAxisList[0];
			axis.Min = -50;
			axis.Max = 100;
			axis.MajorTicks = 6;
			axis.ZeroLine.Color = Color.Red;
			bool vertical = type == ChartType.Column;
			// Lines and bands across the value axis: horizontal ones when it is vertical.
			(vertical ? chart.ReferenceGrid.HorizontalMajor : chart.ReferenceGrid.VerticalMajor).Color = Color.Blue;
			Band band = (vertical ? chart.ReferenceGrid.HorizontalBands : chart.ReferenceGrid.VerticalBands).CreateBand();
			band.Min = 25;
			band.Max = 75;
			band.Color = Color.Lime;
			ChartDataModel layer = TestChart.Layer(chart, TestChart.Data(new double[,] { { 10 }, { 30 }, { 60 } }));
			Bitmap bitmap = TestChart.White(300, 250);
			Canvas canvas = new Canvas(bitmap);

			IAxisRegion valueAxis, categoryAxis;
			Rectangle plot;
			VerticalAxisRenderer left;
			HorizontalAxisRenderer bottomOrTop;
			if (vertical)
			{
				valueAxis = left = new VerticalAxisRenderer(axis, axis.MajorTicks, axis.MinorTicks, axis.LabelList);
				categoryAxis = bottomOrTop = new HorizontalAxisRenderer(chart.CategoryList, 3, 0, layer.CategoryList.LabelList, chart);
				plot = new Rectangle(left.Size.Width, 0, 300 - left.Size.Width, 250 - bottomOrTop.Size.Height);
				left.Size = new Size(left.Size.Width, plot.Height + left.MaxLabelSize.Height / 2);
				bottomOrTop.Size = new Size(plot.Width, bottomOrTop.Size.Height);
				canvas.AppendChild(left);
				left.Draw(Point.Empty);
				canvas.AppendChild(bottomOrTop);
				bottomOrTop.Draw(new Point(plot.X, plot.Bottom));
			}
			else
			{
				categoryAxis = left = new VerticalAxisRenderer(chart.CategoryList, 3, 0, layer.CategoryList.LabelList);
				valueAxis = bottomOrTop = new HorizontalAxisRenderer(axis, axis.MajorTicks, axis.MinorTicks, axis.LabelList, null);
				plot = new Rectangle(left.Size.Width, bottomOrTop.Size.Height, 300 - left.Size.Width, 250 - bottomOrTop.Size.Height);
				left.Size = new Size(left.Size.Width, plot.Height);
				bottomOrTop.Size = new Size(plot.Width - bottomOrTop.MaxLabelSize.Width / 2, bottomOrTop.Size.Height);
				canvas.AppendChild(left);
				left.Draw(new Point(0, plot.Y));
				canvas.AppendChild(bottomOrTop);
				bottomOrTop.Draw(new Point(plot.X, 0));
				plot.Width -= bottomOrTop.MaxLabelSize.Width / 2;
			}
			GridRenderer grid = new GridRenderer(chart, plot.Size, left, bottomOrTop);
			canvas.AppendChild(grid);
			grid.Draw(plot.Location);
			Rectangle area = vertical ? Rectangle.FromLTRB(plot.X, plot.Y + valueAxis.TickShift, plot.Right, plot.Bottom) : plot;
			ChartRenderer renderer = vertical ? (ChartRenderer)new ColumnRenderer(chart, area.Size, layer, categoryAxis)
				: new BarRenderer(chart, area.Size, layer, categoryAxis);
			canvas.AppendChild(renderer);
			renderer.Draw(area.Location);

			// The pixel along the value axis of a value, and a point at that value and a place across the plot.
			Func<double, int> at = v => vertical ? area.Top + (int)((100 - v) * area.Height / 150) : area.Left + (int)((v + 50) * area.Width / 150);
			Func<double, int, Point> point = (v, across) => vertical ? new Point(across, at(v)) : new Point(at(v), across);
			// Whether a pixel at the value's place, or one pixel either side of it along the axis, matches.
			Func<double, int, Func<Color, bool>, bool> lineAt = (v, across, match) =>
			{
				for (int d = -1; d <= 1; d++)
					if (match(bitmap.GetPixel(point(v, across).X + (vertical ? 0 : d), point(v, across).Y + (vertical ? d : 0))))
						return true;
				return false;
			};
			int middle = vertical ? plot.X + plot.Width / 2 + 20 : plot.Y + plot.Height / 2 + 20;

			foreach (double v in new double[] { -25, 50, 75 })
				Assert.True(lineAt(v, middle, p => p.ToArgb() == Color.Blue.ToArgb()), "grid line at " + v);
			Assert.True(lineAt(0, middle, p => p.ToArgb() == Color.Red.ToArgb()), "zero line");
			foreach (double v in new double[] { 35, 65 })
				Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(point(v, middle).X, point(v, middle).Y).ToArgb());
			foreach (double v in new double[] { -37.5, -12.5, 15, 87.5 })
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(point(v, middle).X, point(v, middle).Y).ToArgb());

			// Labels in the strip beside the ticks: ink at every step, none half way between; "0" narrower than "100".
			Size label = valueAxis.MaxLabelSize;
			Func<double, int, Rectangle> labelAt = (v, half) => vertical ? Rectangle.FromLTRB(0, at(v) - half, label.Width + 3, at(v) + half)
				: Rectangle.FromLTRB(at(v) - half, 0, at(v) + half, label.Height + 3);
			for (double v = -50; v <= 100; v += 25)
			{
				Assert.NotEqual(Rectangle.Empty, TestChart.Bounds(bitmap, labelAt(v, 2), Ink));
				if (v < 100)
					Assert.Equal(Rectangle.Empty, TestChart.Bounds(bitmap, labelAt(v + 12.5, 3), Ink));
				// The tick, across from the label at the axis line's side.
				Assert.True(lineAt(v, vertical ? left.Size.Width - 3 : bottomOrTop.Size.Height - 3, Ink), "tick at " + v);
			}
			Rectangle zero = TestChart.Bounds(bitmap, labelAt(0, label.Width / 2), Ink), hundred = TestChart.Bounds(bitmap, labelAt(100, label.Width / 2), Ink);
			Assert.True(zero.Width < hundred.Width, zero + " " + hundred);
		}

		/// <summary>
		/// A scatter chart's category axis puts a tick at each X value where the points are, fractions
		/// included, and gives the grid those pixels; the value of a category whose label is hidden keeps
		/// its tick but has no label.
		/// </summary>
		[Fact]
		public void ScatterAxisTicksSitAtTheExactXValues()
		{
			ChartSettings chart = TestChart.New(ChartType.ScatterXY);
			double[] xs = { 0.2, 0.5, 0.9 };
			ArrayDataSource data = TestChart.Data(new double[,] { { xs[0], 10 }, { xs[1], 30 }, { xs[2], 15 } });
			// The axis reads the chart's data, whose setter needs a control; its field is set as the setter sets it.
			typeof(ChartSettings).GetField("m_oData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chart, data);
			ChartDataModel layer = TestChart.Layer(chart, data);
			chart.CategoryList[1].ShowLabel = false;
			// An X range of 0..1, set as PlotAreaLayout sets it.
			chart.ChartSpecific.ScatterXY.CalcMin = 0;
			chart.ChartSpecific.ScatterXY.CalcMax = 1;
			chart.ChartSpecific.ScatterXY.XScale = 1;
			HorizontalAxisRenderer axis = new HorizontalAxisRenderer(chart.CategoryList, 3, 0, layer.CategoryList.LabelList, chart);
			axis.Size = new Size(300, axis.Size.Height);

			Bitmap bitmap = TestChart.Draw(axis, axis.Size);

			int labels = axis.Size.Height - axis.MaxLabelSize.Height - 2;
			for (int c = 0; c < 3; c++)
			{
				int x = (int)Math.Round(xs[c] * 300);
				Assert.Equal(x, axis.CustomTicksX[c]);
				Assert.True(Ink(bitmap.GetPixel(x, 2)), "tick at " + xs[c]);
				Rectangle label = TestChart.Bounds(bitmap, Rectangle.FromLTRB(x - 12, labels, x + 12, axis.Size.Height), Ink);
				Assert.True(c == 1 ? label.IsEmpty : label.Width > 4 && Math.Abs(label.Left + label.Right - 2 * x) < 6, xs[c] + " " + label);
			}
		}
	}
}
