using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Licensing;
using Cylarel.Chart.CF.Licensing.ComponentModel;
using Xunit;

namespace Cylarel.Chart.CF.Tests
{
	public class LicenceTests
	{
		[Fact]
		public void ControlRefusesToStartWithoutALicence()
		{
			LicenseException ex = Assert.Throws<LicenseException>(() => new ChartControl());
			Assert.Equal(typeof(ChartControl), ex.LicensedType);
			// No licence file, embedded licence or registry entry exists, and the message says so.
			Assert.StartsWith(ErrorMessages.REGISTRY_INFO_NOT_FOUND, ex.Message);
		}
	}
}
