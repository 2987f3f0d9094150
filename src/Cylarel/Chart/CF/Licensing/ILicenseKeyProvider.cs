/*
 * Declares the read-only settings a license check draws on: key, parameters, file name, check
 * bypasses, key store choice and an embedded license assembly.
 */
using System.Reflection;

namespace Cylarel.Chart.CF.Licensing
{
	public interface ILicenseKeyProvider
	{
		string LicenseParameters { get; }
		string LicenseKey { get; }
		string LicenseFileName { get; }
		bool BypassExpirationCheck { get; }
		bool UseMachineKeyStore { get; }
		int ServiceIndex { get; }
		bool EmbeddedOnly{get;}
		bool BypassSignatureForEmbedded{get;}
		Assembly EmbeddedLicenseAssembly{get;}
	}
}
