using System;

namespace Cylarel.Chart.CF.Licensing.ComponentModel
{
    /// <summary>
    /// Provides the abstract base class for implementing a custom licensing scheme.
    /// </summary>
    public abstract class LicenseProvider
    {
        /// <summary>
        /// When overridden in a derived class, returns a license for the specified type.
        /// </summary>
        /// <param name="type">The type of the licensed object.</param>
        /// <param name="instance">An object of the specified type, or a null reference if a license is being checked to determine whether a component or object of that type can be created.</param>
        /// <param name="allowExceptions">true if a System.Licensing.LicenseException should be thrown when the component or object cannot be granted a license; otherwise, false</param>
        public abstract License GetLicense(Type type, object instance, bool allowExceptions);

        /// <summary>
        /// Needs no setup; derived providers supply GetLicense.
        /// </summary>
        public LicenseProvider()
        {
        }
    }
}
