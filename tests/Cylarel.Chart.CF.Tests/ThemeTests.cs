using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ThemeTests
	{
		/// <summary>A chart with the dimensions of a 3 by 2 source and one value axis.</summary>
		static ChartSettings NewChart()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			TestChart.SetData(chart, TestChart.Data(new double[3, 2]));
			return chart;
		}

		/// <summary>Writes the layout as ChartControl.GetChartTheme does.</summary>
		static XmlElement Write(ChartSettings chart)
		{
			XmlDocument document = new XmlDocument();
			chart.Parent.AppendLayoutElementTo(document);
			((XmlElement)document.SelectSingleNode(ResourceStrings.fl)).SetAttribute(ResourceStrings.fm, ResourceStrings.fn);
			((XmlElement)document.SelectSingleNode(ResourceStrings.fo)).SetAttribute(ResourceStrings.fp, ResourceStrings.fq);
			return document.DocumentElement;
		}

		/// <summary>Reads a theme into the chart's Charts as ChartControl.LoadTheme does.</summary>
		static void Load(ChartSettings chart, XmlElement element)
		{
			XmlLoadMode mode = element.HasAttribute(ResourceStrings.fh) ? (XmlLoadMode)Enum.Parse(typeof(XmlLoadMode), element.GetAttribute(ResourceStrings.fi), false) : XmlLoadMode.Overload;
			Assert.Equal(ResourceStrings.fj, element.LocalName);
			chart.Parent.ReadPropertiesFrom(element, mode);
		}

		static XmlElement Find(XmlElement theme, string path)
		{
			return (XmlElement)theme.SelectSingleNode(path);
		}

		/// <summary>A series colour, the legend placement, an axis Min and a title's text, changed.</summary>
		static ChartSettings Changed()
		{
			ChartSettings chart = NewChart();
			chart.SeriesList[1].Fill.Color = Color.Olive;
			chart.Legend.Placement = LegendPlacement.BottomCenter;
			chart.ValueAxisList[0].Min = -5;
			((Charts)chart.Parent).ControlLayout.Titles.CreateTitle().Data = "Sales";
			return chart;
		}

		[Fact]
		public void ChangedSettingsComeBackInAFreshChart()
		{
			XmlElement theme = Write(Changed());
			theme.SetAttribute("LoadMode", "Overload");
			Find(theme, "ControlLayout").SetAttribute("LoadMode", "Overload");
			Find(theme, "Chart/Legend").RemoveAttribute("Rows");

			ChartSettings chart = NewChart();
			Charts charts = (Charts)chart.Parent;
			charts.ControlLayout.Titles.CreateTitle();
			chart.Legend.Rows = 4;
			Load(chart, theme);

			Assert.Equal(Color.Olive.ToArgb(), chart.SeriesList[1].Fill.Color.ToArgb());
			Assert.Equal(LegendPlacement.BottomCenter, chart.Legend.Placement);
			Assert.Equal(-5, chart.ValueAxisList[0].Min);
			Assert.True(chart.ValueAxisList[0].IsMinSet);
			Assert.Equal("Sales", charts.ControlLayout.Titles[0].Data);
			Assert.Equal(4, chart.Legend.Rows);
			Assert.Single(charts);
		}

		[Fact]
		public void EveryWrittenSettingIsReadBack()
		{
			ChartSettings source = Changed();
			foreach (BaseLayoutComponent component in LayoutWalk.Tree(source.Parent))
				foreach (PropertyInfo property in LayoutWalk.Settings(component))
					property.SetValue(component, LayoutWalk.Other(property.PropertyType, property.GetValue(component)));

			ChartSettings target = NewChart();
			Load(target, Write(source));

			BaseLayoutComponent[] written = LayoutWalk.Tree(source.Parent).ToArray(), read = LayoutWalk.Tree(target.Parent).ToArray();
			Assert.Equal(written.Length, read.Length);
			for (int i = 0; i < written.Length; i++)
				foreach (PropertyInfo property in LayoutWalk.Settings(written[i]))
				{
					object expected = property.GetValue(written[i]), actual = property.GetValue(read[i]);
					if (expected is Color)
						expected = ((Color)expected).ToArgb();
					if (actual is Color)
						actual = ((Color)actual).ToArgb();
					Assert.True(Equals(expected, actual), written[i].GetType().Name + "." + property.Name + " in " + written[i].XmlElementName);
				}
		}

		[Fact]
		public void LoadModesDecideWhatAbsentAttributesBecome()
		{
			XmlElement theme = Write(Changed());
			Find(theme, "Chart/Legend").RemoveAttribute("Placement");
			Find(theme, "Chart/ValueAxisList/ValueAxis").RemoveAttribute("Min");

			// Override, as GetChartTheme writes it: absent attributes take their defaults.
			ChartSettings chart = Changed();
			Load(chart, theme);
			Assert.Equal(LegendPlacement.None, chart.Legend.Placement);
			Assert.True(double.IsNaN(chart.ValueAxisList[0].Min));
			Assert.Equal(Color.Olive.ToArgb(), chart.SeriesList[1].Fill.Color.ToArgb());

			// A load mode on a child element applies to its subtree only.
			theme.SetAttribute("LoadMode", "Overload");
			Find(theme, "Chart/Legend").SetAttribute("LoadMode", "Override");
			chart = Changed();
			Load(chart, theme);
			Assert.Equal(LegendPlacement.None, chart.Legend.Placement);
			Assert.Equal(-5, chart.ValueAxisList[0].Min);

			// SetDefaults ignores the attributes and resets the subtree.
			Find(theme, "Chart/SeriesList").SetAttribute("LoadMode", "SetDefaults");
			chart = Changed();
			Load(chart, theme);
			Assert.Equal(Color.Transparent.ToArgb(), chart.SeriesList[1].Fill.Color.ToArgb());
			Assert.Null(chart.SeriesList[1].Title);
			Assert.Equal(-5, chart.ValueAxisList[0].Min);
		}

		[Fact]
		public void AnEnumValueThatIsNoMemberNameGivesTheDefault()
		{
			XmlElement theme = Write(Changed());
			theme.SetAttribute("LoadMode", "Overload");
			Find(theme, "Chart/Legend").SetAttribute("Placement", "Sideways");
			ChartSettings chart = Changed();
			Load(chart, theme);
			Assert.Equal(LegendPlacement.None, chart.Legend.Placement);
		}
	}
}
