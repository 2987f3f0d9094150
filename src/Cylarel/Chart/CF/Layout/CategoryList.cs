/*
 * Category-axis list that adds a tick alignment setting, right by default, and a typed indexer
 * over the dimensions of its base list.
 */
using System;
using System.Collections.Generic;

namespace Cylarel.Chart.CF.Layout
{
	public class CategoryList : DimensionList
	{
		public CategoryList(BaseLayoutComponent oParent) : base(oParent, DimensionDirection.Category)
		{
			RegisterProperty(ResourceStrings.tick_alignment, typeof(TextAlignment), TextAlignment.Right);
		}

		public Category this[int iIndex]
		{
			get { return (Category)base[iIndex]; }
		}

		#region Properties
		public TextAlignment TickAlignment
		{
			get { return (TextAlignment)GetValue(ResourceStrings.tick_alignment); }
			set { SetValue(ResourceStrings.tick_alignment,  value); }
		}

		/// <summary>
		/// Builds one entry per category in list order: the title, or null when the label is
		/// hidden, so positions stay aligned with category indices.
		/// </summary>
		public List<Object> LabelList
		{
			get
			{
				List<Object> oLabels = new List<Object>();
				foreach (Category oCategory in this)
				{
					if (oCategory.ShowLabel)
						oLabels.Add(oCategory.Title);
					else
						oLabels.Add(null);
				}
				return oLabels;
			}
		}
		#endregion
	}
}
