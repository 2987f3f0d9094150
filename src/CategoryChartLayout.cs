using System;
using System.Drawing;
using Cylarel.Chart.CF.Layout;

/// <summary>
/// Lays out charts that draw one figure per category (pie, doughnut, funnel and pyramid) in a grid.
/// </summary>
class CategoryChartLayout : PlotAreaLayout
{
	public CategoryChartLayout()
	{
	}

	public override void Prepare()
	{
		base.Prepare();
		int categoryCount = m_oChart.CategoryList.Count;
		// The cells form a near-square grid; 5 categories give 3 columns and 2 rows.
		int columns = Convert.ToInt32( Math.Ceiling( Math.Sqrt( categoryCount ) ) );

		foreach ( ChartDataModel layer in m_oLayerList )
		{
			Size cellSize = new Size( (int)( (double)m_Size.Width / columns ), (int)( m_Size.Height / Math.Ceiling( (double)categoryCount / columns ) ) );

			// stacked pies are drawn as nested rings
			double diameter = Math.Min( m_Size.Width, m_Size.Height );
			// For stacked pies the diameter is shared between the rings plus one extra share; with 300
			// pixels and 2 categories each ring is 100 pixels wide.
			double ringWidth = diameter / ( m_oChart.CategoryList.Count + 1 );
			int ringStep = (int)ringWidth;
			int ringOffset = (int)( ringWidth / 2 );
			// These values start again for each layer, so a layer after a PieStacked one gets whole
			// cells and a second PieStacked layer starts from the whole square.
			Size stackedSize = new Size( m_Size.Width, m_Size.Height );
			Point stackedLocation = new Point( 0, 0 );

			int row = 0;
			int index = 0;
			while ( index < m_oChart.CategoryList.Count )
			{
				for ( int column = 0; column < columns && index < m_oChart.CategoryList.Count; index++, column++ )
				{
					Point location;
					if ( layer.ChartType == ChartType.PieStacked )
					{
						// A stacked pie uses the shrinking square instead of a grid cell.
						cellSize = stackedSize;
						location = stackedLocation;
					}
					else
						location = new Point( column * cellSize.Width, row * cellSize.Height );

					Category category = m_oChart.CategoryList[index];
					SingleCategoryRenderer builder = null;
					switch ( layer.ChartType )
					{
						case ChartType.Doughnut:
							builder = new DoughnutRenderer( m_oChart, cellSize, layer, category );
							break;
						case ChartType.Funnel:
							builder = new FunnelRenderer( m_oChart, cellSize, layer, category );
							break;
						case ChartType.Pie:
						case ChartType.PieStacked:
							PieRenderer pie = new PieRenderer( m_oChart, cellSize, layer, category );
							if ( layer.ChartType == ChartType.PieStacked )
								pie.InnerRadius = ( diameter - ringWidth ) / 2;
							builder = pie;
							break;
						case ChartType.Pyramid:
							builder = new PyramidRenderer( m_oChart, cellSize, layer, category );
							break;
					}
					if ( builder != null )
					{
						AppendChild( builder );
						builder.Draw( location );
					}
					if ( layer.ChartType == ChartType.PieStacked )
					{
						// Each ring makes the box one ring width smaller and moves it half a ring
						// width inwards, so the rings stay centred.
						stackedSize = new Size( stackedSize.Width - ringStep, stackedSize.Height - ringStep );
						stackedLocation = new Point( stackedLocation.X + ringOffset, stackedLocation.Y + ringOffset );
						diameter -= ringWidth;
					}
				}
				row++;
			}
			Decorator.Postprocess( layer );
		}
	}
}
