/*
 * Stacks the titles of a TitleList one under another. The constructor appends a text region for
 * each title and sizes this region from them; Prepare draws each text child at x 0, moving down by
 * its height.
 */
using System.Drawing;

using Cylarel.Chart.CF.Data;
using Cylarel.Chart.CF.Configuration;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Regions
{
	internal class TitlesRegion : RectangularRegion
	{
		private TitleList m_oTitleList;
		
		public TitlesRegion(TitleList aoTitleList, Size aoSize) : base(null, aoSize)
		{
			int iHeight = 0;
			m_oTitleList = aoTitleList;
			foreach (FormattedData oFormattedData in aoTitleList)
			{
				RectangularRegion oTextRegion = ((RectangularRegion)AppendChild(new TextRegion(oFormattedData, aoSize)));
				iHeight += oTextRegion.Size.Height;
			}
			// The height is the sum of the titles' heights, and the width is the one given.
			Size = new Size(aoSize.Width, iHeight);
		}

		#region Methods
		public override void Prepare()
		{
			// drawing part
			int iHeight = 0;
			foreach (RectangularRegion oRegion in m_dctChildren.Keys)
			{
				if (oRegion is TextRegion)
				{
					AppendChild(oRegion);
					Point oPoint = new Point(0, iHeight);
					oRegion.Draw(oPoint);
					iHeight += oRegion.Size.Height;
				}
			}

			m_bIsReady = true;

		}
		#endregion
	}
}
