/*
 * Finds the LicenseProviderAttribute declared directly on the type, creates its provider through
 * the parameterless constructor and asks it for a license with the flag true. It returns null when
 * there is no attribute or no provider type.
 */
using System;
using Cylarel.Chart.CF.Licensing;
using Cylarel.Chart.CF.Licensing.ComponentModel;

internal sealed class LicenseValidator2
{
    public static LicenseManager Validate(Type type, object instance)
    {
        LicenseProviderBase lProvider = null;
        Type lType = null;
        LicenseProviderAttribute lpa = (LicenseProviderAttribute)Attribute.GetCustomAttribute(type, typeof(LicenseProviderAttribute), false);
        if (lpa != null)
        {
            lType = lpa.LicenseProvider;
            if (lType != null)
                lProvider = (LicenseProviderBase)Activator.CreateInstance(lType);
        }
        LicenseManager l = null;
        if (lProvider != null)
            l = lProvider.GetLicense(type, instance, true);
        return l;
    }
}
