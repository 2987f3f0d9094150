using System.Drawing;
using Cylarel.Chart.CF;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ColorConverterTests
	{
		[Fact]
		public void NamedAndArgbColorsRoundTrip()
		{
			Assert.Equal("Red", ColorConverter.ColorToString(Color.Red));
			Assert.Equal(Color.Red, ColorConverter.GetColor("Red", Color.Empty));

			Color translucent = Color.FromArgb(0x80, 0x10, 0x20, 0x30);
			string text = ColorConverter.ColorToString(translucent);
			Assert.Equal("#80102030", text);
			Assert.Equal(translucent.ToArgb(), ColorConverter.GetColor(text, Color.Empty).ToArgb());
		}

		[Fact]
		public void SixDigitsAreMadeOpaque()
		{
			Assert.Equal(unchecked((int)0xFFFF7F00), ColorConverter.GetColor("#FF7F00", Color.Empty).ToArgb());
		}

		[Fact]
		public void UnreadableTextGivesTheDefault()
		{
			Assert.Equal(Color.Olive, ColorConverter.GetColor("#XYZ", Color.Olive));
			Assert.Equal(Color.Olive, ColorConverter.GetColor("NoSuchColor", Color.Olive));
			Assert.Equal(Color.Olive, ColorConverter.GetColor("", Color.Olive));
		}
	}
}
