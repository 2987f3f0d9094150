/*
 * Defines a value axis whose settings are registered with defaults and read and written by key
 * through the base class. When Min or Max changes, OnPropertyChanged copies the new value into
 * computed fields, and the CalcMin setter splits a minimum into a negative part and a non-negative
 * part. LabelList then builds label values from those computed fields, stepping down from CalcMax.
 */
using System;
using System.Collections.Generic;

namespace Cylarel.Chart.CF.Layout
{
    public class ValueAxis : AxisDecoration
    {
        public const string DEFAULT_AXIS = "DEFAULT";

        // Setting keys, and the child key of the zero line.
        internal const string Name_Str = "Name";
        internal const string Min_Str = "Min";
        internal const string Max_Str = "Max";
        internal const string MajorTicks_Str = "MajorTicks";
        internal const string MinorTicks_Str = "MinorTicks";
        internal const string Orientation_Str = "Orientation";
        internal const string Alignment_Str = "Alignment";
        internal const string ZeroLine_Str = "ZeroLine";

        /// <summary>
        /// Holds the minimum when it is below zero or NaN, and NaN otherwise.
        /// </summary>
        double _minNeg = double.NaN;
        /// <summary>
        /// Holds the minimum when it is zero or more, and 0 otherwise; CalcMin returns this field.
        /// </summary>
        double _minPos = double.NaN;

        public ValueAxis(BaseLayoutComponent owner) : base(owner)
        {
            RegisterProperty(Name_Str, typeof(string), DEFAULT_AXIS);
            // NaN is the default, and it is what IsMinSet and IsMaxSet treat as unset.
            RegisterProperty(Min_Str, typeof(double), double.NaN);
            RegisterProperty(Max_Str, typeof(double), double.NaN);
            RegisterProperty(MajorTicks_Str, typeof(Int32), 10);
            RegisterProperty(MinorTicks_Str, typeof(Int32), 1);
            RegisterProperty(Orientation_Str, typeof(Orientation), Orientation.Vertical);
            RegisterProperty(Alignment_Str, typeof(AxisAlignment), AxisAlignment.Left);

            RegisterChild(ZeroLine_Str, new LineStyle(this, LineStyle.ZERO_LINE_STYLE));
        }

        internal override string XmlElementName { get { return XmlTags.VALUE_AXIS_TAG_CF; } }

        internal override void OnPropertyChanged(SettingChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            switch (e.Property.Name)
            {
                case Max_Str:
                    // Setting Max back to NaN clears IsMaxSet, but CalcMax still takes the NaN.
                    IsMaxSet = !double.IsNaN((double)e.NewValue);
                    CalcMax = (double)e.NewValue;
                    break;
                case Min_Str:
                    IsMinSet = !double.IsNaN((double)e.NewValue);
                    CalcMin = (double)e.NewValue;
                    // This runs after CalcMin has set the flag, so its result is the one that
                    // remains; for a NaN minimum it turns the flag back to false.
                    IsNegativeMinSet = !double.IsNaN(Min) && Min < 0;
                    break;
            }
        }
        public string Name
        {
            get { return (string)GetValue(Name_Str); }
            set { SetValue(Name_Str, value); }
        }
        public double Min
        {
            get { return (double)GetValue(Min_Str); }
            set { SetValue(Min_Str, value); }
        }

        internal double CalcMin
        {
            get { return _minPos; }
            set
            {
                // Written as a negated test so that NaN also takes this branch, because every
                // comparison with NaN is false.
                if (!(value >= 0))
                {
                    _minNeg = value;
                    _minPos = 0;
                    IsNegativeMinSet = true;
                }
                else
                {
                    _minPos = value;
                    _minNeg = double.NaN;
                    IsNegativeMinSet = false;
                }
            }
        }

        public bool IsMinSet { get; internal set; }

        public bool IsNegativeMinSet { get; internal set; }

        internal double NegativeMin
        {
            get { return _minNeg; }
        }

        public double Max
        {
            get { return (double)GetValue(Max_Str); }
            set { SetValue(Max_Str, value); }
        }

        /// <summary>
        /// Only a Max change sets this here, so it stays 0 until then.
        /// </summary>
        internal double CalcMax { get; set; }

        public bool IsMaxSet { get; internal set; }

        public int MajorTicks
        {
            get { return (int)GetValue(MajorTicks_Str); }
            set { SetValue(MajorTicks_Str, value); }
        }

        public int MinorTicks
        {
            get { return (int)GetValue(MinorTicks_Str); }
            set { SetValue(MinorTicks_Str, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(Orientation_Str); }
            set { SetValue(Orientation_Str, value); }
        }

        public AxisAlignment Alignment
        {
            get { return (AxisAlignment)GetValue(Alignment_Str); }
            set { SetValue(Alignment_Str, value); }
        }

        public LineStyle ZeroLine
        {
            get { return (LineStyle)(GetChild(ZeroLine_Str)); }
        }

        public List<object> LabelList
        {
            get
            {
                var labelList = new List<object>();

                // The span runs from CalcMax down to the negative minimum, or down to CalcMin when
                // the minimum is zero or more.
                double absMax = CalcMax - (IsNegativeMinSet ? NegativeMin : CalcMin);
                // For example, CalcMax 100, NegativeMin -50 and MajorTicks 10 give a span of 150
                // and a step of 15.
                double labelStep = absMax / MajorTicks;

                // The loop yields MajorTicks + 1 labels, from CalcMax down to the minimum, in the
                // example 100, 85, and so on down to -50.
                for (int i = 0; i <= MajorTicks; i++)
                {
                    labelList.Add(CalcMax - i * labelStep);
                }

                return labelList;
            }
        }
    }
}
