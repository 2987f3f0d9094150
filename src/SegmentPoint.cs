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
