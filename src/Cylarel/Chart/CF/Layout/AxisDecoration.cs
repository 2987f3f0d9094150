/*
 * Base for axis-like layout components. It registers an axis color (black) and thickness (1) as
 * stored properties, plus four children: a major and a minor tick mark, a title and a label. Typed
 * properties read and write these through the component's property and child registries, casting
 * to the type each key was registered with.
 */
using System;

using System.Drawing;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Layout
{
	public abstract class AxisDecoration : BaseLayoutComponent
	{
		public AxisDecoration(BaseLayoutComponent oParent) : base(oParent)
		{
			RegisterProperty(ResourceStrings.axis_color, typeof(Color), Color.Black);
			RegisterProperty(ResourceStrings.axis_thickness, typeof(Int32), 1);

			// Each tick mark is built with its own element name, so the two children stay apart
			// both under their keys and when written out.
			RegisterChild(ResourceStrings.major_tick, new TickMark(this, ResourceStrings.major_tick));
			RegisterChild(ResourceStrings.minor_tick, new TickMark(this, ResourceStrings.minor_tick));

			RegisterChild(ResourceStrings.axis_title, new FormattedData(this, ResourceStrings.axis_title));
			RegisterChild(ResourceStrings.axis_label, new Label(this));
		}


		public Color Color
		{
			get { return (Color)GetValue(ResourceStrings.axis_color); }
			set { SetValue(ResourceStrings.axis_color, value); }
		}

		public int Thickness
		{
			get { return (int)GetValue(ResourceStrings.axis_thickness); }
			set { SetValue(ResourceStrings.axis_thickness, value); }
		}

		public TickMark MajorTick
		{
			get { return (TickMark)GetChild(ResourceStrings.major_tick); }
		}

		public TickMark MinorTick
		{
			get { return (TickMark)GetChild(ResourceStrings.minor_tick); }
		}

		public FormattedData Title
		{
			get { return (FormattedData)GetChild(ResourceStrings.axis_title); }
		}

		public Label Label
		{
			get { return (Label)GetChild(ResourceStrings.axis_label); }
		}
	}
}
