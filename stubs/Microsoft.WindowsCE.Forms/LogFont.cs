// Stand-in for the .NET Compact Framework assembly Microsoft.WindowsCE.Forms, with only what this
// project uses (RotatedText describes its font in a LogFont).
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// Managed form of the Win32 LOGFONT structure. The fields are declared in LOGFONT order and the
	/// class has a sequential layout, so it marshals as a LOGFONT and
	/// System.Drawing.Font.FromLogFont(object) accepts it. CharSet.Auto makes FaceName marshal with
	/// the same character size that FromLogFont picks between the A and W entry points; it is written
	/// in full because the CharSet field below hides the enum's name here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogFont
	{
		/// <summary>Height in logical units; a negative value asks for the character height.</summary>
		public int Height;
		/// <summary>Average character width; 0 lets the font mapper choose.</summary>
		public int Width;
		/// <summary>Angle of the text baseline, in tenths of a degree.</summary>
		public int Escapement;
		/// <summary>Angle of each character's baseline, in tenths of a degree.</summary>
		public int Orientation;
		/// <summary>Weight of the font; a 32-bit value like the LONG it stands for.</summary>
		public LogFontWeight Weight;
		/// <summary>Nonzero for an italic font.</summary>
		public byte Italic;
		/// <summary>Nonzero for an underlined font.</summary>
		public byte Underline;
		/// <summary>Nonzero for a struck-out font.</summary>
		public byte StrikeOut;
		/// <summary>Character set.</summary>
		public LogFontCharSet CharSet;
		/// <summary>Output precision.</summary>
		public LogFontPrecision OutPrecision;
		/// <summary>Clipping precision.</summary>
		public LogFontClipPrecision ClipPrecision;
		/// <summary>Output quality.</summary>
		public LogFontQuality Quality;
		/// <summary>Pitch and family.</summary>
		public LogFontPitchAndFamily PitchAndFamily;
		/// <summary>Typeface name, at most 31 characters and the terminating null.</summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string FaceName;
	}
}
