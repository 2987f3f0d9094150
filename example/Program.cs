using System;
using System.Windows.Forms;
using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Licensing.ComponentModel;

/// <summary>
/// A form holding one ChartControl with a column chart of three quarters by two regions.
/// </summary>
static class Program
{
	[STAThread]
	static int Main()
	{
		ChartControl chart;
		try
		{
			chart = new ChartControl();
		}
		catch (LicenseException ex)
		{
			Console.Error.WriteLine(ex.Message);
			return 1;
		}

		ChartSettings settings = chart.Charts.CreateChart();
		settings.ChartType = ChartType.Column;
		settings.ValueAxisList.CreateValueAxis();
		settings.Data = new ArrayDataSource(new double[,] { { 12, 8 }, { 15, 11 }, { 9, 14 } }, DataOrientation.CategoryInRow);
		settings.SeriesList[0].Fill.Color = System.Drawing.Color.SteelBlue;
		settings.SeriesList[1].Fill.Color = System.Drawing.Color.Orange;

		Form form = new Form();
		form.Text = "Chart example";
		form.ClientSize = new System.Drawing.Size(320, 240);
		chart.Dock = DockStyle.Fill;
		form.Controls.Add(chart);
		form.Shown += delegate { chart.Draw(); };
		Application.Run(form);
		return 0;
	}
}
