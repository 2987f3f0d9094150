/*
 * A layout component for one category or one series, holding a title, a fill and the scale figures
 * computed from the data. CalculateScale walks the data source along the opposite direction at
 * this dimension's index and stores the total together with the positive and negative sums. The
 * internal properties expose these figures to the rest of the layout code. Index starts at -1, and
 * CalculateScale passes it straight to the data source indexer, so Index is expected to be
 * assigned before that call.
 */
using System;
using Cylarel.Chart.CF.Data;

namespace Cylarel.Chart.CF.Layout
{	
	public class Dimension : BaseLayoutComponent
	{
        protected DimensionDirection m_eDirection;
        protected double m_dTotal;
        protected double m_dAxisHighScale;
        protected double m_dAxisLowScale;
        protected int m_iAxisIndex = -1;

        protected DimensionList m_oDimensionList;

        public Dimension(BaseLayoutComponent parent, DimensionDirection direction)
			: base(parent)
		{
            this.m_eDirection = direction;
            this.RegisterProperty("Title", typeof(System.Object), null);
            this.RegisterChild("Fill", new Fill(this));
		}

        /// <summary>
        /// The element name is the direction enum's name, so categories and series serialize under
        /// different element names.
        /// </summary>
        internal override string XmlElementName
        {
            get { return m_eDirection.ToString(); }
        }

        public object Title
        {
            get { return this.GetValue("Title"); }
            set { this.SetValue("Title", value); }
        }

        public Fill Fill
        {
            get { return (Fill)this.GetChild("Fill"); }
        }

        /// <summary>
        /// Total is the sum of absolute values, HighScale the sum of the positives and LowScale
        /// the sum of the negatives, with NaN counted as 0. Example: 3, -2 and NaN give Total 5,
        /// high 3 and low -2.
        /// </summary>
        public void CalculateScale(IChartDataSource data)
        {
            // A category's values run across all series, and a series' values run across all
            // categories, so the loop length comes from the other direction.
            DimensionDirection eOtherDirection = (this.m_eDirection == DimensionDirection.Category) ?
                DimensionDirection.Series :
                DimensionDirection.Category;

            double dLength = data.GetLength(eOtherDirection);

            // The three sums are reset first, so calling CalculateScale again recomputes them
            // instead of adding to them.
            this.m_dTotal = 0;
            this.m_dAxisHighScale = 0;
            this.m_dAxisLowScale = 0;

            for (int i = 0; i < dLength; i++)
            {
                // The indexer takes the category index first and the series index second. The
                // fixed index therefore goes in the first slot for a category and in the second
                // slot for a series.
                double dValue = (this.m_eDirection == DimensionDirection.Category) ?
                    data[this.m_iAxisIndex, i] : data[i, this.m_iAxisIndex];

                dValue = double.IsNaN(dValue) ? 0 : dValue;

                this.m_dTotal += Math.Abs(dValue);

                // A zero value takes the else branch and adds nothing to the low scale.
                if (dValue > 0) this.m_dAxisHighScale += dValue;
                else this.m_dAxisLowScale += dValue;
            }
        }

        public double Total
        {
            get { return this.m_dTotal; }
            // Other internal code can overwrite the computed total through this setter.
            internal set { this.m_dTotal = value; }
        }

        internal int Index
        {
            get { return this.m_iAxisIndex; }
            set { this.m_iAxisIndex = value; }
        }

        internal DimensionList DimensionList
        {
            get { return this.m_oDimensionList; }
            set { this.m_oDimensionList = value; }
        }

        internal double HighScale
        {
            get { return this.m_dAxisHighScale; }
            set { this.m_dAxisHighScale = value; }
        }

        internal double LowScale
        {
            get { return this.m_dAxisLowScale; }
            set { this.m_dAxisLowScale = value; }
        }
	}
}
