using System;
using System.ComponentModel;

namespace Cylarel.Chart.CF.Licensing.ComponentModel
{
    /// <summary>
    /// Stores a license provider as either a type or a type name, and resolves the name lazily on
    /// first access.
    /// </summary>
    sealed public class LicenseProviderAttribute : Attribute
    {
        public static readonly LicenseProviderAttribute Default = new LicenseProviderAttribute();

        private string _licenseProviderName;
        private Type   _licenseProvider;

        /// <summary>
        /// Initializes a new instance of the LicenseProviderAttribute class
        /// with no LicenseProvider.
        /// </summary>
        public LicenseProviderAttribute() { }

        /// <summary>
        /// Initializes a new instance of the LicenseProviderAttribute class
        /// with the type name of the specified license provider.
        /// </summary>
        /// <param name="typeName">
        /// The fully qualified type name of the license provider.</param>
        public LicenseProviderAttribute(string typeName) : this() { this._licenseProviderName = typeName; }

        /// <summary>
        /// Initializes a new instance of the LicenseProviderAttribute class
        /// with the specified license provider.
        /// </summary>
        /// <param name="type">
        /// A Type that represents the license provider.</param>
        public LicenseProviderAttribute(Type type) : this() { this._licenseProvider = type; }

		/// <summary>
		///     Gets a type that represents the license provider.
		/// </summary>
		/// <value>
		///     The type that represents the license provider. If the license
		///     provider name is null, the default is null.
		/// </value>
		public Type LicenseProvider
		{
			get
			{
				// Type.GetType returns null for a name it cannot resolve, so resolution is retried
				// on each access until it succeeds.
				if(this._licenseProvider == null && !string.IsNullOrEmpty(this._licenseProviderName)) {
					this._licenseProvider = Type.GetType(_licenseProviderName);
				}
				return this._licenseProvider;
			}
		}

        /// <summary>
        ///     Gets a unique identifier for this attribute.
        /// </summary>
        /// <value>
        ///     An <see cref="T:System.Object" /> that is a unique identifier
        ///     for the attribute.
        /// </value>
        public object TypeId {
            // Includes the provider name so that attributes with different providers get distinct
            // ids. A name-only attribute and a type-only attribute for the same provider give the
            // same id.
            get {
				string licenseName = this._licenseProviderName;
				if(string.IsNullOrEmpty(licenseName) && this._licenseProvider != null) {
					licenseName = _licenseProvider.FullName;
				}
                return typeof(LicenseProviderAttribute).FullName + licenseName;
            }
        }
    }
}
