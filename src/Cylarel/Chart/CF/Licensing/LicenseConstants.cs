namespace Cylarel.Chart.CF.Licensing
{
	// Names and texts used by LicenseManager: the elements and attributes of the licence document, the
	// registry layout of a stored licence, formats and error messages.
	//
	// The licence document is shared with LicenseValidator, which finds its parts through the members
	// of ResourceStrings. Where both classes must reach the same element or attribute, the member here
	// is defined from the ResourceStrings member, so the two cannot drift apart:
	//  - the UDP message attributes and the departure code (LicenseValidator.OnPingDataReceived reads
	//    what LicenseManager.PrepareMessage and Dispose write);
	//  - the client element, its evaluation flag and its expiration attributes, which
	//    LicenseValidator removes once an unlock or activation key is accepted, so that
	//    LicenseManager.IsEvaluation and HasExpiration see the licence as unlocked;
	//  - the RSA key element of the licence parameters, read by both;
	//  - the default version mask and the date format of the stored timestamps.
	//
	// Values that LicenseManager uses as an XPath start with "//" and may sit anywhere in the
	// document. The two names that it uses both as an XPath and as a plain XML name (BIND and
	// BROADCAST_MESSAGE) can only be plain names, and as an XPath from the document they find only a
	// document element of that name.

	/// <summary>Element paths and attribute names of the licence document.</summary>
	internal static class AttribName
	{
		#region Client (the licensee element, shared with LicenseValidator)

		/// <summary>The licensee element. It is the element that LicenseValidator clears the evaluation
		/// flag and the expiration attributes on once a key is accepted.</summary>
		public const string CLIENT = ResourceStrings.ConstantEvaluationPath;

		/// <summary>"True" while the licence is an evaluation one; removed by LicenseValidator when an
		/// unlock or activation key is accepted.</summary>
		public const string IS_EVALUATION = ResourceStrings.ValidOnlyAttr;

		/// <summary>Name of the licensed product, returned by LicenseManager.LicenseName.</summary>
		public const string PRODUCT_NAME = "ProductName";

		/// <summary>Product version carried over from the binding's BUILD when an extension is merged.</summary>
		public const string PRODUCT_VER = "ProductVersion";

		/// <summary>Product series carried over from the binding's PROD_TYPE_DESC when an extension is merged.</summary>
		public const string SERIE = "Series";

		/// <summary>Unlock key mode (integer, 1 or 2); 1 when missing or not a number.</summary>
		public const string VER_MODE = "UnlockKeyMode";

		/// <summary>Version of the stored key (integer); a binding with a higher one replaces the stored licence.</summary>
		public const string KEY_VERSION = "KeyVersion";

		/// <summary>Id of the extension merged into the licence (integer).</summary>
		public const string EXTENSIONID = "ExtensionID";

		/// <summary>Last-modified date of the client assembly, kept from the newly loaded licence.</summary>
		public const string CLIENT_ASSEMBLY_DATE_LAST_MODIFIED = "ClientAssemblyDateLastModified";

		/// <summary>Last-modified date of the reference assembly of an extension.</summary>
		public const string REFERENCEASSEMBLYDATELASTMODIFIED = "ReferenceAssemblyDateLastModified";

		/// <summary>Reference assembly of an extension.</summary>
		public const string REFERENCEASSEMBLY = "ReferenceAssembly";

		/// <summary>Location of the reference assembly of an extension.</summary>
		public const string REFERENCEASSEMBLYLOCATION = "ReferenceAssemblyLocation";

		/// <summary>Date and location of the reference assembly of an extension.</summary>
		public const string REFFERERENCEASSEMBLYDATELOCATION = "ReferenceAssemblyDateLocation";

		/// <summary>Full version of an extension.</summary>
		public const string FULLVERSION = "FullVersion";

		/// <summary>Request information of an extension.</summary>
		public const string REQUESTINFO = "RequestInfo";

		/// <summary>Reply information of an extension.</summary>
		public const string REPLYINFO = "ReplyInfo";

		/// <summary>Role of an extension.</summary>
		public const string ROLE = "Role";

		/// <summary>Licensee company: element and attribute compared between the loaded and the stored
		/// licence; a different company means a different licence.</summary>
		public const string ELEMENT_COMPANY = ResourceStrings.CallerCompanyPath;
		public const string ATTRIB_NAME = ResourceStrings.CallerCompanyAttr;

		#endregion

		#region Expiration

		/// <summary>The element whose DAYS, DATE or RUNS tell that the licence expires (HasExpiration).
		/// It is the client element, so that accepting a key, which removes them there, ends the
		/// expiration.</summary>
		public const string EXPIRATION = ResourceStrings.ConstantEvaluationPath;

		/// <summary>Allowed days from the first use (integer).</summary>
		public const string DAYS = ResourceStrings.GracePeriodDaysOfPublicationAttr;

		/// <summary>Last day of use (a date read with DateTime.Parse).</summary>
		public const string DATE = ResourceStrings.InitialSystemDateAttr;

		/// <summary>Allowed runs (integer). LicenseValidator does not remove it when a key is accepted,
		/// so a run limit outlives the unlock.</summary>
		public const string RUNS = "ExpirationRuns";

		/// <summary>Date the licence was first bound to the computer.</summary>
		public const string FIRSTBINDDATE = "FirstBindDate";

		/// <summary>
		/// The trial values and counters checked by LicenseManager.IsExpired: FIRSTUSE, DATE and RUNS
		/// and the counters written back. Its presence also marks unlock key (trial) mode. A licence
		/// whose client element announces an expiration must have this element too.
		/// </summary>
		public const string VALUES = "//Values";

		/// <summary>Allowed days from the first use, as IsExpired reads it. The same attribute as DAYS,
		/// so that the days HasExpiration announces are the days IsExpired enforces.</summary>
		public const string FIRSTUSE = DAYS;

		/// <summary>Time of the first days check (written with DATETIME_PATTERN).</summary>
		public const string FIRSTUSECOUNTEDSTART = "FirstUseStart";

		/// <summary>Time of the latest days check (written with DATETIME_PATTERN).</summary>
		public const string FIRSTUSECOUNTED = "FirstUseCounted";

		/// <summary>Time of the latest date check (written with DATETIME_PATTERN).</summary>
		public const string DATECOUNTED = "DateCounted";

		/// <summary>Runs counted so far (integer).</summary>
		public const string RUNSCOUNTED = "RunsCounted";

		/// <summary>Written with CREATE_FIRST_RUN on the first counted run. It is the RUNSCOUNTED
		/// attribute itself, so the count starts at the first run and the run limit is enforced.</summary>
		public const string RUNSCOUNTEDFIRST = RUNSCOUNTED;

		/// <summary>"True" once the licence has expired; it then stays expired.</summary>
		public const string FORCEEXPIRE = "ForceExpire";

		/// <summary>A time already seen (a date read with DateTime.Parse); a current time before it
		/// means the clock was set back.</summary>
		public const string TODAYDATE = "TodayDate";

		/// <summary>Element read by DaysLeft and ExpiryDate: the same trial values.</summary>
		public const string DAYS_LEFT = VALUES;

		/// <summary>Date of the first use, for DaysLeft and ExpiryDate: the time of the first days check.</summary>
		public const string FIRST_USED = FIRSTUSECOUNTEDSTART;

		/// <summary>Element read by RunsLeft: the same trial values.</summary>
		public const string RUNS_LEFT = VALUES;

		/// <summary>Runs used, for RunsLeft: the run counter.</summary>
		public const string RUNS_USED = RUNSCOUNTED;

		#endregion

		#region Subscription

		/// <summary>Subscription element and its attributes, those that LicenseValidator checks: the
		/// subscription end date and its length in days.</summary>
		public const string SUBSCRIPTION = ResourceStrings.ExpirationDatePath;
		public const string SUB_DATE = ResourceStrings.LastDateAttr;
		public const string SUB_DAYS = ResourceStrings.LimitInDaysAttr;

		#endregion

		#region Binding and extensions

		/// <summary>Binding of the licence to the registry and to the computer.</summary>
		public const string LICENSE_BINDING = "//Binding";

		/// <summary>"True" when the licence is bound to the computer. Also an attribute of the client
		/// element. As an XPath (IsBound) it finds only a document element of this name.</summary>
		public const string BIND = "Bind";

		/// <summary>"True" when a licence already stored in the registry may be replaced.</summary>
		public const string REWRITE_KEY = "RewriteKey";

		/// <summary>Removed from the binding before a first registry copy is written.</summary>
		public const string REBUILD_KEY = "RebuildKey";

		/// <summary>"True" when the licence is an extension merged into the stored licence.</summary>
		public const string SERIE_ON_EXTENSION = "SeriesOnExtension";

		/// <summary>Id of the extension brought by this licence (integer).</summary>
		public const string NEW_EXTENSION_ID = "NewExtensionID";

		/// <summary>Product build of an extension, copied into the client's PRODUCT_VER.</summary>
		public const string BUILD = "Build";

		/// <summary>Product type of an extension, copied into the client's SERIE.</summary>
		public const string PROD_TYPE_DESC = "ProductTypeDescription";

		/// <summary>
		/// Module container. A module merged from an extension is appended to it, and modules are
		/// looked up as "//Modules/Module", so this must be the Modules element.
		/// </summary>
		public const string DATA_GROUP = "//Modules";

		/// <summary>Licence interval, kept from the newly loaded licence.</summary>
		public const string LIC_INTERVAL = "LicenseInterval";

		/// <summary>Module key. LicenseManager looks modules up with "[@tag='...']", so it must be "tag".</summary>
		public const string MODULE_TAG = "tag";

		/// <summary>Module name.</summary>
		public const string NAME = "Name";

		/// <summary>Module flags.</summary>
		public const string FLAGS = "Flags";

		/// <summary>"True" for the client's own module.</summary>
		public const string IS_CLIENT = "IsClient";

		/// <summary>Marks the client's own module.</summary>
		public const string CLIENT_MODULE = "ClientModule";

		/// <summary>"True" for an extension module, and on the EXTENSION element for an extension licence.</summary>
		public const string IS_EXTENSION = "IsExtension";

		/// <summary>Location of an extension module's reference assembly.</summary>
		public const string REFASSEMBLYLOCATION = REFERENCEASSEMBLYLOCATION;

		#endregion

		#region Options

		/// <summary>Extension licence flag element (IS_EXTENSION); true when missing.</summary>
		public const string EXTENSION = "//Extension";

		/// <summary>Override option element (DO_OVERRIDE); true when missing.</summary>
		public const string OVERRIDE = "//Override";
		public const string DO_OVERRIDE = "DoOverride";

		/// <summary>Key writing option element (DOES_WRITE); true when missing.</summary>
		public const string WRITE_KEY = "//WriteKey";
		public const string DOES_WRITE = "DoesWrite";

		/// <summary>Activation key mode: on when the element is present.</summary>
		public const string ACTIVATION_MODE = "//Activation";

		/// <summary>Time servers: comma separated host names in SERVER_NAME.</summary>
		public const string NTP = "//NTP";
		public const string SERVER_NAME = "Server";

		/// <summary>
		/// Stored keys cleared by ClearUnlockKeys: the unlock key that LicenseValidator stores on the
		/// client element, and the activation key.
		/// </summary>
		public const string TRIAL = ResourceStrings.ConstantEvaluationPath;
		public const string TRIAL_METHODOLOGY = ResourceStrings.ValueAttr;
		public const string TRIAL_COMPUTER = "ActivationKey";

		#endregion

		#region Custom values

		/// <summary>Custom values container (UPDATABLE).</summary>
		public const string CONTAINSCUSTOMVALUES = "//CustomValues";

		/// <summary>"True" when custom values may be changed and stored.</summary>
		public const string UPDATABLE = "Updatable";

		/// <summary>
		/// A custom value is an element &lt;Value Name="key" Value="value"/&gt;. GetCustomValue reads
		/// the value from the attribute named like the element, so the element name and the value
		/// attribute are the same name.
		/// </summary>
		public const string CUSTOMVALUE = "Value";
		public const string CUSTOMVALUE_NAME = "Name";
		public const string CUSTOMVALUE_VALUE = CUSTOMVALUE;

		/// <summary>XPath to a custom value: VALUE + key + CUSTOMVALUE_BRACE.</summary>
		public const string VALUE = "//" + CUSTOMVALUE + "[@" + CUSTOMVALUE_NAME + "='";
		public const string CUSTOMVALUE_BRACE = "']";

		#endregion

		#region Instance messages

		/// <summary>
		/// Document element of an instance message, and, as an XPath from the licence document, the
		/// licence's own document element, which carries the broadcast address and port. Named like
		/// the licence's document element.
		/// </summary>
		public const string BROADCAST_MESSAGE = "Cylarel.License";

		/// <summary>Multicast group the instance listener joins.</summary>
		public const string BROARCAST_URL = "BroadcastUrl";

		/// <summary>UDP port of the instance listener (15454 when not a number).</summary>
		public const string BROARCAST_PORT = "BroadcastPort";

		/// <summary>Message attribute: full name of the licensed assembly.</summary>
		public const string LICENSED_ASSEMBLY = ResourceStrings.AssemblyFullNameAttr;

		/// <summary>Message attribute: message code.</summary>
		public const string TYPE = ResourceStrings.MessageCodeAttr;

		/// <summary>Message attribute: additional information.</summary>
		public const string MORE_INFO = "MoreInfo";

		#endregion
	}

	/// <summary>Licence values, formats and registry paths.</summary>
	internal static class ConstantsLic
	{
		/// <summary>
		/// LicenseManager.LicenseKey. The licence key itself is never compiled into the assembly: it
		/// comes from ILicenseKeyProvider.LicenseKey.
		/// </summary>
		public const string LICKEY = "";

		/// <summary>Message code sent when an instance leaves; LicenseValidator then stops counting it.</summary>
		public const string MESSAGE_TYPE_CLIENT = ResourceStrings.ByeMessageCode;

		/// <summary>Format of the timestamps written into the licence. They are read back with
		/// DateTime.Parse, so it is the sortable format, which parses in any culture.</summary>
		public const string DATETIME_PATTERN = ResourceStrings.ShortDateFormat;

		/// <summary>First value of the run counter.</summary>
		public const string CREATE_FIRST_RUN = "1";

		/// <summary>Subscription end date, read by SubscriptionDaysLeft.</summary>
		public const string SUBSCRIPTION_EXPIRY_DATE = ResourceStrings.LastDateAttr;

		/// <summary>Element and attribute giving the assembly version mask (see Util.VERSION_FORMAT).</summary>
		public const string ASSEMBLY_VERSION = ResourceStrings.LicenseVersionPath;
		public const string ASSEMBLY_VERSION_ATTRIB = "VersionFormat";

		/// <summary>XPath to a custom value: CUSTOMVALUE1 + key + CUSTOMVALUE2; the same as AttribName's.</summary>
		public const string CUSTOMVALUE1 = AttribName.VALUE;
		public const string CUSTOMVALUE2 = AttribName.CUSTOMVALUE_BRACE;

		/// <summary>
		/// Subkeys of a licence's registry entry, relative to it. The first holds the licence key as its
		/// default value, the second the encrypted licence. CUD is used when the entry lies under the
		/// current user's store, CCD under the classes root.
		/// </summary>
		public const string CUD_REGISTRY_PATH = "Software\\Cylarel\\Chart CF";
		public const string CUD_REGISTRY_PATH2 = "Software\\Cylarel\\Chart CF\\License";
		public const string CCD_REGISTRY_PATH = "Cylarel\\Chart CF";
		public const string CCD_REGISTRY_PATH2 = "Cylarel\\Chart CF\\License";
	}

	/// <summary>Key containers and registry entry names.</summary>
	internal static class ConstantsLicFiles
	{
		/// <summary>Prefix of the RSA key container name; the assembly's full name follows it.</summary>
		public const string CRYPTOSERVICE_PROVIDER_NAME = "Cylarel.Chart.CF.License.";

		/// <summary>Container name for a retry: {0} the first name, {1} the retry number.</summary>
		public const string CRYPTOSERVICE_PROVIDER_RETRY_NAME = "{0}.{1}";

		/// <summary>
		/// Name of a new licence entry, {0} a GUID. It is a single key directly under the licence store,
		/// because LicenseValidator.CheckLicenseInRegistry finds an entry only among the store's direct
		/// subkeys; a deeper entry would not be found again and a fresh one would be made on each load.
		/// </summary>
		public const string SOFTWARE_KEY_LICENSE_PATH = "{{{0}}}";
	}

	/// <summary>Messages of the exceptions thrown by LicenseManager.</summary>
	internal static class ErrorMessages
	{
		/// <summary>Passed as the parameter name of an ArgumentNullException.</summary>
		public const string LICENSE_FILENAME_NOT_SPECIFIED = "ILicenseKeyProvider.LicenseFileName";

		/// <summary>The licence file name follows these messages.</summary>
		public const string LICENSE_FILE_NOT_FOUND = "No license was found in the registry for the license file ";
		public const string REGISTRY_INFO_NOT_FOUND = "No license file, embedded license or stored license was found for ";
		public const string EMBEDDED_ONLY_MODE = "Only an embedded license is allowed, and none was found for ";

		public const string LICENSE_FILE_INVALID = "The license file signature is not valid.";
		public const string LICENSE_FILE_DONT_BELONG = "The license file is not signed and does not belong to this product.";
		public const string PRODUCT_EXPIRED = "The license of this product has expired.";
		public const string LICENSE_HANDLER_NOT_INITIALIZED = "The license manager has not been initialized.";
	}

	/// <summary>Names of the XML digital signature.</summary>
	internal static class ConstantsDig
	{
		/// <summary>Element name of an XML-DSig signature; a licence without one is rejected.</summary>
		public const string SIGNATURE = "Signature";
	}

	/// <summary>
	/// XML paths outside the licence document. A nested class so that the path reads
	/// Xml.XmlSignature; no code in this namespace refers to a namespace through a bare "Xml.".
	/// </summary>
	internal static class Xml
	{
		internal static class XmlSignature
		{
			/// <summary>RSA public key in the licence parameters, relative to their document element;
			/// the same element LicenseValidator reads the key from.</summary>
			public const string KEY_VALUE_PATH = ResourceStrings.KeyPath;
		}
	}

	/// <summary>
	/// Declared here so that "Util" in this namespace means this class rather than the
	/// Cylarel.Chart.CF.Util namespace.
	/// </summary>
	internal static class Util
	{
		/// <summary>Default assembly version mask: every part of the version is compared.</summary>
		public const string VERSION_FORMAT = ResourceStrings.DefaultAssemblyVersionFormat;
	}

	/// <summary>
	/// Declared here so that "Constants" in this namespace means this class rather than the
	/// inaccessible System.Security.Cryptography.Constants.
	/// </summary>
	internal static class Constants
	{
		/// <summary>Folder next to the module where a relative licence file name is looked up.</summary>
		public const string LICENSES_FOLDER = "Licenses";

		/// <summary>
		/// End of the registry name of the licence store under the current user, which
		/// LicenseValidator.CheckLicenseInRegistry falls back to when the classes root cannot be used.
		/// </summary>
		public const string CURRENT_USER_HIVE_NAME = ResourceStrings.ClockRegistryPath;
	}
}
