using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class DataSourceTests
	{
		/// <summary>Category by series; every source below holds these numbers.</summary>
		static readonly double[,] Values = { { 10, 20 }, { 30, 87 }, { 50, -6 } };

		/// <summary>
		/// Sets the source as a chart's data and checks the layer: titles, each value, and the scale,
		/// where -6..87 over 10 major ticks gives a tick of 10 and so the axis -10..90.
		/// </summary>
		static void AssertLayer(IChartDataSource data, object[] categoryTitles, object[] seriesTitles)
		{
			ChartDataModel layer = TestChart.Layer(TestChart.New(ChartType.Column), data);
			Assert.Equal(categoryTitles, layer.CategoryList.Select(c => c.Title).ToArray());
			Assert.Equal(seriesTitles, layer.SeriesList.Select(s => s.Title).ToArray());
			for (int c = 0; c < 3; c++)
				for (int s = 0; s < 2; s++)
					Assert.Equal(Values[c, s], layer.Data[layer.CategoryList[c], layer.SeriesList[s]].Value);
			Assert.Equal(90, layer.HighScale);
			Assert.Equal(-10, layer.LowScale);
		}

		static DataTable Table(string categoryColumn, string[] dataColumns, params object[][] rows)
		{
			DataTable table = new DataTable();
			table.Columns.Add(categoryColumn, rows[0][0].GetType());
			foreach (string column in dataColumns)
				table.Columns.Add(column, typeof(double));
			foreach (object[] row in rows)
				table.Rows.Add(row);
			return table;
		}

		static List<DataColumn> Columns(DataTable table)
		{
			return table.Columns.Cast<DataColumn>().Skip(1).ToList();
		}

		[Fact]
		public void ArraySourceReachesTheLayer()
		{
			AssertLayer(TestChart.Data(Values), new object[] { 0, 1, 2 }, new object[] { 0, 1 });
		}

		[Fact]
		public void DataTableSourceReachesTheLayerInBothOrientations()
		{
			DataTable rows = Table("Quarter", new[] { "North", "South" },
				new object[] { 1, 10, 20 }, new object[] { 2, 30, 87 }, new object[] { 3, 50, -6 });
			DataTableDataSource byRow = new DataTableDataSource(rows, DataOrientation.CategoryInRow, rows.Columns[0], Columns(rows), "Q{0}");
			AssertLayer(byRow, new object[] { 1, 2, 3 }, new object[] { "North", "South" });
			Assert.Equal("Q2", byRow.GetDimensionName(DimensionDirection.Category, 1));

			DataTable columns = Table("Region", new[] { "Q1", "Q2", "Q3" },
				new object[] { "North", 10, 30, 50 }, new object[] { "South", 20, 87, -6 });
			DataTableDataSource byColumn = new DataTableDataSource(columns, DataOrientation.CategoryInColumn, columns.Columns[0], Columns(columns), null);
			AssertLayer(byColumn, new object[] { "Q1", "Q2", "Q3" }, new object[] { "North", "South" });
			Assert.Equal("South", byColumn.GetDimensionName(DimensionDirection.Series, 1));

			// A DBNull cell reads as NaN and counts as 0 in the scale, so 87 no longer lifts it.
			columns.Rows[1]["Q2"] = DBNull.Value;
			DataTableDataSource withNull = new DataTableDataSource(columns, DataOrientation.CategoryInColumn, columns.Columns[0], Columns(columns), null);
			Assert.True(double.IsNaN(withNull[1, 1]));
			Assert.Equal(50, TestChart.Layer(TestChart.New(ChartType.Column), withNull).HighScale);
		}

		[Fact]
		public void DataViewSourceFollowsTheViewsOrderAndFilter()
		{
			DataTable table = Table("Quarter", new[] { "North", "South" },
				new object[] { 3, 50, -6 }, new object[] { 4, 99, 99 }, new object[] { 1, 10, 20 }, new object[] { 2, 30, 87 });
			DataView view = new DataView(table, "Quarter < 4", "Quarter", DataViewRowState.CurrentRows);
			AssertLayer(new DataViewDataSource(view, DataOrientation.CategoryInRow, table.Columns[0], Columns(table), null),
				new object[] { 1, 2, 3 }, new object[] { "North", "South" });
		}

		[Fact]
		public void RowsAddedAfterConstructionReachTheLayerAndLabelTheirPercentage()
		{
			DataTable table = Table("Quarter", new[] { "North" }, new object[] { 1, 10 }, new object[] { 2, 30 });
			IChartDataSource[] sources =
			{
				new DataTableDataSource(table, DataOrientation.CategoryInRow, table.Columns[0], Columns(table), null),
				new DataViewDataSource(table.DefaultView, DataOrientation.CategoryInRow, table.Columns[0], Columns(table), null),
			};
			table.Rows.Add(3, 60);
			foreach (IChartDataSource source in sources)
			{
				ChartDataModel layer = TestChart.Layer(TestChart.New(ChartType.Column), source);
				DataPoint point = layer.Data[layer.CategoryList[2], layer.SeriesList[0]];
				// {5} is the percentage with its symbol: 60 of a total of 100.
				Assert.Equal("Q3: 60%", point.ToString("Q{0}: {5}", PercentageMode.Total));
			}
		}

		[Fact]
		public void XmlSourceReachesTheLayer()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<Sales>"
				+ "<Row><Quarter title='First quarter'>Q1</Quarter><North>10</North><South title='South region'>20</South></Row>"
				+ "<Row><Quarter>Q2</Quarter><North>30</North><South>87</South></Row>"
				+ "<Row><Quarter>Q3</Quarter><North>50</North><South>-6</South></Row></Sales>");
			XmlDataSource data = new XmlDataSource(document.DocumentElement, "Quarter", 3, 2, true);
			AssertLayer(data, new object[] { "First quarter", "Q2", "Q3" }, new object[] { "North", "South region" });
			Assert.Equal("South", data.GetDimensionName(DimensionDirection.Series, 1));
		}

		[Fact]
		public void IndexesOutOfRangeGiveNaNAndAnEmptyPoint()
		{
			DataTable table = Table("Quarter", new[] { "North" }, new object[] { 1, 10 });
			XmlDocument document = new XmlDocument();
			document.LoadXml("<Sales><Row><Quarter>Q1</Quarter><North>10</North></Row></Sales>");
			IChartDataSource[] sources =
			{
				TestChart.Data(new double[,] { { 10 } }),
				new DataTableDataSource(table, DataOrientation.CategoryInRow, table.Columns[0], Columns(table), null),
				new DataViewDataSource(table.DefaultView, DataOrientation.CategoryInColumn, table.Columns[0], Columns(table), null),
				new XmlDataSource(document.DocumentElement, "Quarter", 1, 1, true),
			};
			Category outside = new Category(null) { Index = 1 };
			Series series = new Series(null) { Index = 0 };
			foreach (IChartDataSource source in sources)
			{
				Assert.Equal(10, source[0, 0]);
				Assert.True(double.IsNaN(source[1, 0]));
				Assert.True(double.IsNaN(source[0, 1]));
				DataPoint point = source[outside, series];
				Assert.Null(point.Object);
				Assert.True(double.IsNaN(point.Value));
			}
		}
	}
}
