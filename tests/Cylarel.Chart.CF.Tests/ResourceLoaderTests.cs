using System.IO;
using Cylarel.Chart.CF;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class ResourceLoaderTests
	{
		[Fact]
		public void NumbersParseAndOthersKeepTheDefault()
		{
			Assert.Equal(42, ResourceLoader.GetInteger("42", 7));
			Assert.Equal(7, ResourceLoader.GetInteger("4x2", 7));
			Assert.Equal(-3, ResourceLoader.GetInteger("-3", 7));
			Assert.Equal(2.5, ResourceLoader.GetDouble("2.5", 1.0));
			Assert.Equal(1.0, ResourceLoader.GetDouble("two", 1.0));
			Assert.False(ResourceLoader.IsNumeric("  "));
			// The decimal separator is matched as itself, not as any character.
			Assert.False(ResourceLoader.IsNumeric("4x2"));
			Assert.False(Cylarel.Licensing.ResourceLoader.IsNumeric("4x2"));
		}

		[Fact]
		public void FileStreamComesFromDiskOnlyWhenLocalIsPreferred()
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllText(path, "theme");
				using (Stream stream = ResourceLoader.GetFileStream(path, null, true))
				using (StreamReader reader = new StreamReader(stream))
					Assert.Equal("theme", reader.ReadToEnd());
				Assert.Null(ResourceLoader.GetFileStream(path, null, false));
			}
			finally
			{
				File.Delete(path);
			}
			Assert.Null(ResourceLoader.GetFileStream(path, null, true));
		}

		[Fact]
		public void MissingFileFallsBackToAnEmbeddedResource()
		{
			// The library embeds Cylarel.Chart.CF.ResourcesDescr.resources; a name that ends it matches.
			using (Stream stream = ResourceLoader.GetFileStream("ResourcesDescr.resources", typeof(ResourceLoader).Assembly, true))
				Assert.NotNull(stream);
		}
	}
}
