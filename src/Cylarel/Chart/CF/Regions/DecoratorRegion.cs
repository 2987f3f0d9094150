/*
 * Checks the component license and marks evaluation output. The constructor reads the license from
 * the chart control and throws when it is missing or invalid or has malformed UserData; from the
 * UserData code it builds the set of chart type names allowed. Preprocess and Postprocess throw
 * for a layer whose chart type is outside a non-empty set. Prepare draws a light-gray text
 * watermark when the license is an evaluation one and Graphics is available.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Cylarel.Chart.CF.Licensing;
using Cylarel.Chart.CF.Layout;

namespace Cylarel.Chart.CF.Regions
{
	internal sealed class DecoratorRegion : BaseChartRegion
	{
		private Size m_Size;
		private ChartSettings m_oChart;

		/// <summary>
		/// Used as a set of chart type names, with key and value the same. An empty set puts no
		/// limit on chart types.
		/// </summary>
		private Dictionary<string, string> m_dctAllowedTypes = new Dictionary<string, string>();

		public DecoratorRegion(ChartSettings aoChart, Size aoSize)
		{
			m_oChart = aoChart;
			m_Size = aoSize;

			License oL = m_oChart.ChartControl.License;
			// A missing or invalid license makes the constructor throw; for an invalid one the
			// message includes InvalidValidator.
			if (oL == null || !oL.IsValid)
				throw new Exception("Illegal use of the Cylarel.Chart componenet.\n" + (oL == null ? string.Empty : oL.InvalidValidator.ToString()));
			if (!string.IsNullOrEmpty(oL.UserData))
			{
				// Non-empty UserData must start with the same two characters twice, or
				// construction throws. With fewer than four characters, Substring itself throws
				// ArgumentOutOfRangeException.
				if (oL.UserData.Substring(0, 2) == oL.UserData.Substring(2, 2))
				{
					string sAllowedTypes = "";
					// The repeated code picks the allowed types: PE and PS leave the set empty,
					// while EE and SE fill it from their lists.
					switch (oL.UserData.Substring(2, 2))
					{
						case "PE" :
						case "PS" :
							break;
						case "EE" :
							sAllowedTypes = "Bar,Column,Line,Pie";
							break;
						case "SE" :
							sAllowedTypes = "Area,Area100,AreaStacked,Bar,Bar100,BarStacked,Bubble,Column,Column100,ColumnStacked,Doughnut,Funnel,Line,Pie,PieStacked,Pyramid,StepLine";
							break;
					}

					if (sAllowedTypes != string.Empty)
					{
						string[] asAllowedTypes = sAllowedTypes.Split(new char[] { ',' });
						foreach (string s in asAllowedTypes)
						{
							m_dctAllowedTypes[s] = s;
						}
					}
				}
				else
				{
					throw new Exception("Illegal use of the Cylarel.Chart componenet.\nWrong User Data: " + oL.UserData);
				}
			}
			else if(!oL.IsEvaluation)
			{
				throw new Exception("Illegal use of the Cylarel.Chart componenet.\nEmpty User Data. Unlock Key: " + oL.UnlockKey);
			}
        }

		#region Methods
		public void Preprocess(Layer aoLayer)
		{
			// Compares the layer's chart type name with the set; Postprocess repeats exactly this
			// check.
			if (m_dctAllowedTypes.Count > 0 && !m_dctAllowedTypes.ContainsKey(aoLayer.ChartType.ToString()))
			{
				string s = string.Format("Chart type {0} is not allowed for that license type!", aoLayer.ChartType.ToString());
				throw new ArgumentOutOfRangeException("ChartType", s);				
			}
		}

		public void Postprocess(Layer aoLayer)
		{
			if (m_dctAllowedTypes.Count > 0 && !m_dctAllowedTypes.ContainsKey(aoLayer.ChartType.ToString()))
			{
				string s = string.Format("Chart type {0} is not allowed for that license type!", aoLayer.ChartType.ToString());
				throw new ArgumentOutOfRangeException("ChartType", s);
			}
		}

		public override void Prepare()
		{
            License oL = m_oChart.ChartControl.License;
            if (oL.IsEvaluation && Graphics != null)
            {
                string s = "Cylarel.Chart fo CF\nEvaluation";
                Font oF = new Font("Arial", 8, FontStyle.Bold);
                SizeF rSz = Graphics.MeasureString(s, oF);
                int iH = 2;
                int iV = 2;
                // Splits the region into an iH by iV grid using integer division. A 240 by 160
                // region gives four 120 by 80 cells, and each cell gets one copy of the text.
                RectangleF rcView = new RectangleF(0, 0, m_Size.Width / iH, m_Size.Height / iV);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                SolidBrush sb = new SolidBrush(Color.LightGray);
                for (int j = 0; j < iV; j++)
                {
                    for (int i = 0; i < iH; i++)
                    {
                        rcView.Y = j * rcView.Height;
                        rcView.X = i * rcView.Width;
                        string[] asTB = s.Split(new char[] { '\n' });
                        foreach (string ss in asTB)
                        {
                            SizeF szTB = Graphics.MeasureString(ss, oF);
                            // Each line moves the rectangle down by its own height before it is
                            // drawn, so the two lines stack inside the cell.
                            rcView.Y += szTB.Height;
                            RectangleF rcViewText = ShiftRectangle(rcView);
                            Graphics.DrawString(ss, oF, sb, rcViewText, sf);
                        }
                    }
                }
                sf.Dispose();
                sb.Dispose();
                oF.Dispose();
            }
		}

		#endregion

	}
}
