using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Cylarel.Chart.CF.Layout;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void EverySeriesAxisAndLegendSettingIsKeptAndReported()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			TestChart.SetData(chart, TestChart.Data(new double[1, 1]));
			int atCharts = 0;
			chart.Parent.LayoutChanged += (sender, args) => atCharts++;

			foreach (BaseLayoutComponent component in LayoutWalk.Tree(chart.SeriesList[0], chart.ValueAxisList[0], chart.Legend))
				foreach (PropertyInfo property in LayoutWalk.Settings(component))
				{
					string name = component.GetType().Name + "." + property.Name;
					object value = LayoutWalk.Other(property.PropertyType, property.GetValue(component));
					int atComponent = 0, before = atCharts;
					LayoutChangedEventHandler count = (sender, args) => atComponent++;
					component.LayoutChanged += count;
					property.SetValue(component, value);
					component.LayoutChanged -= count;
					Assert.True(Equals(value, property.GetValue(component)), name);
					Assert.True(atComponent == 1 && atCharts == before + 1, name);
				}
		}

		[Fact]
		public void AValueOfTheWrongTypeIsRefusedWithTheShippedMessage()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			int rows = chart.Legend.Rows;
			ArgumentException ex = Assert.Throws<ArgumentException>(() => chart.Legend.SetValueInternal(ResourceStrings.akj, "three", true));
			Assert.Contains(typeof(string).FullName, ex.Message);
			Assert.Contains(typeof(int).FullName, ex.Message);
			Assert.Equal(rows, chart.Legend.Rows);
		}

		[Fact]
		public void ALabelTakesItsFormatAndIsSavedAsALabel()
		{
			Label label = new Label(TestChart.New(ChartType.Column).Element, "{0:000}");
			label.Data = 7;
			Assert.Equal("007", label.Text);
			Assert.Equal("Label", label.AppendLayoutElementTo(new System.Xml.XmlDocument()).Name);
		}

		[Fact]
		public void CancelBubblingStopsTheChangeAtTheHandler()
		{
			ChartSettings chart = TestChart.New(ChartType.Column);
			bool atChart = false, atCharts = false;
			chart.LayoutChanged += (sender, args) => atChart = true;
			chart.Parent.LayoutChanged += (sender, args) => atCharts = true;
			chart.Legend.LayoutChanged += (sender, args) => args.CancelBubbling = true;

			chart.Legend.Font.Bold = true;
			Assert.False(atChart || atCharts);
			chart.ValueAxisList[0].Max = 5;
			Assert.True(atChart && atCharts);
		}
	}

	/// <summary>Reaches every setting of a layout tree through the public properties.</summary>
	static class LayoutWalk
	{
		static readonly Type[] SettingTypes = { typeof(int), typeof(double), typeof(float), typeof(bool), typeof(string), typeof(Color), typeof(object) };

		/// <summary>The components and every component below them: child properties and list items.</summary>
		public static IEnumerable<BaseLayoutComponent> Tree(params BaseLayoutComponent[] roots)
		{
			foreach (BaseLayoutComponent root in roots)
			{
				yield return root;
				IEnumerable<BaseLayoutComponent> children = root.GetType().GetProperties()
					.Where(p => p.Name != "Parent" && p.GetIndexParameters().Length == 0 && typeof(BaseLayoutComponent).IsAssignableFrom(p.PropertyType))
					.Select(p => (BaseLayoutComponent)p.GetValue(root))
					.Concat(root is IEnumerable ? ((IEnumerable)root).OfType<BaseLayoutComponent>() : Enumerable.Empty<BaseLayoutComponent>());
				foreach (BaseLayoutComponent component in Tree(children.ToArray()))
					yield return component;
			}
		}

		/// <summary>Public read-write properties that hold a setting.</summary>
		public static IEnumerable<PropertyInfo> Settings(BaseLayoutComponent component)
		{
			return component.GetType().GetProperties().Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
				&& p.Name != "IncludeToXml" && (p.PropertyType.IsEnum || SettingTypes.Contains(p.PropertyType)));
		}

		/// <summary>A value of the type that differs from the current one and survives a write and read.</summary>
		public static object Other(Type type, object current)
		{
			if (type.IsEnum)
			{
				Array members = Enum.GetValues(type);
				return members.GetValue((Array.IndexOf(members, current) + 1) % members.Length);
			}
			if (type == typeof(int)) return (int)current + 3;
			if (type == typeof(double)) return double.IsNaN((double)current) ? 3.5 : (double)current + 1.5;
			if (type == typeof(float)) return (float)current + 1.5f;
			if (type == typeof(bool)) return !(bool)current;
			if (type == typeof(Color)) return Equals(current, Color.Olive) ? Color.Teal : Color.Olive;
			return current + "x";
		}
	}
}
