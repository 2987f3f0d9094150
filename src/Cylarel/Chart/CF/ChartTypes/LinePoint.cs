using System;
using Cylarel.Chart.CF.Regions;
using Cylarel.Chart.CF.Layout;

using System.Drawing;
using Cylarel.Chart.CF.Toolkit;

namespace Cylarel.Chart.CF.ChartTypes
{
    /// <summary>
    /// Represents point for line chart
    /// </summary>
    internal class LinePoint
    {
        #region Declarations
#pragma warning disable IDE1006 // Naming rule violation
        private Point? m_oPoint = null;
        private double m_dValue;
        private Series m_oSeries;
        private Category m_oCategory;
        private bool m_bShowDataPoint;
#pragma warning restore IDE1006
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a new instance of point for line chart
        /// </summary>
        /// <param name="aiXCoord">X coordinate</param>
        /// <param name="afYElevation">Y elevation</param>
        /// <param name="aoCategory">Category</param>
        /// <param name="aoSeries">Series</param>
        /// <param name="aoLayer">Layer</param>
        /// <param name="aoSize">Size of the available area</param>
        public LinePoint(int aiXCoord, float afYElevation,
          Category aoCategory, Series aoSeries, Layer aoLayer, System.Drawing.Size aoSize)
        {
            // Without both a category and a series, the value is 0 rather than read from the
            // layer.
            if (aoCategory != null && aoSeries != null)
                m_dValue = aoLayer[aoCategory, aoSeries];
            else
                m_dValue = 0;
            m_oSeries = aoSeries;
            m_oCategory = aoCategory;
            // A NaN value leaves Point null and ShowDataPoint false, so callers must check Point
            // before use.
            if (!Double.IsNaN(m_dValue))
            {
                // Markers are shown only for values within the computed axis range; points outside
                // it are still placed but not marked.
                m_bShowDataPoint = m_dValue <= aoLayer.ValueAxis.CalcMax && m_dValue >= aoLayer.ValueAxis.CalcMin;
                // Maps the value onto the height and offsets it by the elevation. The two Height
                // terms cancel, so the result is elevation − (value − min)·height/scale. With min
                // 0, scale 100, height 200, value 50 and elevation 200, Y is 100. Fractions are
                // truncated by the int cast.
                float lfYCoord = (float)(aoSize.Height - (m_dValue - aoLayer.ValueAxis.CalcMin) * aoSize.Height / aoLayer.Scale
                  - aoSize.Height + afYElevation);
                m_oPoint = new Point(aiXCoord, (int)lfYCoord);
            }
        }
        #endregion

        #region Read-only accessors
        /// <summary>
        /// Gets the series for which value of the layer is considered
        /// </summary>
        public Series Series
        {
            get
            {
                return m_oSeries;
            }
        }

        /// <summary>
        /// Gets the category for which value of the layer is considered
        /// </summary>
        public Category Category
        {
            get
            {
                return m_oCategory;
            }
        }

        /// <summary>
        /// Gets a location of the value on the canvas
        /// </summary>
        public Point? Point
        {
            get
            {
                return m_oPoint;
            }
        }

        /// <summary>
        /// Gets the value from layer
        /// </summary>
        public double Value
        {
            get
            {
                return m_dValue;
            }
        }

        /// <summary>
        /// Indicates that data point need to be shown
        /// </summary>
        public bool ShowDataPoint
        {
            get
            {
                return m_bShowDataPoint;
            }
        }
        #endregion
    }
}
