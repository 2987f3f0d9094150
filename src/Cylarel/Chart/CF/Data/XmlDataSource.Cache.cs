using System;
using System.Globalization;
using System.Xml;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Data
{
	public partial class XmlDataSource
	{
        /// <summary>
        /// Reads the values matrix. Each child element of the matrix is one category, in order.
        /// Its child element named after the category dimension holds the category name; every
        /// other child element is one series, in order: its element name is the series name and
        /// its text the value. A "title" attribute on either gives its title. For example, with
        /// the category dimension "Quarter":
        /// <code>
        /// &lt;Sales&gt;
        ///   &lt;Row&gt;&lt;Quarter title="First quarter"&gt;Q1&lt;/Quarter&gt;&lt;North&gt;10&lt;/North&gt;&lt;South&gt;12.5&lt;/South&gt;&lt;/Row&gt;
        ///   &lt;Row&gt;&lt;Quarter&gt;Q2&lt;/Quarter&gt;&lt;North&gt;14&lt;/North&gt;&lt;South&gt;9&lt;/South&gt;&lt;/Row&gt;
        /// &lt;/Sales&gt;
        /// </code>
        /// Values are read in the invariant culture; a missing or unreadable value is NaN.
        /// Series names and titles are taken from the first category.
        /// </summary>
        public void UpdateCache()
        {
            this.m_Data = new double[m_CategoryCount, m_SeriesCount];
            this.m_daData = new DataPoint[m_CategoryCount, m_SeriesCount];
            this.m_oCategoryNames.Clear();
            this.m_oCategoryTitles.Clear();
            this.m_oSeriesNames.Clear();
            this.m_oSeriesTitles.Clear();

            int iCategory = 0;
            foreach (XmlNode oRow in this.m_MatrixElt.ChildNodes)
            {
                if (!(oRow is XmlElement) || iCategory >= m_CategoryCount)
                    continue;
                int iSeries = 0;
                string sName = null, sTitle = null;
                foreach (XmlNode oCell in oRow.ChildNodes)
                {
                    XmlElement oElt = oCell as XmlElement;
                    if (oElt == null)
                        continue;
                    if (oElt.LocalName == this.m_CategoryDimensionName)
                    {
                        sName = oElt.InnerText;
                        sTitle = oElt.GetAttribute("title");
                    }
                    else if (iSeries < m_SeriesCount)
                    {
                        double dValue;
                        if (!double.TryParse(oElt.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                            dValue = double.NaN;
                        this.m_Data[iCategory, iSeries] = dValue;
                        if (iCategory == 0)
                        {
                            this.m_oSeriesNames.Add(oElt.LocalName);
                            this.m_oSeriesTitles.Add(oElt.GetAttribute("title"));
                        }
                        iSeries++;
                    }
                }
                for (; iSeries < m_SeriesCount; iSeries++)
                    this.m_Data[iCategory, iSeries] = double.NaN;
                this.m_oCategoryNames.Add(sName);
                this.m_oCategoryTitles.Add(sTitle);
                iCategory++;
            }
            for (; iCategory < m_CategoryCount; iCategory++)
                for (int iSeries = 0; iSeries < m_SeriesCount; iSeries++)
                    this.m_Data[iCategory, iSeries] = double.NaN;
        }
	}
}
