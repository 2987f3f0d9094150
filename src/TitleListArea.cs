/*
 * Builds one RotatedText per title and stacks them top to bottom; the area is as wide as given and
 * as tall as the texts together.
 */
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
		int height = 0;

		m_oTitleList = list;

		SizedArea title;
		foreach ( FormattedData data in list )
		{
			title = (SizedArea) AppendChild( new RotatedText( data, size ) );
			height += title.Size.Height;
		}
		// Two titles 20 and 14 pixels high give a height of 34.
		Size = new System.Drawing.Size( size.Width, height );
	}

	public override void Prepare()
	{
		int y = 0;
		foreach ( SizedArea child in m_dctChildren.Keys )
			if ( child is RotatedText )
			{
				AppendChild( child );
				child.Draw( new System.Drawing.Point( 0, y ) );
				y += child.Size.Height;
			}
		m_bIsReady = true;
	}
}
