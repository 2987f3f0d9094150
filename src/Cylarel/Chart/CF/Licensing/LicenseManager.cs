/*
 * Loads an encrypted XML license document from a file beside the module, an embedded resource or a
 * registry value, checks its XML signature, and reconciles it with a copy kept in the registry
 * before checking expiry. The constructor drives all of this. It builds a LicenseValidator first,
 * reads the document into m_docLicense, and hands every replacement document to the validator
 * through LicenseDoc so both work on the same XmlDocument. ReadLicense and Write use the same
 * symmetric algorithm, built from the provider's license key, so a document written to the
 * registry can be read back. The getters query m_docLicense on demand; IsExpired and the setters
 * also change it and call Write to persist counters and flags.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml;
using System.Text;
using System.Threading;
using Microsoft.Win32;
namespace Cylarel.Chart.CF.Licensing
{
	/// <summary>
	/// Loads, validates and persists the license of the component.
	/// </summary>
	internal sealed class LicenseManager : IDisposable
	{
		#region Key Encryption Mechanism

		public const String UNLOK_KEY_PREFIX = "UK:";
		public const String CUSTOMER_INFO_PREFIX = "CI:";

		/// <summary>Specifies an index for the Data Encryption Standard (DES) symmetric algorithm used to perform data encryption.</summary>
		public const int DES = 0;

		/// <summary>Specifies an index for the RC2 algorithm used to perform data encryption.</summary>
		public const int RC2 = 1;

		/// <summary>Specifies an index for the Rijndael symmetric algorithm used to perform data encryption.</summary>
		public const int Rijndael = 2;

		/// <summary>Specifies an index for the TripleDES symmetric algorithm used to perform data encryption.</summary>
		public const int TripleDES = 3;

		/// <summary>
		/// Supplies the license file name, the license key, the key parameters and the mode flags
		/// (EmbeddedOnly, BypassExpirationCheck, BypassSignatureForEmbedded, UseMachineKeyStore)
		/// that are read throughout the class.
		/// </summary>
		private ILicenseKeyProvider m_licenseKeyProvider;

		/// <summary>
		/// Absolute path of the license file, fixed in the constructor. It is also appended to the
		/// not-found error messages and passed to the validator.
		/// </summary>
		private String m_strLicenseFileName;
		/// <summary>
		/// Decrypted license document. Nearly every property queries it with SelectSingleNode, so
		/// it must be loaded before they are used. The constructor may replace it with the copy
		/// stored in the registry.
		/// </summary>
		private XmlDocument m_docLicense;

		private Assembly m_CallingAssembly;
		private Assembly m_assembly;		
		/// <summary>
		/// Registry key that roots this license's entries. It is set by
		/// CheckLicenseRegistryInformation or created by the constructor. Write stores data only
		/// while it is non-null, and Dispose closes it.
		/// </summary>
		private RegistryKey m_oKey;
		/// <summary>
		/// Subkey path under m_oKey whose default value holds the license key.
		/// CheckLicenseRegistryInformation picks it according to the hive the key lives in.
		/// </summary>
		private String m_strRegistryPath;
		/// <summary>
		/// Subkey path under m_oKey whose default value holds the encrypted license bytes that
		/// Write stores and the constructor reads back.
		/// </summary>
		private String m_strRegistryLicPath;
		/// <summary>
		/// Shared validator. It builds the symmetric algorithm, decrypts strings, and sees the same
		/// document through its LicenseDoc property.
		/// </summary>
		private LicenseValidator m_oLicenseValidator;
		private bool m_bDoubleCheckUnlockKey = false;

		/// <summary>
		/// Stays -1 unless the constructor takes the serie-on-extension branch and finds a registry
		/// copy. It is exposed through NewExtensionID.
		/// </summary>
		private int m_iNewExtensionID = -1;
		/// <summary>
		/// Same as above for the extension id read from the registry copy's client element.
		/// </summary>
		private int m_iOldExtensionID = -1;
		/// <summary>
		/// Created lazily by the UdpSocket getter. Dispose uses it for a final message and then
		/// stops it.
		/// </summary>
		private UdpSocket m_udpSocket = null;
        // Auxiliary array
        private readonly string[] ExtensionAttributesToBeSaved = new string[]
         {
                         AttribName.FULLVERSION,
                         AttribName.EXTENSIONID,
                         AttribName.REFERENCEASSEMBLY,
                         AttribName.REQUESTINFO,
                         AttribName.REFERENCEASSEMBLYLOCATION,
                         AttribName.REFFERERENCEASSEMBLYDATELOCATION,
                         AttribName.REFERENCEASSEMBLYDATELASTMODIFIED,
                         AttribName.REPLYINFO,
                         AttribName.ROLE
         };
        /// <summary>Initializes a new instance of the <see cref="LicenseManager"/> class.</summary>
        /// <param name="type">The license provider type.</param>
        /// <param name="licenseProvider">Inherited license provider</param>
        internal LicenseManager(Type type, ILicenseKeyProvider licenseProvider)
        {
            // Stored before anything else because GetSymmetricAlgorithm, used by every read below,
            // takes the license key from this provider.
            m_licenseKeyProvider = licenseProvider;

            // A null or empty name stops construction before any path is built.
            if (string.IsNullOrEmpty(licenseProvider.LicenseFileName))
                throw new ArgumentNullException(ErrorMessages.LICENSE_FILENAME_NOT_SPECIFIED);

            // A rooted name is used as given. A relative name resolves against the directory of
            // the module that defines type, inside Constants.LICENSES_FOLDER. For example, a
            // module at C:\App\Chart.dll with name chart.lic gives
            // C:\App\<LICENSES_FOLDER>\chart.lic.
            if (Path.IsPathRooted(licenseProvider.LicenseFileName))
                m_strLicenseFileName = licenseProvider.LicenseFileName;
            else
            {
                string assemblyLocation = type.Module.FullyQualifiedName;
                string path = Path.GetDirectoryName(assemblyLocation);

                m_strLicenseFileName = path + Path.DirectorySeparatorChar
                    + Constants.LICENSES_FOLDER + Path.DirectorySeparatorChar
                    + licenseProvider.LicenseFileName;
            }


            // The validator is created before any read because ReadLicense obtains its decryption
            // algorithm through it. Its document stays unset until the assignment after loading.
            m_oLicenseValidator = new LicenseValidator(this, m_licenseKeyProvider.LicenseKey, m_licenseKeyProvider.LicenseParameters, null, this.m_strLicenseFileName);


            // Sources are tried in order: file on disk (skipped in EmbeddedOnly mode), then
            // embedded resource, then registry. The first two go through ReadLicenseDoc, which
            // also verifies the signature.
            if (File.Exists(this.m_strLicenseFileName) && !m_licenseKeyProvider.EmbeddedOnly)
            {
                FileInfo fileInfo = new FileInfo(this.m_strLicenseFileName);
                FileStream oFileStream = fileInfo.OpenRead();
                // The file length is the encrypted length, and ReadLicense sizes its buffer from
                // it.
                ReadLicenseDoc(oFileStream, fileInfo.Length);
                oFileStream.Close();
            }
            else
            {
                // Try to access the embedded license.
                Stream embeddedLicStream = null;
                // Only the file-name part is used as the resource name, so any directory in
                // LicenseFileName is ignored here.
                string licenseName = Path.GetFileName(licenseProvider.LicenseFileName);

                // Without an explicit assembly, the resource is looked up in the assembly that
                // defines type.
                if (licenseProvider.EmbeddedLicenseAssembly == null)
                    embeddedLicStream = ResourceLoader.GetFileStream(licenseName, type.Assembly, false);
                else
                    embeddedLicStream = ResourceLoader.GetResourceStream(licenseProvider.EmbeddedLicenseAssembly, licenseName);

                // An embedded license is signature-checked unless EmbeddedOnly and
                // BypassSignatureForEmbedded are both set.
                if (embeddedLicStream != null)
                    ReadLicenseDoc(embeddedLicStream, embeddedLicStream.Length);
                else
                {
                    // The registry is a fallback only outside EmbeddedOnly mode. Otherwise the
                    // EMBEDDED_ONLY_MODE exception is thrown.
                    if (!licenseProvider.EmbeddedOnly)
                    {
                        // Besides locating the key, this sets m_strRegistryPath and
                        // m_strRegistryLicPath according to the hive found.
                        CheckLicenseRegistryInformation(); // Sets this.m_oKey and the registry paths

                        if (this.m_oKey != null)
                        {
                            // The registry copy is decrypted with ReadLicense directly, so it does
                            // not go through the signature check that ReadLicenseDoc applies.
                            RegistryKey oLicenseKey = this.m_oKey.OpenSubKey(this.m_strRegistryLicPath, true);
                            
                            // The unnamed (default) value holds the bytes that Write stored.
                            byte[] licenseData = (byte[])oLicenseKey.GetValue(null);
                            if (licenseData != null)
                            {
                                MemoryStream memStream = new MemoryStream(licenseData);
                                this.m_docLicense = ReadLicense(memStream, licenseData.Length);
                                oLicenseKey.Close();
                                memStream.Close();
                            }
                            else
                            {
                                // A key without stored bytes is reported as a missing license
                                // file.
                                throw new System.IO.FileNotFoundException(ErrorMessages.LICENSE_FILE_NOT_FOUND + m_strLicenseFileName);
                            }
                        }
                        else
                        {
                            // No registry entry for this license key was found either, so every
                            // source has failed.
                            throw new System.IO.FileNotFoundException(ErrorMessages.REGISTRY_INFO_NOT_FOUND + m_strLicenseFileName);
                        }
                    }
                    else
                    {
                        throw new System.IO.FileNotFoundException(ErrorMessages.EMBEDDED_ONLY_MODE + m_strLicenseFileName);
                    }
                }
            }

            // From here on, the validator reads the same document. It is reassigned each time the
            // registry copy replaces m_docLicense below.
            m_oLicenseValidator.LicenseDoc = m_docLicense;

            // Check if there is any binding information.
            XmlElement bind = (XmlElement)m_docLicense.SelectSingleNode(AttribName.LICENSE_BINDING);

            // Reconciliation with the registry runs only when the document has a binding element
            // and ReadFromRegestry is true. That holds when the license expires, is in unlock or
            // activation mode with WriteKey set, has updatable custom values, or is bound to the
            // PC.
            if (bind != null && ReadFromRegestry)
            {
                // Receives the hive-level key from the lookup. It is needed to create a new entry
                // when no license key exists yet.
                RegistryKey oKeyMachine = null;

                // When the license came from a file or resource, the registry lookup has not been
                // done yet, so it is done here.
                if (this.m_oKey == null)
                    oKeyMachine = CheckLicenseRegistryInformation();

                // With no entry found, a new one is created. Its root value and the
                // m_strRegistryPath subkey both get the license key, and an empty
                // m_strRegistryLicPath subkey is created for Write to fill.
                if (this.m_oKey == null)
                {
                    // Generate registry path.
                    Guid oGuid = System.Guid.NewGuid();

                    // The upper-cased GUID is formatted into SOFTWARE_KEY_LICENSE_PATH, so each
                    // creation uses a new, unique path.
                    string strLicPath = string.Format(ConstantsLicFiles.SOFTWARE_KEY_LICENSE_PATH, oGuid.ToString().ToUpper());

                    m_oKey = oKeyMachine.CreateSubKey(strLicPath);

                    m_oKey.SetValue(null, m_licenseKeyProvider.LicenseKey);

                    RegistryKey oSubKey = m_oKey.CreateSubKey(m_strRegistryPath);

                    oSubKey.SetValue(null, m_licenseKeyProvider.LicenseKey);

                    oSubKey.Close();


                    oSubKey = m_oKey.CreateSubKey(m_strRegistryLicPath);

                    oSubKey.Close();
                }

                // Three branches follow: REWRITE_KEY set, SERIE_ON_EXTENSION set, or neither,
                // which compares company names.
                bool bRewriteKey = bind.GetAttribute(AttribName.REWRITE_KEY) == bool.TrueString;

                // In this branch the registry copy is kept unless the binding's KEY_VERSION is
                // greater than the registry client's. For example, binding 3 against registry 2
                // rewrites the registry with the loaded document. Binding 2 against registry 2
                // keeps the registry copy and carries over LIC_INTERVAL.
                if (bRewriteKey)
                {
                    // Reset so that only the cases below that favour the loaded document trigger
                    // the rewrite.
                    bRewriteKey = false;
                    XmlDocument docFromKey = null;

                    RegistryKey oLicenseKey = m_oKey.OpenSubKey(this.m_strRegistryLicPath, true);

                    byte[] licenseData = (byte[])oLicenseKey.GetValue(null);
                    if (licenseData != null)
                    {
                        MemoryStream memStream = new MemoryStream(licenseData);

                        docFromKey = ReadLicense(memStream, licenseData.Length);
                        oLicenseKey.Close();
                        memStream.Close();
                    }


                    if (docFromKey != null)
                    {
                        // Both versions are parsed with 0 passed as the fallback argument, so they
                        // are compared as integers, not strings.
                        int iClientVersion = ResourceLoader.GetInteger(bind.GetAttribute(AttribName.KEY_VERSION), 0);
                        XmlElement eClient = (XmlElement)docFromKey.SelectSingleNode(AttribName.CLIENT);
                        int iThisVersion = ResourceLoader.GetInteger(eClient.GetAttribute(AttribName.KEY_VERSION), 0);

                        if (iClientVersion > iThisVersion)
                            bRewriteKey = true;
                        else
                        {
                            // Keep/save some values from original document
                            XmlElement eNewDataGroup = (XmlElement)m_docLicense.SelectSingleNode(AttribName.DATA_GROUP);
                            XmlElement eOldDataGroup = (XmlElement)docFromKey.SelectSingleNode(AttribName.DATA_GROUP);

                            if (eNewDataGroup != null && eOldDataGroup != null)
                                eOldDataGroup.SetAttribute(AttribName.LIC_INTERVAL, eNewDataGroup.GetAttribute(AttribName.LIC_INTERVAL));

                            // The registry copy becomes the live document, taking only
                            // LIC_INTERVAL from the freshly loaded one.
                            m_docLicense = docFromKey;
                            m_oLicenseValidator.LicenseDoc = m_docLicense;
                        }
                    }
                    else
                        bRewriteKey = true;

                    // The flag is removed from the loaded document before it is persisted. The
                    // stored copy therefore no longer carries REWRITE_KEY, and later loads from
                    // the registry do not ask for another rewrite.
                    if (bRewriteKey)
                    {
                        bind.RemoveAttribute(AttribName.REWRITE_KEY);
                        this.Write();
                    }
                }
                else
                {
                    // In the extension branch, a binding with a higher NEW_EXTENSION_ID upgrades
                    // the registry copy in place with the binding's attributes and the loaded
                    // modules, then writes it back.
                    if (bind.GetAttribute(AttribName.SERIE_ON_EXTENSION) == bool.TrueString)
                    {

                        XmlDocument docFromKey = null;

                        RegistryKey oLicenseKey = m_oKey.OpenSubKey(this.m_strRegistryLicPath, true);
                        byte[] licenseData = (byte[])oLicenseKey.GetValue(null);
                        if (licenseData != null)
                        {
                            MemoryStream memStream = new MemoryStream(licenseData);
                            docFromKey = ReadLicense(memStream, licenseData.Length);
                            oLicenseKey.Close();
                            memStream.Close();
                        }

                        if (docFromKey != null)
                        {
                            // Kept in fields so that NewExtensionID and OldExtensionID report them
                            // after construction.
                            m_iNewExtensionID = ResourceLoader.GetInteger(bind.GetAttribute(AttribName.NEW_EXTENSION_ID), 0);

                            XmlElement eClient = (XmlElement)docFromKey.SelectSingleNode(AttribName.CLIENT);
                            m_iOldExtensionID = ResourceLoader.GetInteger(eClient.GetAttribute(AttribName.EXTENSIONID), 0);

                            // For example, new 5 against old 4 merges and writes. New 4 against
                            // old 4 keeps the registry copy and copies only the client's BIND
                            // attribute.
                            if (m_iNewExtensionID > m_iOldExtensionID)
                            {
                                // Each listed attribute is removed from the old client first, so
                                // an attribute the binding does not carry is dropped instead of
                                // surviving from the old copy.
                                foreach (string strAttrib in ExtensionAttributesToBeSaved)
                                {
                                    eClient.RemoveAttribute(strAttrib);
                                    if (bind.HasAttribute(strAttrib))
                                        eClient.SetAttribute(strAttrib, bind.GetAttribute(strAttrib));
                                }

                                // Product version and serie are taken from the binding's BUILD and
                                // PROD_TYPE_DESC attributes.
                                eClient.SetAttribute(AttribName.PRODUCT_VER, bind.GetAttribute(AttribName.BUILD));
                                eClient.SetAttribute(AttribName.SERIE, bind.GetAttribute(AttribName.PROD_TYPE_DESC));

                                // REFERENCEASSEMBLY is removed even when the loop above copied it
                                // from the binding.
                                if (eClient.HasAttribute(AttribName.REFERENCEASSEMBLY))
                                    eClient.RemoveAttribute(AttribName.REFERENCEASSEMBLY);

                                // Storing the new id means that a later load with the same id
                                // takes the non-upgrade branch.
                                eClient.SetAttribute(AttribName.EXTENSIONID, m_iNewExtensionID.ToString());

                                // Save reference assembly date last modified

                                XmlElement eCurrClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
                                XmlElement eOldClient = (XmlElement)docFromKey.SelectSingleNode(AttribName.CLIENT);
                                // eOldClient is the same client element as eClient, since both
                                // come from docFromKey.
                                if (eCurrClient != null && eOldClient != null)
                                    eOldClient.SetAttribute(AttribName.REFERENCEASSEMBLYDATELASTMODIFIED, eCurrClient.GetAttribute(AttribName.CLIENT_ASSEMBLY_DATE_LAST_MODIFIED));

                                // Module merge: each loaded module is imported into the old
                                // DATA_GROUP when no module with the same tag exists. Otherwise
                                // only its NAME and FLAGS are updated.
                                XmlElement eOldDataGroup = (XmlElement)docFromKey.SelectSingleNode(AttribName.DATA_GROUP);
                                XmlNodeList moduleNodes = m_docLicense.SelectNodes("//Modules/Module");
                                foreach (XmlElement eModule in moduleNodes)
                                {
                                    string strXPath = String.Format("//Modules/Module[@tag='{0}']", eModule.GetAttribute(AttribName.MODULE_TAG));
                                    XmlElement eOldModule = (XmlElement)docFromKey.SelectSingleNode(strXPath);

                                    if (eOldModule == null)
                                    {
                                        // ImportNode makes a deep copy because a node cannot be
                                        // appended to a different document.
                                        eOldModule = (XmlElement)eOldDataGroup.AppendChild(docFromKey.ImportNode(eModule, true));
                                    }
                                    else
                                    {
                                        eOldModule.SetAttribute(AttribName.NAME, eModule.GetAttribute(AttribName.NAME));
                                        eOldModule.SetAttribute(AttribName.FLAGS, eModule.GetAttribute(AttribName.FLAGS));
                                    }
                                }

                                // Second pass over the merged modules. Client modules get an empty
                                // CLIENT_MODULE attribute, and extension modules take
                                // REFASSEMBLYLOCATION from the same-tag module of the loaded
                                // document.
                                moduleNodes = docFromKey.SelectNodes("//Modules/Module");
                                foreach (XmlElement eModule in moduleNodes)
                                {
                                    if (eModule.GetAttribute(AttribName.IS_CLIENT) == bool.TrueString)
                                        eModule.SetAttribute(AttribName.CLIENT_MODULE, String.Empty);

                                    if (eModule.GetAttribute(AttribName.IS_EXTENSION) == bool.TrueString)
                                    {
                                        string strXPath = String.Format("//Modules/Module[@tag='{0}']", eModule.GetAttribute(AttribName.MODULE_TAG));
                                        XmlElement eClientModule = (XmlElement)m_docLicense.SelectSingleNode(strXPath);

                                        if (eClientModule != null)
                                            eModule.SetAttribute(AttribName.REFASSEMBLYLOCATION, eClientModule.GetAttribute(AttribName.REFASSEMBLYLOCATION));
                                    }
                                }

                                // The merged registry copy becomes the live document and is
                                // persisted at once.
                                m_docLicense = docFromKey;
                                m_oLicenseValidator.LicenseDoc = m_docLicense;
                                this.Write();
                            }
                            else
                            {
                                // Not newer: the registry copy is kept, but the client's BIND
                                // attribute comes from the loaded document.
                                XmlElement eCloneClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
                                XmlElement eOldClient = (XmlElement)docFromKey.SelectSingleNode(AttribName.CLIENT);
                                if (eCloneClient != null && eOldClient != null)
                                    eOldClient.SetAttribute(AttribName.BIND, eCloneClient.GetAttribute(AttribName.BIND)); // keep it!

                                m_docLicense = docFromKey;
                                m_oLicenseValidator.LicenseDoc = m_docLicense;
                            }
                        }
                        else
                        {
                            // No license found in the registry
                            bind.RemoveAttribute(AttribName.REBUILD_KEY);
                            // No registry copy exists yet, so the loaded document is stored as the
                            // first one.
                            this.Write();
                        }
                    }
                    else
                    {
                        // Check client elements
                        RegistryKey oLicenseKey = m_oKey.OpenSubKey(this.m_strRegistryLicPath, true);
                        // Default branch. If the company names differ, or nothing is stored, the
                        // validator's DoWriteLicense is set instead of replacing the document.
                        byte[] licenseData = (byte[])oLicenseKey.GetValue(null);
                        if (licenseData != null)
                        {
                            MemoryStream memStream = new MemoryStream(licenseData);
                            XmlDocument docFromKey = ReadLicense(memStream, licenseData.Length);
                            oLicenseKey.Close();
                            memStream.Close();

                            // A missing company element gives an empty string on that side, so two
                            // documents without one compare equal.
                            string strCompany = "";
                            XmlElement eCompany = (XmlElement)m_docLicense.SelectSingleNode(AttribName.ELEMENT_COMPANY);
                            if (eCompany != null)
                                strCompany = eCompany.GetAttribute(AttribName.ATTRIB_NAME);

                            string strCompanyKey = "";
                            eCompany = (XmlElement)docFromKey.SelectSingleNode(AttribName.ELEMENT_COMPANY);
                            if (eCompany != null)
                                strCompanyKey = eCompany.GetAttribute(AttribName.ATTRIB_NAME);

                            // For example, names A and B set DoWriteLicense. Equal names keep the
                            // registry copy, with CLIENT_ASSEMBLY_DATE_LAST_MODIFIED taken from
                            // the loaded client.
                            if (strCompany != strCompanyKey)
                                m_oLicenseValidator.DoWriteLicense = true;
                            else
                            {
                                // Keep/save some values from original document
                                XmlElement eNewClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
                                XmlElement eOldClient = (XmlElement)docFromKey.SelectSingleNode(AttribName.CLIENT);
                                if (eNewClient != null && eOldClient != null)
                                    eOldClient.SetAttribute(AttribName.CLIENT_ASSEMBLY_DATE_LAST_MODIFIED, eNewClient.GetAttribute(AttribName.CLIENT_ASSEMBLY_DATE_LAST_MODIFIED));

                                m_docLicense = docFromKey;
                                m_oLicenseValidator.LicenseDoc = m_docLicense;
                            }
                        }
                        else
                            m_oLicenseValidator.DoWriteLicense = true;
                    }
                }
            }

            // Expiry is checked last, after reconciliation, so the counters come from whichever
            // document won. IsExpired may itself update counters and write them back.
            if (!licenseProvider.BypassExpirationCheck)
            {
                if (IsExpired)
                    throw new Exception(ErrorMessages.PRODUCT_EXPIRED);
            }
        }

        /// <summary>Returns the selected algorithm</summary>
        /// <returns>One of the <b>RSACryptoServiceProvider</b> public fields to represent the algorithm provider.</returns>
        public RSACryptoServiceProvider GetRSACryptoServiceProvider()
        {
            // Returns an RSA provider bound to a named key container. ReadLicenseDoc loads the
            // verification key into it.
            RSACryptoServiceProvider rsa = null;

            CspParameters cspParams = new CspParameters();

            // The container name ends with the executing assembly's full name, so assemblies with
            // different full names use different containers.
            Assembly assemblyExecuting = System.Reflection.Assembly.GetExecutingAssembly();

            if (assemblyExecuting == null)
                assemblyExecuting = System.Reflection.Assembly.GetCallingAssembly();

            string strContainerName = ConstantsLicFiles.CRYPTOSERVICE_PROVIDER_NAME
                + (assemblyExecuting != null ? assemblyExecuting.FullName : "");

            cspParams.KeyContainerName = strContainerName;

            // The machine-wide key store is used only when the provider asks for it.
            if (UseMachineKeyStore)
                cspParams.Flags |= CspProviderFlags.UseMachineKeyStore;


            // Provider may not be found ... seeding process could take time ...
            for (int i = 0; i <= 20; i++)
            {
                // Up to 21 attempts. After a CryptographicException, the next attempt uses a
                // container name from CRYPTOSERVICE_PROVIDER_RETRY_NAME formatted with the base
                // name and the attempt number 1 to 20. A 21st failure is rethrown.
                try
                {
                    // Create a new instance of RSACryptoServiceProvider that accesses
                    // the key container.
                    rsa = new RSACryptoServiceProvider(cspParams);
                }
                catch (CryptographicException exc)
                {
                    if (i < 20)
                    {
                        cspParams.KeyContainerName = string.Format(ConstantsLicFiles.CRYPTOSERVICE_PROVIDER_RETRY_NAME, strContainerName, i + 1);
                        continue;
                    }
                    else
                        throw exc;
                }

                // The loop ends at the first successful construction.
                break; // succeed
            }

            // On normal return this is the provider from the successful attempt.
            return rsa;
        }

		#region Encryption/Descryption members

		/// <summary>
		/// Built by the validator from the provider's license key. ReadLicense and Write both call
		/// this, so they use matching keys.
		/// </summary>
		internal SymmetricAlgorithm GetSymmetricAlgorithm()
		{		
			return this.m_oLicenseValidator.CreateCryptoAlgorithm(m_licenseKeyProvider.LicenseKey);
		}

		/// <summary>Decrypts the License File Document</summary>
		/// <param name="oStream">Stream used to decrypt</param>
		/// <param name="lLength">Length to decrypt</param>
		/// <returns>XML Document decrypted.</returns>
		/// <remarks>It uses the symmetric algorithm and decrypts the complete XML document.</remarks>
		private XmlDocument ReadLicense(Stream oStream, long lLength)
		{			
			// Decrypts a whole stream with the shared symmetric algorithm and parses the result as
			// XML. It is used for files, resources and registry bytes alike.
			XmlDocument cLicDoc = new XmlDocument();						

			SymmetricAlgorithm oCryptoService = this.GetSymmetricAlgorithm();

			ICryptoTransform cTransform = oCryptoService.CreateDecryptor();			
			
			byte[] byteArray = null;
			// The buffer is sized to the encrypted length, which is at least the plaintext length
			// because of block padding.
			byteArray = new byte[lLength];
			// Closing the CryptoStream also closes the stream it wraps.
			CryptoStream oResource = new CryptoStream(oStream, cTransform, CryptoStreamMode.Read);
			oResource.Read(byteArray, 0, (int)lLength);                                                                                     
			oResource.Close();			

			// Read License file with default encoding
			String strLicenseData = Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
			cLicDoc.LoadXml(strLicenseData);			
			return cLicDoc;			
		}

        /// <summary>
        /// Decrypts into m_docLicense, then verifies the XML signature with the RSA key carried in
        /// the provider's LicenseParameters.
        /// </summary>
        private void ReadLicenseDoc(Stream strm, long lLeng)
        {
            m_docLicense = ReadLicense(strm, lLeng);

            // Skipped only when EmbeddedOnly and BypassSignatureForEmbedded are both true. A disk
            // file is read only outside EmbeddedOnly, so a disk file is always checked.
            if (!m_licenseKeyProvider.EmbeddedOnly || !m_licenseKeyProvider.BypassSignatureForEmbedded)
            {
                // Check XML digital signature.
                XmlNodeList signatureNodes = m_docLicense.GetElementsByTagName(ConstantsDig.SIGNATURE);

                // A document without any signature element is rejected as not belonging. A signed
                // one must verify, or it is rejected as invalid.
                if (signatureNodes.Count > 0)
                {
                    RSACryptoServiceProvider rsa = GetRSACryptoServiceProvider();

                    // Retrieve the value of the partner key pair
                    string strXmlRSAKeyValue = DeCompose(m_licenseKeyProvider.LicenseParameters);
                    // The decomposed parameters form an XML document. Its KEY_VALUE_PATH element
                    // is loaded into rsa by LicenseValidator.RSAFromXmlString.
                    XmlDocument keyDoc = new XmlDocument();
                    keyDoc.LoadXml(strXmlRSAKeyValue);

                    XmlElement keyValue = (XmlElement)keyDoc.DocumentElement.SelectSingleNode(Xml.XmlSignature.KEY_VALUE_PATH);

                    LicenseValidator.RSAFromXmlString(rsa, keyValue);

                    // Check XML Siganture
                    if (LicenseValidator.CheckXmlSignature(m_docLicense, rsa))
                        return;
                    else
                        throw new Exception(ErrorMessages.LICENSE_FILE_INVALID);
                }
                else
                    throw new Exception(ErrorMessages.LICENSE_FILE_DONT_BELONG);
            }
        }

		#endregion Encryption/Decryption members

        /// <summary>Checks License Registry info from local machine</summary>		
		/// <returns>Registry Key</returns>		
        private RegistryKey CheckLicenseRegistryInformation()
        {
            // The lookup's return value becomes m_oKey, and its out key is returned to the caller.
            // The constructor uses that out key to create a new entry when m_oKey is null.
            RegistryKey oKey = null;
            this.m_oKey = LicenseValidator.CheckLicenseInRegistry(m_licenseKeyProvider.LicenseKey, out oKey);

            if (oKey != null)
            {
                // The out key's name decides between the current-user and the machine path pairs.
                // When no out key is found, the paths keep their previous values.
                if (oKey.Name.EndsWith(Constants.CURRENT_USER_HIVE_NAME)) // if the registry info is under the current user hive
                {
                    m_strRegistryPath = ConstantsLic.CUD_REGISTRY_PATH;
                    m_strRegistryLicPath = ConstantsLic.CUD_REGISTRY_PATH2;
                }
                else
                {
                    m_strRegistryPath = ConstantsLic.CCD_REGISTRY_PATH;
                    m_strRegistryLicPath = ConstantsLic.CCD_REGISTRY_PATH2;
                }
            }

            return oKey;
        }

        /// <summary>Decrypts the Unlock Key</summary>
        /// <param name="strString">unlock key</param>
        /// <param name="strLicKey">DES License Key</param>
        /// <returns>Decrypt unlock key</returns>
        /// <remarks>Generates the symmetric signature based on a key Hash.</remarks>
        public string Decrypt(string strString, string strLicKey)
        {
            // Delegates to the validator, which decrypts the string with the given key.
            return m_oLicenseValidator.Decrypt(strString, strLicKey);
        }

        /// <summary>Decrypts the Unlock Key</summary>
        /// <param name="oStream">Stream used to decript</param>
        /// <param name="strLicKey">DES License Key</param>
        /// <returns>Decrypted string.</returns>
        /// <remarks>Generates the symmetric signature based on a key Hash.</remarks>
        public string Decrypt(Stream oStream, string strLicKey)
        {
            // Stream form of the same delegation.
            return m_oLicenseValidator.Decrypt(oStream, strLicKey);
        }

        #region IDisposable members

        /// <summary>
        /// Closes the registry key first. Then, if a socket was created, sends a client message to
        /// the broadcast address and stops the listener. PrepareMessage reads LicensedAssembly, so
        /// that must be set by then.
        /// </summary>
        public void Dispose()
        {
            if (m_oKey != null)
            {
                m_oKey.Close();
                m_oKey = null;
            }

            if (m_udpSocket != null)
            {
                // The message is sent only when the broadcast element has both URL and port. The
                // listener is stopped in either case.
                XmlElement eBroadcastMessage = (XmlElement)m_docLicense.SelectSingleNode(AttribName.BROADCAST_MESSAGE);
                if (eBroadcastMessage != null)
                {
                    if (eBroadcastMessage.HasAttribute(AttribName.BROARCAST_URL) && eBroadcastMessage.HasAttribute(AttribName.BROARCAST_PORT))
                        m_udpSocket.Send(eBroadcastMessage.GetAttribute(AttribName.BROARCAST_URL),
                           ResourceLoader.GetInteger(eBroadcastMessage.GetAttribute(AttribName.BROARCAST_PORT), 15454),
                           this.PrepareMessage(ConstantsLic.MESSAGE_TYPE_CLIENT, string.Empty));
                }

                m_udpSocket.StopListener();
                m_udpSocket = null;
            }
        }

        private string DeCompose(string version)
        {
            // Turns the provider's license parameters into the RSA key XML that ReadLicenseDoc
            // parses.
            return LicenseValidator.DeCompose(version);
        }

        #endregion IDisposable members
        #endregion Key Encryption Mechanism

        #region Handler Properties

        /// <summary>Returns the License Key.</summary>
        public String LicenseKey
		{ get { return ConstantsLic.LICKEY; } }

        /// <summary>Indicates the calling assembly.</summary>
        public Assembly CallingAssembly
		{
			// Assembly of the caller, forwarded to the validator.
			get { return m_CallingAssembly; }
			set
			{
				// The field is stored before the validator check, so it changes even when the
				// setter throws.
				m_CallingAssembly = value;
				if (this.m_oLicenseValidator != null)
					this.m_oLicenseValidator.CallingAssembly = m_CallingAssembly;
				else
					throw new ArgumentException(ErrorMessages.LICENSE_HANDLER_NOT_INITIALIZED);
			}
		}

        /// <summary>Indicates the licensed assembly.</summary>
        public Assembly LicensedAssembly
		{
			get { return m_assembly; }
			set
			{
				// As with CallingAssembly, the value is also pushed to the validator.
				// PrepareMessage reads it for outgoing messages.
				m_assembly = value;
				if (this.m_oLicenseValidator != null)
					this.m_oLicenseValidator.LicensedAssembly = m_assembly;
				else
					throw new ArgumentException(ErrorMessages.LICENSE_HANDLER_NOT_INITIALIZED);
			}
		}

		public Dictionary<string, Attribute> Attributes
		{
			get 
			{
				// Attributes live in the validator. This property only forwards to it.
				if (this.m_oLicenseValidator != null)
					return this.m_oLicenseValidator.Attributes;
				else
					throw new ArgumentException(ErrorMessages.LICENSE_HANDLER_NOT_INITIALIZED);
			}
			set 
			{
				if (this.m_oLicenseValidator != null)
					this.m_oLicenseValidator.Attributes = value;
				else
					throw new ArgumentException(ErrorMessages.LICENSE_HANDLER_NOT_INITIALIZED);
			}
		}

        public string LicenseName
        {
            get
            {
                // Empty when the document has no client element.
                string strLicenseName = String.Empty;

                // Retrieve license name
                XmlElement eClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
                if (eClient != null)
                    strLicenseName = eClient.GetAttribute(AttribName.PRODUCT_NAME);

                return strLicenseName;
            }
        }

        /// <summary>Gets or sets the unlock key.</summary>
        public String UnlockKey
		{
			// The unlock key is held by the validator. Setting it here does not write anything.
			get { return this.m_oLicenseValidator.UnlockKey; }
			set { this.m_oLicenseValidator.UnlockKey = value; }
		}

        /// <summary>Gets or sets the activation key.</summary>
        public String ActivationKey
        {
            // Forwarded to the validator in the same way as UnlockKey.
            get { return this.m_oLicenseValidator.ActivationKey; }
            set { this.m_oLicenseValidator.ActivationKey = value; }
        }

        /// <summary>Returns the Product Id</summary>
        public String ProductID
        {
            // Read-only values computed by the validator.
            get { return this.m_oLicenseValidator.ProductID; }
        }

        /// <summary>Returns the system information for one-way encryption</summary>
        public String SystemInfo
        {
            get { return this.m_oLicenseValidator.SystemInfo; }
        }

        /// <summary>Delete all the values stored in the registry for this object.</summary>
        public void ClearRegistry()
        {
            // The registry entries are identified by the provider's license key.
            this.m_oLicenseValidator.ClearRegistry(this.m_licenseKeyProvider.LicenseKey);
        }

        /// <summary>Writes the license file with extra information if needed.</summary>
        public void Write()
        {
            // Serializes the whole document, encrypts it with the shared symmetric algorithm and
            // stores the bytes as the default value of m_strRegistryLicPath. Nothing is stored
            // while m_oKey is null, so a license read from a file or resource is not rewritten
            // there.
            SymmetricAlgorithm oCryptoService = this.GetSymmetricAlgorithm();

            ICryptoTransform cTransform = oCryptoService.CreateEncryptor();
            
            // Serialize it to memory.
            StringBuilder oSB = new StringBuilder();

            StringWriter writer = new StringWriter(oSB);
            XmlTextWriter xmlWriter = new XmlTextWriter((TextWriter)writer);

            // The whole document, signature element included, is serialized.
            m_docLicense.WriteTo(xmlWriter);

            // UTF-8 here matches the decoding in ReadLicense.
            byte[] input = Encoding.UTF8.GetBytes(oSB.ToString());
            
            if (m_oKey != null)
            {
                RegistryKey keyMachineLicese = m_oKey.OpenSubKey(this.m_strRegistryLicPath, true);

                MemoryStream crytoMemStream = new MemoryStream();

                CryptoStream crytoStream = new CryptoStream(crytoMemStream, cTransform, CryptoStreamMode.Write);

                crytoStream.Write(input, 0, input.Length);
                // FlushFinalBlock emits the last padded block. It must run before the memory
                // stream's Length is read.
                crytoStream.FlushFinalBlock();

                string strCryptText = Encoding.Default.GetString(crytoMemStream.GetBuffer(), 0, (int)crytoMemStream.Length);
                // GetBuffer returns the whole backing array, which can be longer than Length, so
                // only Length bytes are copied.
                byte[] byteCryptText = new byte[crytoMemStream.Length];
                Array.Copy(crytoMemStream.GetBuffer(), 0, byteCryptText, 0, (int)crytoMemStream.Length);

                keyMachineLicese.SetValue(null, byteCryptText);

                keyMachineLicese.Close();

                crytoStream.Close();
                crytoMemStream.Close();
            }
        }

		#region Getters

		/// <summary>
		/// Get/Set whether the license is an evaluation one
		/// </summary>
		public bool IsEvaluation
		{
			get 
			{
				// False when the client element is missing or its flag is anything other than
				// bool.TrueString.
				bool bResult = false;
				XmlElement eClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
				if (eClient != null)
					bResult = eClient.GetAttribute(AttribName.IS_EVALUATION) == bool.TrueString;
				return bResult;
			} 
		
		}
		/// <summary>
		/// Get/Set whether the license is an Extension one
		/// </summary>
		public bool IsExtension
		{
			get 
			{
				// Defaults to true when the extension element is absent. Any other value than
				// bool.TrueString gives false.
				bool bResult = true;
				XmlElement ext = (XmlElement)m_docLicense.SelectSingleNode(AttribName.EXTENSION);
				if (ext != null)
					bResult = ext.GetAttribute(AttribName.IS_EXTENSION) == bool.TrueString;
				return bResult;
			} 
			
		}
		/// <summary>
		/// Get/Set whether the instance of the license can override its value in the registry if it exists, even if the version be lower
		/// </summary>
		public bool DoOverride
		{
			get 
			{
				// Defaults to true when the override element is absent.
				bool bResult = true;
				XmlElement o = (XmlElement)m_docLicense.SelectSingleNode(AttribName.OVERRIDE);
				if (o != null)
					bResult = o.GetAttribute(AttribName.DO_OVERRIDE) == bool.TrueString;
				return bResult;
			} 
		}
		/// <summary>
		/// Returns if the license uses a trial unlock key
		/// </summary>
		public bool WriteKey
		{
			get 
			{
				// Defaults to true when the element is absent. ReadFromRegestry and
				// ClearUnlockKeys depend on it.
				bool bResult = true;
				XmlElement w = (XmlElement)m_docLicense.SelectSingleNode(AttribName.WRITE_KEY);
				if (w != null)
					bResult = w.GetAttribute(AttribName.DOES_WRITE) == bool.TrueString;
				return bResult;
			} 
		}
		/// <summary>
		/// Get the time that a product is going to live before it has used the first
		/// time, up to an expiration date, or it is a permanent license.
		/// </summary>
		public TimeSpan DaysLeft
		{
			get 
			{
				// Combines a day allowance with an exact date and returns the smaller span. For
				// example, DAYS 30 with FIRST_USED 10 days ago gives 20 days. A DATE 5 days ahead
				// then gives 5. Returns zero when nothing is set.
				TimeSpan s = new TimeSpan(0);
				XmlElement l = (XmlElement)m_docLicense.SelectSingleNode(AttribName.DAYS_LEFT);
				if (l != null)
				{
					if (l.GetAttribute(AttribName.DAYS) != string.Empty)
					{					
						int iDays = 0;
						try
						{
							// An unparsable DAYS value is ignored and leaves iDays at 0, so only
							// DATE can count.
							iDays = int.Parse(l.GetAttribute(AttribName.DAYS));
						}
						catch (Exception){}

						if (iDays > 0)
						{
							if (l.HasAttribute(AttribName.FIRST_USED))
							{
								DateTime firstUsed = DateTime.Parse(l.GetAttribute(AttribName.FIRST_USED));
								// Now can query NTP servers, so this subtraction may go over the
								// network.
								TimeSpan span = Now - firstUsed;                                
                                TimeSpan left = new TimeSpan(iDays, 0, 0, 0);
								s = left - span;
							}
							else
								s = new TimeSpan(iDays, 0, 0, 0);
						}
					}
					if (l.GetAttribute(AttribName.DATE) != string.Empty)
					{					
						DateTime dateExpiration = DateTime.Parse(l.GetAttribute(AttribName.DATE));
						TimeSpan tt = dateExpiration - Now;
						// Ticks 0 means the day allowance gave nothing, so the date alone decides.
						// A negative span from past days is kept if it is smaller.
						if (s > tt || s.Ticks == 0)
							s = tt;
					}
				}
				return s;
			} 
			
		}
		/// <summary>
		/// Get the date of expiration based on time, or a given exact date.
		/// </summary>
		public DateTime ExpiryDate
		{
			get 
			{
				// Defaults to one year from the local clock when the days-left element is absent.
				// This getter uses System.DateTime.Now, not the Now property.
				DateTime result = System.DateTime.Now.AddDays(365);//default 
				XmlElement l = (XmlElement)m_docLicense.SelectSingleNode(AttribName.DAYS_LEFT);
				if (l != null)
				{
					if (l.GetAttribute(AttribName.DAYS) != string.Empty)
					{
						// DAYS is read as a double with fallback 0. A non-positive value makes the
						// expiry now. A DATE attribute, when present, overrides everything above.
						double days = ResourceLoader.GetDouble(l.GetAttribute(AttribName.DAYS), 0);

						if (days > 0)
						{
							if (l.HasAttribute(AttribName.FIRST_USED))
							{
								DateTime firstUsed =  DateTime.Parse(l.GetAttribute(AttribName.FIRST_USED));
								result = firstUsed.AddDays(days);                                
							}
							else
								result= DateTime.Now.AddDays(days);
						}
						else
							result = DateTime.Now;
					}
					if (l.GetAttribute(AttribName.DATE) != string.Empty)
						result= DateTime.Parse(l.GetAttribute(AttribName.DATE));
				}
				return result;
			}
		}
		/// <summary>Retrieves the number of times that the product can run.</summary>
		/// <remarks>The value is controlled by the attribute <b>RUNS</b></remarks>
		public Int32 RunsLeft
		{
			get 
			{
				// -1 means no run limit. For example, RUNS 10 with RUNS_USED 3 gives 7.
				int iResult = -1;
				XmlElement r = (XmlElement)m_docLicense.SelectSingleNode(AttribName.RUNS_LEFT);
				if (r != null && r.GetAttribute(AttribName.RUNS) != string.Empty)
				{
					int iRuns = 0;
					try
					{
						// An unparsable RUNS value leaves 0, which also gives -1.
						iRuns = int.Parse(r.GetAttribute(AttribName.RUNS));
					}
					catch (Exception){}

					if (iRuns > 0)
					{
						if (r.HasAttribute(AttribName.RUNS_USED))
						{
							int iRunsUsed = int.Parse(r.GetAttribute(AttribName.RUNS_USED));
							iResult = iRuns - iRunsUsed;
						}
						else
							iResult = iRuns;
					}
				}
				return iResult;
			}
		}
		/// <summary>Determines id the product is running for the first time.</summary>
		/// <returns><b>true</b> or <b>false</b> depending on the evaluation product.</returns>
		public bool IsFirstTime
		{
			get 
			{
				// True when there is no expiration. Otherwise true when neither FIRSTUSE nor DATE
				// is present on the expiration element, or when FIRSTBINDDATE is.
				bool bResult = HasExpiration;
				
				if (bResult)
				{
					XmlElement e = (XmlElement)m_docLicense.SelectSingleNode(AttribName.EXPIRATION);
					bResult = bResult && ((!(e.HasAttribute(AttribName.FIRSTUSE) || e.HasAttribute(AttribName.DATE)) || e.HasAttribute(AttribName.FIRSTBINDDATE)));
				}
				else
					bResult = true;
				return bResult;
			} 
		}
		/// <summary>
		/// Determines whether the license is bound.
		/// </summary>
		public bool IsBound
		{
			get
			{
				// Requires the binding flag to be set and a BIND element to exist.
				bool bResult = BindToPC;
				if (bResult)
				{
					XmlElement bd = (XmlElement)m_docLicense.SelectSingleNode(AttribName.BIND);
					bResult = (bd != null);
				}
				else
					bResult = false;
				return bResult;
			} 
		}
		/// <summary>
		/// Determines whether the license file is signed.
		/// </summary>
		private bool HasSignature
		{
			get 
			{
				// True only for a non-evaluation or extension license that is first-time, unbound
				// and not in unlock-key mode.
				if (!this.IsEvaluation || IsExtension)
					if (this.IsFirstTime && !this.IsBound)
						return !IsUnlockKeyMode;
				return false;
			} 
		}
		/// <summary>
		/// Whether the component has an expiration period.
		/// </summary>
		public bool HasExpiration
		{
			get 
			{
				// Any one of DAYS, DATE or RUNS being non-empty counts as an expiration.
				XmlElement elemExpiration = (XmlElement)m_docLicense.SelectSingleNode(AttribName.EXPIRATION);
				if (elemExpiration != null)
				{
					return elemExpiration.GetAttribute(AttribName.DAYS) != string.Empty ||
						elemExpiration.GetAttribute(AttribName.DATE) != string.Empty ||
                        elemExpiration.GetAttribute(AttribName.RUNS) != string.Empty;
				}
				return false;
			} 
		
		}
		/// <summary>
		/// Whether the component is binded to a PC.
		/// </summary>
		public bool BindToPC
		{
			get 
			{
				// Compares with bool.TrueString exactly, which matches what the setter writes
				// through bool.ToString.
				XmlElement bd = (XmlElement)m_docLicense.SelectSingleNode(AttribName.LICENSE_BINDING);
				if (bd != null)
					return bd.GetAttribute(AttribName.BIND) == bool.TrueString;
				else
					return false;
			} 
			set
			{
				// The setter changes the document in memory only. Write must be called to persist
				// it, and nothing happens without a binding element.
				XmlElement bd = (XmlElement)m_docLicense.SelectSingleNode(AttribName.LICENSE_BINDING);
				if (bd != null)
					bd.SetAttribute(AttribName.BIND, value.ToString());
			}
		
		}

		/// <summary>
		/// Gets whether the license information is updatable.
		/// </summary>
		public bool UpdatableCustomValues
		{
			get 
			{
				// True only when the UPDATABLE attribute equals bool.TrueString.
				XmlElement containsCustomValues = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CONTAINSCUSTOMVALUES);
				if (containsCustomValues != null)
					return containsCustomValues.GetAttribute(AttribName.UPDATABLE) == bool.TrueString;
				else
					return false;
			} 

		}

		/// <summary>
		/// Serves as marker to tell whether to initialize something from registry or not.
		/// </summary>
		private bool ReadFromRegestry
		{
			get
			{
				// Reduces to: expiration, or unlock or activation mode together with WriteKey, or
				// updatable custom values, or PC binding. For example, unlock mode with WriteKey
				// false and nothing else gives false.
				if (HasExpiration ||
                    !(!IsUnlockKeyMode && !IsActivationKeyMode || !WriteKey) || UpdatableCustomValues || BindToPC)
					return true;
				return false;
			}
		}
		/// <summary>
		/// Serves as marker to tell whether to rewrite registry or not.
		/// </summary>
		private bool RewriteRegistry
		{
			// True whenever the license is not bound.
			get { return (!IsBound); }
		}
		/// <summary>
		/// Whether the NTP server configured to telling the date/time. 
		/// </summary>
		private bool IsNTPConfigured
		{
			get
			{
				// Configured means a non-empty SERVER_NAME attribute on the NTP element.
				XmlElement x = (XmlElement)m_docLicense.SelectSingleNode(AttribName.NTP);
				if (x != null)
					return x.GetAttribute(AttribName.SERVER_NAME) != string.Empty;
				else
					return false;
			}
		}

        public int UnlockKeyMode
        {
            get
            {
                // Defaults to 1 when the client element is absent, and 1 is also the parse
                // fallback.
                int versionMode = 1;

                XmlElement eClient = (XmlElement)m_docLicense.SelectSingleNode(AttribName.CLIENT);
                if (eClient != null)
                    versionMode = ResourceLoader.GetInteger(eClient.GetAttribute(AttribName.VER_MODE), 1);

                return versionMode;
            }
        }

		/// <summary>
		/// Gets the current date.
		/// </summary>
		public DateTime Now
		{
			get
			{
				// Starts from the local clock. If NTP is configured, servers from the
				// comma-separated SERVER_NAME are tried in order, and the first that answers
				// supplies the time. For example, with "a,b", if a fails the code waits 100 ms and
				// tries b. If every server fails, local time is returned.
				DateTime dtNow = System.DateTime.Now;

                // Begin NTP
                if (IsNTPConfigured)
                {
                    XmlElement ntp = (XmlElement)m_docLicense.SelectSingleNode(AttribName.NTP);
                    string[] strArrNTP = ntp.GetAttribute(AttribName.SERVER_NAME).Split(new Char[] { ',' });

				    foreach (String strNTP in strArrNTP)
				    {
                        NtpClient ntpClient = new NtpClient(strNTP);
					    bool bVal = false;
					    try
					    {
						    ntpClient.Connect();
						    dtNow = ntpClient.ReceiveTimestamp;
						    bVal = true;
					    }
					    catch
					    {
						    Thread.Sleep(100);
						    continue;
					    }
					    if (bVal)
						    break;
				    }
                }
                // End NTP

				return dtNow;
			}
		}

		/// <summary>
		/// Checks whether the product can be use.
		/// </summary>
		/// <returns><b>true</b> if it is expired</returns>
		public bool IsExpired
		{
			// Checks each configured limit against Now, updates counters in the VALUES element and
			// writes them back. Once expired, it sets FORCEEXPIRE so later calls stay expired.
			get 
			{
				// This starting value is replaced in both branches below.
				bool result = true; 

				if (HasExpiration)
				{
					XmlElement r = (XmlElement)m_docLicense.SelectSingleNode(AttribName.VALUES);
					// A persisted FORCEEXPIRE of True short-circuits all the checks that follow.
					result = r.GetAttribute(AttribName.FORCEEXPIRE) == bool.TrueString;
					
					if (!result)
					{
                        if (r.HasAttribute(AttribName.TODAYDATE))
                        {
                            System.DateTime timestamp = System.DateTime.Parse(r.GetAttribute(AttribName.TODAYDATE));

                            // A stored TODAYDATE on or after the current time means expired. For
                            // example, a TODAYDATE of tomorrow expires the license today.
                            if (timestamp >= Now)
                                result = true;
                        }

                        if (!result)
                        {
                            // FIRSTUSE gives allowed days, measured from FIRSTUSECOUNTED. On the
                            // first pass FIRSTUSECOUNTEDSTART is stamped instead. In both cases
                            // FIRSTUSECOUNTED is then overwritten with the current time, so the
                            // next call measures from this call.
                            if (r.GetAttribute(AttribName.FIRSTUSE) != string.Empty)
                            {
                                int f = ResourceLoader.GetInteger(r.GetAttribute(AttribName.FIRSTUSE), 0);
                                if (f > 0)
                                {
                                    if (r.HasAttribute(AttribName.FIRSTUSECOUNTED))
                                    {
                                        DateTime firstdate = DateTime.Parse(r.GetAttribute(AttribName.FIRSTUSECOUNTED));
                                        if ((Now - firstdate).TotalDays <= f)
                                            result = false;
                                        else
                                            result = true;
                                    }
                                    else
                                    {
                                        r.SetAttribute(AttribName.FIRSTUSECOUNTEDSTART, Now.ToString(ConstantsLic.DATETIME_PATTERN));
                                        this.Write();
                                        result = false;
                                    }
                                    r.SetAttribute(AttribName.FIRSTUSECOUNTED, Now.ToString(ConstantsLic.DATETIME_PATTERN));
                                    this.Write();
                                }
                            }

                            // The DATE check always assigns result, so it can overrule the outcome
                            // of the FIRSTUSE check. For example, an exhausted FIRSTUSE with DATE
                            // still in the future gives not expired.
                            if (r.GetAttribute(AttribName.DATE) != string.Empty)
                            {
                                DateTime date = DateTime.Parse(r.GetAttribute(AttribName.DATE));
                                if (Now <= date)
                                    result = false;
                                else
                                    result = true;
                                // Records when the date check last ran.
                                r.SetAttribute(AttribName.DATECOUNTED, Now.ToString(ConstantsLic.DATETIME_PATTERN));
                                this.Write();
                            }

                            if (r.GetAttribute(AttribName.RUNS) != string.Empty)
                            {
                                // RUNS with fallback 0. Non-positive values skip run counting.
                                int runAllowed = ResourceLoader.GetInteger(r.GetAttribute(AttribName.RUNS), 0);
                                if (runAllowed > 0)
                                {
                                    if (r.HasAttribute(AttribName.RUNSCOUNTED))
                                    {
                                        // Allowed while the count does not exceed RUNS, and the
                                        // count is raised each time. For example, RUNS 3 with
                                        // RUNSCOUNTED 3 passes and stores 4. The next call then
                                        // expires.
                                        int runningstime = int.Parse(r.GetAttribute(AttribName.RUNSCOUNTED));
                                        if (runningstime <= runAllowed)
                                        {
                                            result = false;
                                            runningstime++;
                                            r.SetAttribute(AttribName.RUNSCOUNTED, runningstime.ToString());
                                            this.Write();
                                        }
                                        else
                                            result = true;
                                    }
                                    else
                                    {
                                        result = false;
                                        // Without RUNSCOUNTED, only RUNSCOUNTEDFIRST is set, and
                                        // this run is allowed.
                                        r.SetAttribute(AttribName.RUNSCOUNTEDFIRST, ConstantsLic.CREATE_FIRST_RUN);
                                        this.Write();
                                    }
                                }
                            }
                        }
                    }

					// Expiry is made permanent in the document and persisted when m_oKey is set.
					if (result)
					{
						r.SetAttribute(AttribName.FORCEEXPIRE, bool.TrueString);
						this.Write();
					}
				}
				else
                    result = false; // no expiration, so it cannot be expired.

				return result;
			}
		}
		/// <summary>
		/// Whether the license is in trial mode.
		/// </summary>
		public bool IsUnlockKeyMode
		{
			get 
			{
				// The VALUES element's presence alone means unlock-key mode. IsExpired reads its
				// counters from that same element.
				XmlElement elemValues = (XmlElement)m_docLicense.SelectSingleNode(AttribName.VALUES);
								
				return (elemValues != null);
			}
		}

        /// <summary>
        /// Whether the license is in activation mode.
        /// </summary>
        public bool IsActivationKeyMode
        {
            get
            {
                // The ACTIVATION_MODE element's presence alone means activation mode.
                XmlElement elemValues = (XmlElement)m_docLicense.SelectSingleNode(AttribName.ACTIVATION_MODE);

                return (elemValues != null);
            }
        }
		
		/// <summary>
		/// Returns the date of the development license.
		/// </summary>
		/// <returns>Date Time with the development license.</returns>
		public DateTime SubscriptionDate
		{
			get
			{
                // Without a subscription date, the current time from Now, possibly NTP, is
                // returned.
                DateTime subDate = this.Now;
                XmlElement elemSub = (XmlElement)m_docLicense.SelectSingleNode(AttribName.SUBSCRIPTION);
                if (elemSub != null && elemSub.GetAttribute(AttribName.SUB_DATE) != string.Empty)
                        subDate = DateTime.Parse(elemSub.GetAttribute(AttribName.SUB_DATE));

                return subDate;
			}
		}

		/// <summary>
		/// Gets the number of days that the maintenance team is covering the product.
		/// </summary>
		/// <returns>TimeSpan with the days of left.</returns>
		public TimeSpan SubscriptionDaysLeft
		{
			get 
			{
				// The SUB_DAYS attribute gates the calculation, but the span is taken from the
				// SUBSCRIPTION_EXPIRY_DATE attribute. Zero when absent.
				TimeSpan t = new TimeSpan(0);
				XmlElement elemSub = (XmlElement)m_docLicense.SelectSingleNode(AttribName.SUBSCRIPTION);
				if (elemSub != null && elemSub.GetAttribute(AttribName.SUB_DAYS) != string.Empty)
				{
					DateTime subExpiration = DateTime.Parse(elemSub.GetAttribute(ConstantsLic.SUBSCRIPTION_EXPIRY_DATE));
					t =  subExpiration - this.Now ;
				}
				
				return t;
			}
		}
		/// <summary>Returns a custom value.</summary>
		/// <param name="strKey">custom key</param>
		/// <returns>key value</returns>
		public string GetCustomValue(string strKey)
		{
            // The XPath is built by concatenating AttribName.VALUE, the key and
            // AttribName.CUSTOMVALUE_BRACE. A missing document or element gives an empty string.
            string vcValue = String.Empty;

			if (m_docLicense != null)
			{
                XmlElement element = (XmlElement)m_docLicense.SelectSingleNode(AttribName.VALUE + strKey + AttribName.CUSTOMVALUE_BRACE);
				
				if (element != null)
					vcValue = element.GetAttribute(AttribName.CUSTOMVALUE); 
			}

			return vcValue;
		}

		/// <summary>Sets a custom values</summary>
		/// <param name="strKey">key name</param>
		/// <param name="strVal">key value</param>
		public void SetCustomValue(string strKey, string strVal)
		{
			if (m_docLicense!=null)
			{
				// The lookup path here is built from ConstantsLic.CUSTOMVALUE1 and CUSTOMVALUE2,
				// not the AttribName pieces GetCustomValue uses.
				XmlElement e = (XmlElement)m_docLicense.SelectSingleNode(ConstantsLic.CUSTOMVALUE1 + strKey + ConstantsLic.CUSTOMVALUE2 );
				if (e == null)
				{
					// A missing entry is appended to the document root with its name set, then
					// filled below.
					e = (XmlElement)m_docLicense.DocumentElement.AppendChild(m_docLicense.CreateElement(AttribName.CUSTOMVALUE));
					e.SetAttribute(AttribName.CUSTOMVALUE_NAME, strKey);
				}
				e.SetAttribute(AttribName.CUSTOMVALUE_VALUE, strVal);

                // Each set is persisted immediately when a registry key is open.
                Write();
			}
		}

		/// <summary>
		/// Returns whether the component is able to run.
		/// </summary>
		/// <returns>True or False depending on the principal conditions.</returns>
		public bool IsValid
		{
			get
			{
				bool bValid = false;
				
				// Validity is decided entirely by the validator.
				bValid = this.m_oLicenseValidator.IsValid;

				return bValid;
			}
		}

		public InvalidValidator InvalidValidator
		{
			// Forwarded from the validator.
			get { return this.m_oLicenseValidator.InvalidValidator;}
		}

		/// <summary>The license can be checked twice, this is, when a message box appears with a nag screen.</summary>
		public bool DoubleCheckUnlockKey
		{
			// Plain flag with no side effects.
			get { return this.m_bDoubleCheckUnlockKey; }
			set { this.m_bDoubleCheckUnlockKey = value; }
		}

		/// <summary>Gets a value indicating whether to use the machine key store.</summary>
		public bool UseMachineKeyStore
		{
			// Read by GetRSACryptoServiceProvider to choose the key store.
			get { return m_licenseKeyProvider.UseMachineKeyStore; }
		}

		/// <summary>Gets a service index.</summary>
		public int ServiceIndex
		{
			// Passed through from the provider unchanged.
			get { return m_licenseKeyProvider.ServiceIndex; }
		}

		/// <summary>Gets a license key provider.</summary>
		public ILicenseKeyProvider LicenseKeyProvider
		{
			// The same provider instance the constructor received.
			get { return m_licenseKeyProvider; }
		}

        /// <summary>Gets user data</summary>
        public string UserData
        {
            // Forwarded from the validator.
            get { return m_oLicenseValidator.UserData; }
        }

        public string CustomerID
        {
            // Forwarded from the validator.
            get { return m_oLicenseValidator.CustomerID; }
        }

        public string LicenseID
        {
            // Forwarded from the validator.
            get { return m_oLicenseValidator.LicenseID; }
        }

        /// <summary>Clears all unlock keys for this license handler</summary>
        public void ClearUnlockKeys()
        {
            // Removes the trial methodology and computer attributes. The change is persisted only
            // when WriteKey is true, so otherwise it lasts for this instance only.
            XmlElement e = (XmlElement)m_docLicense.SelectSingleNode(AttribName.TRIAL);
            if (e != null)
            {
                e.RemoveAttribute(AttribName.TRIAL_METHODOLOGY);
                e.RemoveAttribute(AttribName.TRIAL_COMPUTER);

                if (this.WriteKey)
                    this.Write();
            }
        }

        /// <summary>Gets extension assembly version format</summary>
        public string AssemblyVersionFormat
        {
            get
            {
                // Falls back to Util.VERSION_FORMAT when the element or its attribute is missing.
                XmlElement elemVersion = (XmlElement)m_docLicense.SelectSingleNode(ConstantsLic.ASSEMBLY_VERSION);
                if (elemVersion != null)
                {
                    if (elemVersion.HasAttribute(ConstantsLic.ASSEMBLY_VERSION_ATTRIB))
                        return elemVersion.GetAttribute(ConstantsLic.ASSEMBLY_VERSION_ATTRIB);
                    else
                        return Util.VERSION_FORMAT;
                }
                else
                    return Util.VERSION_FORMAT;
            }
        }

        /// <summary>Gets the new extension ID</summary>
        public int NewExtensionID
        {
            // -1 unless the constructor's extension branch ran.
            get { return m_iNewExtensionID; }
        }

        /// <summary>Gets the old extension ID</summary>
        public int OldExtensionID
        {
            // -1 unless the constructor's extension branch ran.
            get { return m_iOldExtensionID; }
        }

        /// <summary>Gets the packets sender</summary>
        public UdpSocket UdpSocket
        {
            get
            {
                // Created once, on first successful access. While the broadcast element lacks a
                // URL or port it stays null, and each call checks again.
                if (m_udpSocket == null)
                {
                    XmlElement eBroadcastMessage = (XmlElement)m_docLicense.SelectSingleNode(AttribName.BROADCAST_MESSAGE);
                    if (eBroadcastMessage != null)
                    {
                        if (eBroadcastMessage.HasAttribute(AttribName.BROARCAST_URL) && eBroadcastMessage.HasAttribute(AttribName.BROARCAST_PORT))
                            m_udpSocket = new UdpSocket(eBroadcastMessage.GetAttribute(AttribName.BROARCAST_URL),
                                               ResourceLoader.GetInteger(eBroadcastMessage.GetAttribute(AttribName.BROARCAST_PORT), 15454));
                    }
                }

                return m_udpSocket;
            }
        }

        /// <summary>
        /// Builds a single-element XML string carrying the licensed assembly's full name, the
        /// message type and extra text. LicensedAssembly must be set before calling.
        /// </summary>
        public string PrepareMessage(string message, string moreInformation)
        {
            XmlDocument eMessage = new XmlDocument();

            eMessage.AppendChild(eMessage.CreateElement(AttribName.BROADCAST_MESSAGE));
            eMessage.DocumentElement.SetAttribute(AttribName.LICENSED_ASSEMBLY, m_assembly.FullName);
            eMessage.DocumentElement.SetAttribute(AttribName.TYPE, message);
            eMessage.DocumentElement.SetAttribute(AttribName.MORE_INFO, moreInformation);

            return eMessage.DocumentElement.OuterXml;
        }

        public XmlDocument DecryptCustomerInfo(string customerInfo)
        {
            XmlDocument eCustomerInfo = new XmlDocument();

            // Decrypted by the validator with the provider's license key and parsed as XML. Text
            // that is not XML makes LoadXml throw.
            String strData = m_oLicenseValidator.Decrypt(customerInfo, m_licenseKeyProvider.LicenseKey);
            eCustomerInfo.LoadXml(strData);

            return eCustomerInfo;
        }

        #endregion Getters

        #endregion Handler Properties
    }

}
