/*
 * Checks the chart control's license when the region is built and turns a failed check into an
 * exception. The license's UserData can carry an edition code that limits which chart types may be
 * used. Preprocess and Postprocess then reject any model whose chart type is outside that set. In
 * evaluation mode, Prepare draws a notice in a two-by-two grid over the chart area, once in each
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cylarel.Chart.CF.Layout;
using Cylarel.Chart.CF.Licensing;
/// <summary>
/// Holds the allowed chart type names found by the constructor, and the size used to lay out the
/// evaluation notice.
/// </summary>
internal sealed class LicenseEnforcer : ChartRegion
{
  private System.Drawing.Size m_Size;
  private ChartSettings chartSettings;
  /// <summary>
  /// Chart type names act as both key and value. An empty dictionary means every chart type is
  /// allowed.
  /// </summary>
  private System.Collections.Generic.Dictionary<string, string> allowedChartTypes = new System.Collections.Generic.Dictionary<string, string>();
  public LicenseEnforcer(ChartSettings settings, System.Drawing.Size size)
  {
    chartSettings = settings;
    m_Size = size;
    LicenseManager license = chartSettings.ChartControl.License;
    // The message adds the failing validator only when a license object exists.
    if (license == null || !license.IsValid)
      throw new System.Exception(ResourceStrings.PublicKeyValidationExceptionMessage + (license == null ? string.Empty : license.InvalidValidator.ToString()));
    if (!string.IsNullOrEmpty(license.UserData)) {
      // UserData needs at least four characters, and the first pair must equal the second. For
      // example, "ABAB" passes and its edition code is "AB".
      if (license.UserData.Substring(0, 2) == license.UserData.Substring(2, 2)) {
        string chartTypes = "";
        string editionCode = license.UserData.Substring(2, 2);
        if (editionCode == ResourceStrings.GanttEditionCode)
          chartTypes = ResourceStrings.ValidChartTypesForGantt;
        else if (editionCode == ResourceStrings.OhlcEditionCode)
          chartTypes = ResourceStrings.ValidChartTypesForOHLC;
        // An edition code that matches neither known edition leaves the dictionary empty, so no
        // chart type is restricted.
        if (chartTypes != "")
        {
          // Entries are split on commas and are not trimmed, so each one must match
          // ChartType.ToString() exactly. A name listed twice is simply overwritten.
          string[] typeNames = chartTypes.Split(new char[]{','});
          foreach (string typeName in typeNames)
            allowedChartTypes[typeName] = typeName;
        }
      }
      else
        throw new System.Exception(ResourceStrings.UserDataValidationExceptionMessage + license.UserData);
    }
    else if (!license.IsEvaluation)
      throw new System.Exception(ResourceStrings.ProductIsNotLicensedMessage + license.UnlockKey);
  }
  public void Preprocess(ChartDataModel model)
  {
    if (allowedChartTypes.Count > 0 && !allowedChartTypes.ContainsKey(model.ChartType.ToString())) {
      string message = string.Format(ResourceStrings.ProductEvaluationLockedFor, model.ChartType.ToString());
      throw new System.ArgumentOutOfRangeException(ResourceStrings.PreprocessChartTypeParameterName, message);
    }
  }
  public void Postprocess(ChartDataModel model)
  {
    // Runs the same test as Preprocess, but reports the expired message under a different
    // parameter name.
    if (allowedChartTypes.Count > 0 && !allowedChartTypes.ContainsKey(model.ChartType.ToString())) {
      string message = string.Format(ResourceStrings.ProductEvaluationExpiredFor, model.ChartType.ToString());
      throw new System.ArgumentOutOfRangeException(ResourceStrings.PostprocessChartTypeParameterName, message);
    }
  }
  public override void Prepare()
  {
    LicenseManager license = chartSettings.ChartControl.License;
    if (license.IsEvaluation && Graphics != null)
    {
      string text = ResourceStrings.EvaluationModeMessage;
      System.Drawing.Font font = new System.Drawing.Font(ResourceStrings.EvaluationFont, 8f, FontStyle.Bold);
      Graphics.MeasureString(text, font);
      int columns = 2;
      int rows = 2;
      // Integer division sets the cell size. For example, a 301 by 201 size gives cells of 150 by
      // 100.
      System.Drawing.RectangleF cell = new System.Drawing.RectangleF(0, 0, (float) (m_Size.Width / columns), (float) (m_Size.Height / rows));
      System.Drawing.StringFormat format = new System.Drawing.StringFormat();
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.LightGray);
      for (int row = 0; row < rows; row++)
        for (int column = 0; column < columns; column++) {
          // Y is reset to the top of each cell before its lines are stacked.
          cell.Y = row * cell.Height; cell.X = column * cell.Width;
          string[] lines = text.Split(new char[]{'\n'});
          foreach (string line in lines)
          {
            System.Drawing.SizeF lineSize = Graphics.MeasureString(line, font);
            // Y moves down before each draw, so with 13-pixel lines the first line sits 13 below
            // the cell top and the second sits 26 below.
            cell.Y += lineSize.Height;
            System.Drawing.RectangleF target = ShiftRectangle(cell);
            Graphics.DrawString(line, font, brush, target, format);
          }
        }
      format.Dispose(); brush.Dispose();
      font.Dispose();
    }
  }
}
