/*
 * Acts as the root settings node of the chart layout. It registers a ChartType property, which
 * defaults to Column, and eleven named child components, and typed accessors fetch each child back
 * by its lookup name. Assigning a data source moves the DataChanged subscription to the new source
 * and rebuilds the category and series dimensions while layout is suspended. Each later data
 * change recalculates every category and series scale and then reports a layout change.
 */
using System.Drawing;
using Cylarel.Chart.CF.Data;
namespace Cylarel.Chart.CF.Layout
{
	public class ChartSettings : RectangularArea
	{
		private IChartDataSource m_oData;
		/// <summary>
		/// Children are registered in the constructor, so every accessor below can find its child
		/// once construction has finished.
		/// </summary>
		public ChartSettings(BaseLayoutComponent parent)
      : base(parent, ResourceStrings.ChartSettingsChildSectionName)
		{
			RegisterProperty(ResourceStrings.ChartTypePropertyName, typeof(ChartType), ChartType.Column);
			RegisterChild(ResourceStrings.LocationChildTypeName, new Location(this, ResourceStrings.LocationChildName));
			RegisterChild(ResourceStrings.ChartSizeChildTypeName, new ChartSize(this, ResourceStrings.ChartSizeChildName));
			RegisterChild(ResourceStrings.CategoryListChildTypeName, new CategoryList(this));
			RegisterChild(ResourceStrings.SeriesListChildTypeName, new SeriesList(this));
			RegisterChild(ResourceStrings.ValueAxisListChildTypeName, new ValueAxisList(this));
			RegisterChild(ResourceStrings.LegendChildTypeName, new Legend(this));
			RegisterChild(ResourceStrings.RectangularAreaChildTypeName, new RectangularArea(this, ResourceStrings.PlotAreaChildName));
			RegisterChild(ResourceStrings.ReferenceGridChildTypeName, new ReferenceGrid(this));
			RegisterChild(ResourceStrings.ElementChildTypeName, new Element(this));
			RegisterChild(ResourceStrings.ChartSpecificChildTypeName, new ChartSpecific(this));
      RegisterChild(ResourceStrings.AnnotationListChildTypeName, new AnnotationList(this));
		}
		public ChartType ChartType
		{
			get
			{
				return (ChartType)GetValue(ResourceStrings.ChartTypePropertyTypeName);
			}
			set
			{
				// Setting Default is ignored without error, so the previous type stays.
				if (value != ChartType.Default)
					SetValue(ResourceStrings.ChartTypePropertyChangedName, value);
			}
		}
		public Location Location
		{
			get { return (Location)GetChild(ResourceStrings.LocationChildLookupName); }
		}
		public ChartSize Size
		{
			get { return (ChartSize)GetChild(ResourceStrings.ChartSizeChildLookupName); }
		}
		public CategoryList CategoryList
		{
			get { return (CategoryList)GetChild(ResourceStrings.CategoryListChildLookupName); }
		}
		public SeriesList SeriesList
		{
			get { return (SeriesList)GetChild(ResourceStrings.SeriesListChildLookupName); }
		}
		public ValueAxisList ValueAxisList
		{
			get { return (ValueAxisList)GetChild(ResourceStrings.ValueAxisListChildLookupName); }
		}
		public Legend Legend
		{
			get { return (Legend)GetChild(ResourceStrings.LegendChildLookupName); }
		}
		public RectangularArea PlotArea
		{
			get { return (RectangularArea)GetChild(ResourceStrings.PlotAreaChildLookupName); }
		}
		public ReferenceGrid ReferenceGrid
		{
			get { return (ReferenceGrid)GetChild(ResourceStrings.ReferenceGridChildLookupName); }
		}
		public Element Element
		{
			get { return (Element)GetChild(ResourceStrings.ElementChildLookupName); }
		}
		public ChartSpecific ChartSpecific
		{
			get { return (ChartSpecific)GetChild(ResourceStrings.ChartSpecificChildLookupName); }
		}
    public AnnotationList AnnotationList
    {
      get { return (AnnotationList)GetChild(ResourceStrings.AnnotationListChildLookupName); }
    }
		public IChartDataSource Data
		{
			get { return m_oData; }
			set
			{
				// Detaching from the old source stops it from calling this instance. Reassigning
				// the same source therefore still leaves exactly one handler. Assigning null only
				// detaches and keeps the existing dimensions.
				if (m_oData != null) m_oData.DataChanged -= new DataChangedEventHandler(OnDataChanged);
				m_oData = value;
				if (m_oData != null)
				{
					m_oData.DataChanged += new DataChangedEventHandler(OnDataChanged);
					// The earlier suspension state is saved so that layout is resumed here only if
					// this setter was the one that suspended it.
					bool isSuspended = ChartControl.LayoutSuspended;
					ChartControl.SuspendChartLayout();
					CategoryList.CreateDimensionsFromData(m_oData);
					SeriesList.CreateDimensionsFromData(m_oData);
					if (!isSuspended) ChartControl.ResumeChartLayout(false);
				}
			}
		}
		private void OnDataChanged(object sender, DataChangedEventArgs e)
		{
			// Scales are recalculated before the layout change is raised, so listeners see values
			// that match the new data.
			foreach (Category category in CategoryList)
				category.CalculateScale(e.DataSource);
			foreach (Series series in SeriesList)
				series.CalculateScale(e.DataSource);
			// The data source is passed as both of the last two arguments.
			OnLayoutChanged(ResourceStrings.DataSourceChildSetChanged, e.DataSource, e.DataSource);
		}
	}
}
