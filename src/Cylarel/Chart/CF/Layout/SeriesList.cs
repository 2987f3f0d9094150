
namespace Cylarel.Chart.CF.Layout
{
	/// <summary>
	/// Represents the list of series.
	/// </summary>
	public class SeriesList:DimensionList
	{
		/// <summary>
		/// Initializes an instance of this class with specified parameters.
		/// </summary>
		/// <param name="owner"></param>
		public SeriesList( BaseLayoutComponent owner )
			:base( owner, DimensionDirection.Series )
		{
		}

		/// <summary>
		/// Gets an element at the specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public new Series this[int index]
		{
			get
			{
				// The cast throws if the base list holds an element that is not a Series.
				return (Series) base[index];
			}
		}

	}
}
