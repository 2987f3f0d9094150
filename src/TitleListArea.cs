using Cylarel.Chart.CF.Layout;

/// <summary>
/// Area that stacks the titles of a title list vertically.
/// </summary>
class TitleListArea : SizedArea
{
	private TitleList m_oTitleList = null;

	public TitleListArea( TitleList list, System.Drawing.Size size )
		: base( null, size )
	{
		int h = 0;

		m_oTitleList = list;

		SizedArea t;
		foreach ( FormattedData data in list )
		{
			// Each title is measured at the full width, and the area's height is the sum of the
			// title heights.
			t = (SizedArea) AppendChild( new RotatedText( data, size ) );
			h += t.Size.Height;
		}
		Size = new System.Drawing.Size( size.Width, h );
	}

	public override void Prepare()
	{
		int y = 0;
		// Titles are stacked top down in enumeration order, each placed right below the previous
		// one.
		foreach ( SizedArea c in m_dctChildren.Keys )
			if ( c is RotatedText )
			{
				AppendChild( c );
				System.Drawing.Point p = new System.Drawing.Point( 0, y );
				c.Draw( p );
				y += c.Size.Height;
			}
		// Setting this flag marks the area as laid out.
		m_bIsReady = true;
	}
}
