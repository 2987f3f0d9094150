using System;
using System.Drawing;
using System.Reflection;

namespace Cylarel.Chart.CF
{
	/// <summary>Provides methods that help to convert a color to a string and vice versa.</summary>
	/// <remarks>
	///	<para>This file contains the implementation of the <see cref="ColorConverter"/>
	/// class that provides static functions that help to convert a <see cref="System.Drawing.Color"/> to
	/// a string and vice-versa.</para>
	/// </remarks>
	public class ColorConverter
	{
		/// <summary>
		/// Gets the <see cref="System.Drawing.Color"/> from the value.
		/// </summary>
		/// <remarks>
		/// <para>Valid inputs for this function are the name of any property of the <see cref="System.Drawing.Color"/>
		/// structure. Examples of valid inputs are: Red, Blue, Brown, Fuchsia, etc.</para>
		/// <para>In the other hand, you can use an hexadecimal number preceded by the '#' character. For example:
		/// #FF32B7, #FF7F00, #000032.</para>
		/// </remarks>
		/// <param name="value">Input value for searching.</param>
		/// <param name="initialColor">Initial color.</param>
		/// <returns><paramref name="initialColor"/> if the input color didn't match and, in other case, the color equivalent.</returns>
		public static Color GetColor(string value, Color initialColor)
		{
			Color resultColor = initialColor;

			// A null value throws here; an empty string keeps the initial color.
			if (!value.Equals(string.Empty))
			{
				if (value.StartsWith(ResourceStrings.SharpSign))
				{
					string hexDigits = value.Substring(1);
					try
					{
						// More than six hex digits are read as AARRGGBB; six or fewer are read as
						// RRGGBB and made opaque unless an alpha byte is present. For example,
						// #FF7F00 becomes FFFF7F00.
						if (hexDigits.Length > 6)
						{
							uint argb = uint.Parse(hexDigits, System.Globalization.NumberStyles.HexNumber);
							resultColor = Color.FromArgb((int)argb);
						}
						else
						{
							uint argb = uint.Parse(hexDigits, System.Globalization.NumberStyles.HexNumber);
							if ((argb & 0xFF000000) == 0)
								argb = argb | 0xFF000000;
							resultColor = Color.FromArgb((int)argb);
						}
					}
					catch (Exception)
					{
						// A parse failure keeps the initial color.
					}
				}
				else
				{
					// Matches the name of a static Color property; the match is case-sensitive.
					PropertyInfo[] properties = typeof(Color).GetProperties();
					foreach(PropertyInfo property in properties)
					{
						if (property.Name == value && property.PropertyType == typeof(Color))
						{
							resultColor = (Color)property.GetValue(null, null);
							break;
						}
					}
				}
			}
			return resultColor;
		}

		/// <summary>Converts a color to a <see cref="string"/> value.</summary>
		/// <param name="color">Color to convert.</param>
		/// <returns>The converted color.</returns>
		public static string ColorToString(Color color)
		{
			// Search for a property name
			PropertyInfo[] properties = typeof(Color).GetProperties();

			// A named color is returned by name when it is equal; otherwise the color is written
			// as #AARRGGBB, which GetColor reads back.
			foreach(PropertyInfo property in properties)
				if (property.PropertyType == typeof(Color))
					if (color.Equals((Color)property.GetValue(null, null)))
						return property.Name;
			return ResourceStrings.SharpSign + color.A.ToString(ResourceStrings.LeftZeroHexFormat) +
						 color.R.ToString(ResourceStrings.LeftZeroHexFormat) +
						 color.G.ToString(ResourceStrings.LeftZeroHexFormat) +
						 color.B.ToString(ResourceStrings.LeftZeroHexFormat);
		}
	}
}
