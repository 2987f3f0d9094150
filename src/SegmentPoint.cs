using System;
using System.Drawing;
using System.Xml.XPath;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// One plotted value; a null Point means the value has no screen position, which marks a break in
/// the line.
/// </summary>
internal class SegmentPoint
{
    private double m_dValue;
    private Series m_oSeries;
    private Category m_oCategory;
    private bool m_bShowDataPoint;
    private Point? m_oPoint;

    /// <summary>
    /// Constructs a new instance of point for line chart
    /// </summary>
    /// <param name="aiXCoord">X coordinate</param>
    /// <param name="afYElevation">Y elevation</param>
    /// <param name="aoCategory">Category</param>
    /// <param name="aoSeries">Series</param>
    /// <param name="aoLayer">Layer</param>
    /// <param name="aoSize">Size of the available area</param>
    public SegmentPoint(int aiXCoord, float afYElevation,
      Category aoCategory, Series aoSeries, ChartDataModel aoLayer, System.Drawing.Size aoSize)
    {
        // Without both a category and a series, the value is 0 rather than read from the
        // layer.
        if (aoCategory != null && aoSeries != null)
            m_dValue = aoLayer[aoCategory, aoSeries];
        else
            m_dValue = 0;
        m_oSeries = aoSeries;
        m_oCategory = aoCategory;
        // A NaN value leaves Point null and ShowDataPoint false, so callers must check Point
        // before use.
        if (!Double.IsNaN(m_dValue))
        {
            // The value axis keeps a negative minimum in NegativeMin and leaves CalcMin at 0 then,
            // so the lowest axis value is taken from NegativeMin when it is set.
            double ldMin = aoLayer.ValueAxis.IsNegativeMinSet ? aoLayer.ValueAxis.NegativeMin : aoLayer.ValueAxis.CalcMin;
            // Markers are shown only for values within the computed axis range; points outside
            // it are still placed but not marked.
            m_bShowDataPoint = m_dValue <= aoLayer.ValueAxis.CalcMax && m_dValue >= ldMin;
            // Maps the value onto the height and offsets it by the elevation. The two Height
            // terms cancel, so the result is elevation - (value - min)*height/scale. With min
            // 0, scale 100, height 200, value 50 and elevation 200, Y is 100. Fractions are
            // truncated by the int cast.
            float lfYCoord = (float)(aoSize.Height - (m_dValue - ldMin) * aoSize.Height / aoLayer.Scale
              - aoSize.Height + afYElevation);
            m_oPoint = new Point(aiXCoord, (int)lfYCoord);
        }
    }

    public Series Series
    {
		get
		{
			return this.m_oSeries;
		}
    }

    public Category Category
    {
        get
        {
            return this.m_oCategory;
        }
    }

    public Point? Point
    {
        get
        {
            return this.m_oPoint;
        }
    }

    public double Value
    {
        get
        {
            return this.m_dValue;
        }
    }

    public bool ShowDataPoint
    {
        get {
			return this.m_bShowDataPoint;
        }
    }
}
