// Stand-in for the .NET Compact Framework assembly Microsoft.WindowsCE.Forms, with only what this
// project uses: the LogFont enumerations that RotatedText sets. The values are the Win32 GDI ones.

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>Font weight (the LOGFONT lfWeight values); 32 bits wide like lfWeight.</summary>
	public enum LogFontWeight : int
	{
		/// <summary>FW_NORMAL.</summary>
		Normal = 400,
		/// <summary>FW_BOLD.</summary>
		Bold = 700
	}

	/// <summary>Character set (lfCharSet); one byte wide.</summary>
	public enum LogFontCharSet : byte
	{
		/// <summary>DEFAULT_CHARSET.</summary>
		Default = 1
	}

	/// <summary>Output precision (lfOutPrecision); one byte wide.</summary>
	public enum LogFontPrecision : byte
	{
		/// <summary>OUT_DEFAULT_PRECIS.</summary>
		Default = 0
	}

	/// <summary>Clipping precision (lfClipPrecision); one byte wide.</summary>
	public enum LogFontClipPrecision : byte
	{
		/// <summary>CLIP_DEFAULT_PRECIS.</summary>
		Default = 0
	}

	/// <summary>Output quality (lfQuality); one byte wide.</summary>
	public enum LogFontQuality : byte
	{
		/// <summary>CLEARTYPE_QUALITY.</summary>
		ClearType = 5
	}

	/// <summary>Pitch and family (lfPitchAndFamily); one byte wide.</summary>
	public enum LogFontPitchAndFamily : byte
	{
		/// <summary>DEFAULT_PITCH | FF_DONTCARE.</summary>
		Default = 0
	}
}
