using System;

namespace Cylarel.Chart.CF.Licensing.ComponentModel
{
    /// <summary>
    /// Manage license acquisition and validation.
    /// </summary>
    public sealed class LicenseManager
    {
        public LicenseManager() { }


        /// <summary>
        /// Look for the license type attribute and create the license provider to create a license
        /// <remarks>Normally the chart object had been created as opposed to a designer, so no license can be found</remarks>
        /// </summary>
        /// <param name="aoLicensedType">Type of object to be licensed</param>
        /// <param name="aoInstance">Instance of the licensed type</param>
        /// <returns>License of the corresponding object</returns>
        public static License Validate(Type aoLicensedType, object aoInstance)
        {
            LicenseProvider oLicenseProvider = null;

            // Get the LicenseProviderAttribute, if any, for this type.
            LicenseProviderAttribute oLpa = (LicenseProviderAttribute)Attribute.GetCustomAttribute(aoLicensedType, typeof(LicenseProviderAttribute), false);

            if (oLpa != null)
            {
                // There is a LicenseProviderAttribute;
                Type oLicenseType = oLpa.LicenseProvider;
                if (oLicenseType != null)
                {
                    oLicenseProvider = (LicenseProvider)Activator.CreateInstance(oLicenseType);
                }
            }

            License oLicense = null;
            if (oLicenseProvider != null)
            {
                // The final true asks the provider to fail on an invalid licence rather than
                // return quietly; without an attribute or provider type, the result is null.
                oLicense = oLicenseProvider.GetLicense(aoLicensedType, aoInstance, true);
            }
            return oLicense;
        }

    }
}
