/*
 * Carries the geometry for the shapes that ShapeRenderer draws: each subclass stores one shape's
 * figures and reports a ShapeType, which the renderer factory pairs with that subclass. Adjust
 * lets a renderer trim the geometry for a fill's border before drawing. Only the rectangle and pie
 * versions change anything, and both change the stored values in place.
 */
using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Shapes;

internal abstract class ShapeParameters
{
    private ShapeType m_eType;

    /// <summary>
    /// Called by a renderer before drawing; implementations may mutate the stored geometry.
    /// </summary>
    public abstract void Adjust(Cylarel.Chart.CF.Layout.Fill oFill);

    public ShapeParameters(ShapeType eType)
    {
        m_eType = eType;
    }

    public ShapeType Type
    {
        get { return m_eType; }
    }
}

internal class RectangleShapeParameters : ShapeParameters
{
    /// <summary>
    /// Indexes into the corner array and the indexer; the order runs clockwise on screen from the
    /// top-left corner.
    /// </summary>
    public const int LEFT_TOP = 0;
    public const int RIGHT_TOP = 1;
    public const int RIGHT_BOTTOM = 2;
    public const int LEFT_BOTTOM = 3;

    private Rectangle m_oRectangle;
    /// <summary>
    /// Each Point holds one corner's horizontal and vertical radius; all zero means square corners.
    /// </summary>
    private Point[] m_oaCorners = new Point[4]
                                  {
                                      new Point(0, 0), 
                                      new Point(0, 0), 
                                      new Point(0, 0), 
                                      new Point(0, 0)
                                  };

    public RectangleShapeParameters(Rectangle oRectangle) : base(ShapeType.Rectangle)
    {
        m_oRectangle = oRectangle;
    }

    public RectangleShapeParameters(Rectangle oRectangle, int iRX, int iRY)
        : this(oRectangle)
    {
        // Every corner gets the same radii; Point is a struct, so writing through the array
        // element changes the stored value.
        for (int i = 0; i < m_oaCorners.Length; i++)
        {
            m_oaCorners[i].X = iRX;
            m_oaCorners[i].Y = iRY;
        }
    }

    public Rectangle Rectangle
    {
        get { return m_oRectangle; }
    }

    /// <summary>
    /// True as soon as one corner has both radii non-zero, so radii (5, 0) on every corner still
    /// count as square.
    /// </summary>
    public bool HasRoundedCorner
    {
        get
        {
            bool bRounded = false;

            foreach (Point p in m_oaCorners)
            {
                if (p.X != 0 && p.Y != 0)
                {
                    bRounded = true;
                    break;
                }
            }

            return bRounded;
        }
    }

    public Point this[int index]
    {
        get
        {
            // Only indexes 0 to 3 exist; the returned Point is a copy.
            if (index < 0 || index > 3)
                throw new ArgumentOutOfRangeException(ResourceStrings.ant);

            return m_oaCorners[index];
        }
    }

    public override void Adjust(Cylarel.Chart.CF.Layout.Fill oFill)
    {
        // Example: BorderWidth 3 moves X and Y by 3 / 2 = 1 and reduces Width and Height by 3;
        // each call shrinks the rectangle again.
        m_oRectangle.X += oFill.BorderWidth / 2;
        m_oRectangle.Y += oFill.BorderWidth / 2;
        m_oRectangle.Width -= oFill.BorderWidth;
        m_oRectangle.Height -= oFill.BorderWidth;
    }
}

internal class PieShapeParameters : ShapeParameters
{
    private Point m_oCenter;
    /// <summary>
    /// Radius and InnerRadius share the centre; InnerRadius stays 0 with the four-argument
    /// constructor.
    /// </summary>
    private double m_dRadius;
    private double m_dInnerRadius;
    /// <summary>
    /// Start and End are angles in degrees; the renderer uses End - Start as the sweep.
    /// </summary>
    private double m_dStart;
    private double m_dEnd;

    public PieShapeParameters(Point oCenter, double dRadius, double dStart, double dEnd)
        : base(ShapeType.Pie)
    {
        m_oCenter = oCenter;
        m_dRadius = dRadius;
        m_dStart = dStart;
        m_dEnd = dEnd;
    }

    public PieShapeParameters(Point oCenter, double dRadius, double dInnerRadius, double dStart, double dEnd)
        : this(oCenter, dRadius, dStart, dEnd)
    {
        m_dInnerRadius = dInnerRadius;
    }

    public Point Center
    {
        get { return m_oCenter; }
    }

    public double Radius
    {
        get { return m_dRadius; }
    }

    public double InnerRadius
    {
        get { return m_dInnerRadius; }
    }

    public double Start
    {
        get { return m_dStart; }
    }

    public double End
    {
        get { return m_dEnd; }
    }

    /// <summary>
    /// The centre stays while the radius shrinks by the whole border width; repeated calls keep
    /// shrinking it.
    /// </summary>
    public override void Adjust(Cylarel.Chart.CF.Layout.Fill oFill)
    {
        m_dRadius -= oFill.BorderWidth;
    }
}

internal class TriangleShapeParameters : ShapeParameters
{
    private Rectangle m_oTriangle;
    /// <summary>
    /// Keeps the enum's default value when the one-argument constructor is used.
    /// </summary>
    private ShapeOrientation m_oOrientation;

    public TriangleShapeParameters(Rectangle oTriangle) : base(ShapeType.Triangle)
    {
        m_oTriangle = oTriangle;
    }

    public TriangleShapeParameters(Rectangle oTriangle, ShapeOrientation oOrientation)
        : this(oTriangle)
    {
        m_oOrientation = oOrientation;
    }

    public Rectangle Rectangle
    {
        get { return m_oTriangle; }
    }

    public ShapeOrientation Orientation
    {
        get { return m_oOrientation; }
    }

    /// <summary>
    /// Leaves the triangle unchanged, as the rhomb and trapezium versions do too.
    /// </summary>
    public override void Adjust(Cylarel.Chart.CF.Layout.Fill oFill)
    {
    }
}

internal class RhombShapeParameters : ShapeParameters
{
    private Rectangle m_oRhomb;

    public RhombShapeParameters(Rectangle oRhomb): base(ShapeType.Rhomb)
    {
        m_oRhomb = oRhomb;
    }

    public Rectangle Rectangle
    {
        get { return m_oRhomb; }
    }

    public override void Adjust(Cylarel.Chart.CF.Layout.Fill oFill)
    {
    }
}

internal class TrapeziumShapeParameters : ShapeParameters
{
    private Rectangle m_Rectangle;
    /// <summary>
    /// Length of the shorter parallel side; the renderer centres it within the rectangle's width.
    /// </summary>
    private double m_LowSide;
    /// <summary>
    /// Reverse puts the short side at the bottom instead of the top.
    /// </summary>
    private bool m_Reverse;
    private bool m_ShowTrunk;
    private Rectangle m_oTrunkRect;

    public TrapeziumShapeParameters(Rectangle oRectangle, double dLowSide, bool bReverse, bool bShowTrunk, Rectangle oTrunkRect)
        : base(ShapeType.Trapezium)
    {
        m_Rectangle = oRectangle;
        m_LowSide = dLowSide;
        m_Reverse = bReverse;
        m_ShowTrunk = bShowTrunk;
        m_oTrunkRect = oTrunkRect;
    }

    public Rectangle Rectangle
    {
        get { return m_Rectangle; }
    }

    public double LowSide
    {
        get { return m_LowSide; }
    }

    public bool Reverse
    {
        get { return m_Reverse; }
    }

    public bool ShowTrunk
    {
        get { return m_ShowTrunk; }
    }

    public Rectangle TrunkRect
    {
        get { return m_oTrunkRect; }
    }

    public override void Adjust(Cylarel.Chart.CF.Layout.Fill oFill)
    {
    }
}
