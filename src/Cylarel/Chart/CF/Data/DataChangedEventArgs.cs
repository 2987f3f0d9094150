/*
 * Event data naming the IChartDataSource whose data changed. It is set in the constructor and is
 * read-only afterwards.
 */
using System;

namespace Cylarel.Chart.CF.Data
{
	public class DataChangedEventArgs : EventArgs
	{
        private IChartDataSource m_oDataSource;
        public DataChangedEventArgs(IChartDataSource dataSource)
        {
            this.m_oDataSource = dataSource;
        }

        public IChartDataSource DataSource
        {
			get { return this.m_oDataSource;  }
        }
	}
}
