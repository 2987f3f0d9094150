/*
 * Decides whether a licensed assembly may run by testing an XML license document against the
 * assemblies, the machine, the clock, supplied keys and peers on the network. IsValid first
 * matches the licensed assembly's company, product and version, then walks the product condition
 * nodes. For each node it uses GetValidationCheck to turn the node's check name into one of the
 * private check methods, and it stops at the first failure, leaving the reason in
 * InvalidValidator. Unlock keys are parsed by the nested LicenseParser against a key format
 * decrypted from the license, then verified by an RSA signature or an encrypted SHA-1 hash carried
 * in the product key. Activation keys are RSA signatures over a product ID built from the device
 * ID. Symmetric ciphers come from the encryption password through CreateCryptoAlgorithm and
 * DeCompose, and checks that record dates or keys can persist the license through the license
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Cylarel.Chart.CF;
using Cylarel.Chart.CF.Licensing;

#region Validator

/// <summary>
/// One instance carries state across calls: the latest failure reason, the accepted unlock and
/// activation keys, the fields decoded from the unlock key, and the UDP listener registration made
/// by the first ping check.
/// </summary>
internal class LicenseValidator
{
      /// <summary>
      /// Base64 text that CreateCryptoAlgorithm decodes as UTF-16, reorders with DeCompose and
      /// reads as XML holding the symmetric key and IV. Every encryption and decryption in this
      /// class derives its cipher from it.
      /// </summary>
      private string encryptionPassword;

      /// <summary>
      /// Composite string that DeCompose turns into an XML document. That document holds the RSA
      /// key and the signed or encrypted hash used by CheckUnlockKey, and the activation public key
      /// used by CheckActivationKey.
      /// </summary>
      private string productKey;

      private string productName;

      /// <summary>
      /// Every check reads this document by XPath and some also write attributes into it; those
      /// changes stay in memory until licenseManager.Write runs.
      /// </summary>
      private XmlDocument licenseDoc;

      /// <summary>
      /// Set through the UnlockKey property and overwritten by CheckUnlockKey only when a key is
      /// accepted; whether it is null also changes how InternalProductID is built.
      /// </summary>
      private string unlockKey;

      /// <summary>
      /// After a successful CheckActivationKey this holds the key with PhoneFormatDelimiter
      /// removed.
      /// </summary>
      private string activationKey;

      private Assembly callingAssembly;

      private Assembly licensedAssembly;

      /// <summary>
      /// Attribute instances keyed by their type's simple name (Type.Name).
      /// </summary>
      private Dictionary<string, Attribute> attributes;

      /// <summary>
      /// Set by CheckDateLimitation each time it stamps dates into the license; IsValid writes the
      /// license and clears the flag only when every condition passed.
      /// </summary>
      private bool doWriteLicense;

      private LicenseManager licenseManager;

      /// <summary>
      /// Latest failure reason. Checks and IsValid assign new instances but nothing in this class
      /// resets it to null, so a reason from an earlier call can still be present.
      /// </summary>
      private InvalidValidator invalidValidator;

      /// <summary>
      /// Guards the one-time event subscription and StartListener call in CheckPingInPingOut, so
      /// repeated checks attach OnPingDataReceived only once.
      /// </summary>
      private bool isListening;

      /// <summary>
      /// Used as a set of peer endpoints, each endpoint mapped to itself. It is created on the
      /// first ping check and cleared before each ping, and OnPingDataReceived adds and removes
      /// entries as replies arrive.
      /// </summary>
      private Dictionary<IPEndPoint, IPEndPoint> channels;

      private string userData = "";

      private string customerID = "";

      private string licenseID = "";

      /// <summary>
      /// Auto-reset event that CheckPingInPingOut waits on, for at most the configured timeout,
      /// before it counts channels.
      /// </summary>
      private AutoResetEvent channelsEvent = new AutoResetEvent(false);

      private int channelCount = 1;

      /// <summary>
      /// Only stores the collaborators. LicensedAssembly must be assigned before IsValid is read,
      /// because IsValid dereferences it when the assembly check fails. CallingAssembly, UnlockKey
      /// and ActivationKey are needed only by the checks that read them.
      /// </summary>
      public LicenseValidator(LicenseManager licenseManager, string encryptionPassword,
            string productKey, XmlDocument license, string productName)
      {
            this.licenseManager = licenseManager;
            this.encryptionPassword = encryptionPassword;
            this.productKey = productKey;
            this.licenseDoc = license;
            this.productName = productName;
      }

      /// <summary>
      /// Returns true only when the license element at xPath exists, the assembly has an
      /// AssemblyCompanyAttribute, and the attribute's Company equals the element's attribute under
      /// ordinal, case-sensitive string equality. A missing element or attribute returns false
      /// without recording a reason; only a real mismatch records the assembly's company in
      /// invalidValidator.
      /// </summary>
      private bool CheckCompany(Assembly assembly, string xPath, string attributeName)
      {
            bool retVal = false;

            XmlElement xmlElement = (XmlElement)this.licenseDoc.SelectSingleNode(xPath);
            if (xmlElement != null)
            {
                  AssemblyCompanyAttribute attribute = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
                  if (attribute != null)
                  {
                        if (attribute.Company == xmlElement.GetAttribute(attributeName))
                              retVal = true;

                        else
                              invalidValidator = new InvalidValidator(ResourceStrings.CompanyMismatchMessage,
                                    ProblemSource.IllegalValue, attribute.Company, "");
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Same pattern as CheckCompany, applied to AssemblyProductAttribute.Product. It returns
      /// false with no reason when the element or attribute is absent, and false with the
      /// assembly's product name recorded on a mismatch.
      /// </summary>
      private bool CheckProductName(Assembly assembly, string xPath, string attributeName)
      {
            bool retVal = false;

            XmlElement xmlElement = (XmlElement)this.licenseDoc.SelectSingleNode(xPath);
            if (xmlElement != null)
            {
                  AssemblyProductAttribute attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
                  if (attribute != null)
                  {
                        if (attribute.Product == xmlElement.GetAttribute(attributeName))
                              retVal = true;

                        else
                              invalidValidator = new InvalidValidator(ResourceStrings.ProductNameMismatchMessage,
                                    ProblemSource.IllegalValue, attribute.Product, "");
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Compares the assembly's version with the license version one component at a time. The
      /// format from the license manager decides which components take part.
      /// </summary>
      private bool CheckVersion(Assembly assembly, string xPath, string attributeName)
      {
            bool retVal = false;

            XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(xPath);
            if (xmlElement != null)
            {
                  AssemblyName assemblyName = assembly.GetName();
                  if (assemblyName != null)
                  {
                        // Throws FormatException or ArgumentException when the attribute is empty
                        // or is not a version string, and nothing here catches that. A two-part
                        // value such as "2.1" yields Build and Revision of -1, which match only
                        // where the assembly's components are also -1 or the format skips them.
                        Version xmlVersion = new Version(xmlElement.GetAttribute(attributeName));

                        // The default format is built first so that an AssemblyVersionFormat that
                        // fails to parse leaves it in place; the empty catch swallows any
                        // exception from the second construction.
                        ProductVersion assemblyVersion = new ProductVersion(ResourceStrings.DefaultAssemblyVersionFormat);
                        try
                        {
                              assemblyVersion = new ProductVersion(this.licenseManager.AssemblyVersionFormat);
                        }
                        catch { }

                        Version fullVersion = assemblyName.Version;
                        if ((((assemblyVersion.Major > -1) && (fullVersion.Major == xmlVersion.Major)) || assemblyVersion.Major < 0)
                              && (((assemblyVersion.Minor > -1) && (fullVersion.Minor == xmlVersion.Minor)) || assemblyVersion.Minor < 0)
                              && (((assemblyVersion.Build > -1) && (fullVersion.Build == xmlVersion.Build)) || assemblyVersion.Build < 0)
                              && (((assemblyVersion.Revision > -1) && (fullVersion.Revision == xmlVersion.Revision)) || assemblyVersion.Revision < 0))
                              retVal = true;
                        else
                              invalidValidator = new InvalidValidator(ResourceStrings.VersionMismatchMessage,
                                    ProblemSource.IllegalValue, fullVersion.ToString(), "");
                  }
            }
            return retVal;
      }

      private bool CheckLicensedCompany(Assembly assembly)
      {
            return CheckCompany(assembly, ResourceStrings.LicenseCompanyPath, ResourceStrings.LicenseCompanyAttr);
      }

      private bool CheckLicensedProductName(Assembly assembly)
      {
            return CheckProductName(assembly, ResourceStrings.LicenseProductNamePath, ResourceStrings.LicenseProductNameAttr);
      }

      private bool CheckLicensedVersion(Assembly assembly)
      {
            return CheckVersion(assembly, ResourceStrings.LicenseVersionPath, ResourceStrings.LicenseVersionAttr);
      }

      /// <summary>
      /// The licensed assembly must pass company, then product name, then version. The &amp;&amp;
      /// stops at the first failure, so invalidValidator names that first mismatch. Returns false
      /// with no reason when LicensedAssembly was never set.
      /// </summary>
      private bool CheckLicensedAssembly()
      {
            bool retVal = false;

            if (licensedAssembly != null)
            {
                  retVal = CheckLicensedCompany(licensedAssembly) && CheckLicensedProductName(licensedAssembly) && CheckLicensedVersion(licensedAssembly);
            }
            return retVal;
      }

      /// <summary>
      /// Each caller-side check returns false without a reason when CallingAssembly is null;
      /// otherwise it runs the shared comparison with caller-specific license paths.
      /// </summary>
      private bool CheckCallingAssemblyCompany()
      {
            bool retVal = false;

            if (callingAssembly != null)
            {
                  retVal = CheckCompany(callingAssembly, ResourceStrings.CallerCompanyPath, ResourceStrings.CallerCompanyAttr);
            }
            return retVal;
      }

      private bool CheckCallingAssemblyProductName()
      {
            bool retVal = false;

            if (callingAssembly != null)
            {
                  retVal = CheckProductName(callingAssembly, ResourceStrings.CallerProductNamePath, ResourceStrings.CallerProductNameAttr);
            }
            return retVal;
      }

      private bool CheckCallingAssemblyVersion()
      {
            bool retVal = false;

            if (callingAssembly != null)
            {
                  retVal = CheckVersion(callingAssembly, ResourceStrings.CallerVersionPath, ResourceStrings.CallerVersionAttr);
            }
            return retVal;
      }

      /// <summary>
      /// Compares a text taken from a binary registry value under the current user with the license
      /// attribute. Returns false without a reason when the key, the license element or the value
      /// is missing.
      /// </summary>
      private bool CheckLongDateFormat()
      {
            bool retVal = false;

            RegistryKey _root = Registry.CurrentUser.OpenSubKey(
                  ResourceStrings.ClockRegistryPath);

            if (_root != null)
            {
                  XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(
                        ResourceStrings.LongDateFormatPath);
                  if (xmlElement != null)
                  {
                        byte[] values = (byte[])_root.GetValue(
                              ResourceStrings.LongDateFormatValueName, null);
                        if (values != null)
                        {
                              // Decodes the 72 bytes that start at byte offset 72 as UTF-16, which
                              // is 36 characters, and keeps the text before the first NUL. A value
                              // shorter than 144 bytes makes GetString throw
                              // ArgumentOutOfRangeException, and a value of another registry type
                              // fails the byte[] cast; neither is caught here.
                              string s = Encoding.Unicode.GetString(values, 72, 72);
                              string clockFormat = s.Split('\0')[0];
                              if (clockFormat == xmlElement.GetAttribute(ResourceStrings.LongDateFormatAttr))
                                    retVal = true;

                              else
                                    invalidValidator = new InvalidValidator(ResourceStrings.LongDateFormatMismatchMessage,
                                          ProblemSource.IllegalValue, clockFormat, "");
                        }
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Compares the locale value under the international registry key with the license attribute
      /// using exact string equality. Returns false without a reason when the key or the license
      /// element is absent.
      /// </summary>
      private bool CheckLocale()
      {
            bool retVal = false;

            RegistryKey _root = Registry.CurrentUser.OpenSubKey(
                  ResourceStrings.InternationalRegistryPath);

            if (_root != null)
            {
                  XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(
                        ResourceStrings.LocalePath);
                  if (xmlElement != null)
                        if (_root.GetValue(
                              ResourceStrings.LocaleValueName).ToString() == xmlElement.GetAttribute(
                              ResourceStrings.LocaleAttr))
                              retVal = true;

                        else
                              invalidValidator = new InvalidValidator(ResourceStrings.LocaleMismatchMessage,
                                    ProblemSource.IllegalValue,
                                    _root.GetValue(ResourceStrings.LocaleValueName).ToString(), "");
            }
            return retVal;
      }

      /// <summary>
      /// Passes when the processor count reported by DeviceIdentifier.GetSystemInfo is at most the
      /// maximum stated in the license. Returns false without a reason when the license has no
      /// element for it.
      /// </summary>
      private bool CheckCoresCount()
      {
            bool retVal = false;

            Cylarel.Chart.CF.Licensing.SystemInfo systemInfo;
            DeviceIdentifier.GetSystemInfo(out systemInfo);

            XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(
                  ResourceStrings.CoresCountPath);
            if (xmlElement != null)
            {
                  int cpusCount = systemInfo.dwNumberOfProcessors;
                  uint cpusCountMax = 0;
                  // An empty or non-numeric maximum leaves cpusCountMax at 0. The check then
                  // passes only for a reported count of 0 or less; for example, a count of 4
                  // against that maximum fails and records "4".
                  try
                  {
                        cpusCountMax = uint.Parse(
                              xmlElement.GetAttribute(ResourceStrings.CoresCountAttr));
                  }
                  catch (Exception) { }
                  if (cpusCount <= cpusCountMax)
                        retVal = true;
                  else
                        invalidValidator = new InvalidValidator(ResourceStrings.CoresCountMessage,
                              ProblemSource.IllegalValue, cpusCount.ToString(), "");
            }
            return retVal;
      }

      private bool CheckIpAddress()
      {
            return false;
      }

      private bool CheckSystemInfoID(string systemInfoID)
      {
            return false;
      }

      /// <summary>
      /// With no device ID element in the license, an empty one is appended under the product
      /// conditions element and the check passes; the new element exists only in memory unless the
      /// license is written later. With the element present, the result comes from CheckIpAddress.
      /// A license that has neither element throws.
      /// </summary>
      private bool CheckDeviceID()
      {
            bool retVal = false;

            XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(
                  ResourceStrings.DeviceIDPath);
            if (xmlElement == null)
            {
                  XmlElement productCondition = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ProductConditionsPath);
                  if (productCondition == null)
                        throw new Exception(ResourceStrings.NoProductConditionMessage);
                  else
                  {
                        xmlElement = (XmlElement)productCondition.AppendChild(
                              licenseDoc.CreateElement(ResourceStrings.DeviceIDElementName));
                        retVal = true;
                  }
            }
            else
                  retVal = CheckIpAddress();
            // On failure the recorded value is this machine's encrypted SystemInfo string.
            if (!retVal)
                  invalidValidator = new InvalidValidator(ResourceStrings.DeviceIDMessage,
                        ProblemSource.IllegalValue, SystemInfo, "");
            return retVal;
      }

      private bool CheckMacAddress()
      {
            return true;
      }

      private byte[] Transform(byte[] inStream, ICryptoTransform decryptor)
      {
            byte[] retVal = null;
            retVal = decryptor.TransformFinalBlock(inStream, 0, inStream.Length);
            return retVal;
      }

      /// <summary>
      /// Validates an unlock key in two stages. First LicenseParser checks the key's shape and
      /// decrypts its segments against a format taken from the license; then a hash of the parser's
      /// static text is checked against data in the product key. Exceptions raised inside are
      /// caught and recorded as a validation failure, including XPath misses that surface as
      /// NullReferenceException and bad base64.
      /// </summary>
      private bool CheckUnlockKey(string unlockKey)
      {
            bool retVal = false;

            try
            {
                  XmlElement encryptionSettings = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.EncryptionSettingsPath);

                  // The format the parser works from is stored encrypted in the license's
                  // user-data attribute, so it is decrypted with the same password before parsing.
                  string serialNoString = Decrypt(encryptionSettings.GetAttribute(ResourceStrings.UserDataAttr), encryptionPassword);

                  SymmetricAlgorithm symAlg = CreateCryptoAlgorithm(encryptionPassword);
                  // The parser gets the same symmetric algorithm instance and decrypts the key's
                  // hex segments with it.
                  var un = new LicenseParser(symAlg, serialNoString, unlockKey);
                  if (un.IsValid)
                  {
                        // The decoded user data and IDs are copied as soon as the key parses,
                        // before the hash is checked, so they can hold values even when the key is
                        // then rejected.
                        userData = un.UserData;
                        customerID = un.CustomerID;
                        licenseID = un.LicenseID;
                        string publicKey = DeCompose(productKey);

                        XmlDocument externalKeyDoc = new XmlDocument();
                        externalKeyDoc.LoadXml(publicKey);
                        XmlElement xmlDigest;

                        // UnlockKeyMode 1 looks up a signed hash and any other mode an encrypted
                        // hash. Only modes 1 and 2 can set retVal, so with a digest present any
                        // other mode ends with the hash-mismatch reason.
                        if (licenseManager.UnlockKeyMode == 1)
                              xmlDigest = (XmlElement)externalKeyDoc.SelectSingleNode(ResourceStrings.SignedHashPath);
                        else
                              xmlDigest = (XmlElement)externalKeyDoc.SelectSingleNode(ResourceStrings.EncryptedHashPath);

                        // FirstChild is read without a null check, so an empty digest element
                        // throws and is handled by the catch below.
                        if (xmlDigest != null && xmlDigest.FirstChild.NodeType == XmlNodeType.Text)
                        {
                              var provider = new SHA1Managed();
                              // The hash is SHA-1, 20 bytes, over the UTF-16 bytes of the parser's
                              // Static text, which is the format with the key's values put in.
                              // Both modes compare against this value.
                              byte[] b = Encoding.Unicode.GetBytes(un.Static);
                              byte[] hash = provider.ComputeHash(b);

                              XmlElement rsaKey = (XmlElement)externalKeyDoc.DocumentElement.SelectSingleNode(ResourceStrings.KeyPath);
                              if (licenseManager.UnlockKeyMode == 1)
                              {
                                    RSACryptoServiceProvider rsa = RsaFromXmlString(rsaKey.OuterXml);
                                    var sigText = (XmlText)xmlDigest.FirstChild;
                                    var sigBytes = Convert.FromBase64String(sigText.Data);

                                    // Mode 1 verifies an RSA signature over the precomputed hash,
                                    // naming the algorithm by the OID that CryptoConfig maps from
                                    // the configured hash name.
                                    retVal = rsa.VerifyHash(hash, CryptoConfig.MapNameToOID
                                          (ResourceStrings.HashAlgorithmName), sigBytes);
                              }
                              else if (licenseManager.UnlockKeyMode == 2)
                              {
                                    // Mode 2 decrypts the base64 digest text with the symmetric
                                    // key, reads the plaintext as UTF-8 base64, and compares the
                                    // resulting bytes with the hash. It passes only when the
                                    // lengths are equal and every byte matches; a length other
                                    // than 20 fails at once.
                                    var sigText = (XmlText)xmlDigest.FirstChild;
                                    ICryptoTransform decryptor = symAlg.CreateDecryptor();
                                    var encrHashBytes = Convert.FromBase64String(sigText.Data);
                                    var inHashBytes = decryptor.TransformFinalBlock(encrHashBytes, 0, encrHashBytes.Length);
                                    var decryptedHashBytes = Convert.FromBase64String(Encoding.UTF8.GetString(inHashBytes,
                                          0, inHashBytes.Length));

                                    if (decryptedHashBytes.Length == hash.Length)
                                    {
                                          retVal = true;
                                          for (int i = 0; i < decryptedHashBytes.Length; i++)
                                                if (decryptedHashBytes[i] != hash[i])
                                                {
                                                      retVal = false;
                                                      break;
                                                }
                                    }
                              }
                              // Only an accepted key replaces the stored UnlockKey; a rejected one
                              // leaves the earlier value.
                              if (retVal)
                                    this.unlockKey = unlockKey;
                              else
                                    invalidValidator = new InvalidValidator(ResourceStrings.HashMismatchMessage,
                                          ProblemSource.IllegalValue, ResourceStrings.UnlockKeyTitle, "");
                        }
                        else
                              invalidValidator = new InvalidValidator(ResourceStrings.HashMissingMessage, ProblemSource.IllegalValue,
                                    ResourceStrings.PublicKeyTitle, "");
                  }
                  else
                        invalidValidator = new InvalidValidator(ResourceStrings.UnlockKeyFormatMessage, ProblemSource.IllegalValue, ResourceStrings.UnlockKeyTitle, "");
            }
            catch (Exception ex)
            {
                  invalidValidator = new InvalidValidator(ResourceStrings.UnlockKeyValidationMessage,
                        ex, "");
            }
            return retVal;
      }

      /// <summary>
      /// Decides the evaluation state from a key stored in the license or the key supplied through
      /// UnlockKey. A stored value takes priority: with DoubleCheckUnlockKey the supplied key must
      /// equal the stored copy before it is verified; without it the stored encrypted value itself
      /// is verified. Otherwise a supplied key is verified and, on success, saved and the
      /// evaluation and expiry attributes are removed. With no key at all the result is
      /// licenseManager.IsEvaluation.
      /// </summary>
      private bool CheckConstantEvaluation()
      {
            XmlElement constantUnlockCodeStorage =
                  (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ConstantEvaluationPath);
            if (constantUnlockCodeStorage != null &&
                  constantUnlockCodeStorage.GetAttribute(ResourceStrings.ValueAttr) != string.Empty)
            {
                  if (licenseManager.DoubleCheckUnlockKey)
                  {
                        // HyphenDelimiter is removed from the stored copy and
                        // HyphenUnicodeDelimiter from the supplied key before the two are
                        // compared. A mismatch, or a null UnlockKey, skips verification and falls
                        // through to the final return.
                        string unlockKeyCopy = constantUnlockCodeStorage.GetAttribute(
                              ResourceStrings.CopyOfValueAttr).Replace(ResourceStrings.HyphenDelimiter, "");
                        string unlockKey = UnlockKey;
                        if (unlockKey != null)
                              unlockKey = unlockKey.Replace(ResourceStrings.HyphenUnicodeDelimiter, "");
                        if (unlockKey == unlockKeyCopy)
                              return CheckUnlockKey(UnlockKey);
                  }
                  else
                        return CheckUnlockKey(constantUnlockCodeStorage.GetAttribute(ResourceStrings.EncryptedValueAttr));
            }
            // Reached only when no stored value exists or when double-checking found no match; in
            // the second case DoubleCheckUnlockKey is true, so this block is skipped and
            // IsEvaluation is returned.
            if (!licenseManager.DoubleCheckUnlockKey && UnlockKey != null)
            {
                  bool evaluationBreak = CheckUnlockKey(UnlockKey);
                  if (evaluationBreak)
                  {
                        // The supplied key is written into the storage element only when WriteKey
                        // is set, and only then is the license persisted below; without WriteKey
                        // the attribute removals stay in memory.
                        if (licenseManager.WriteKey)
                        {
                              constantUnlockCodeStorage = (XmlElement)licenseDoc.SelectSingleNode(
                                    ResourceStrings.ConstantEvaluationPath);
                              if (constantUnlockCodeStorage != null)
                                    constantUnlockCodeStorage.SetAttribute(ResourceStrings.
                                          SaveEvaluationAttr, UnlockKey);
                        }
                        // The evaluation-only attribute is dropped only outside activation-key
                        // mode, and the grace-period, initial-date and last-run-date attributes
                        // only when the license also has an expiration.
                        if (licenseManager.IsEvaluation && !licenseManager.IsActivationKeyMode)
                              constantUnlockCodeStorage.RemoveAttribute(ResourceStrings.ValidOnlyAttr);
                        if (licenseManager.HasExpiration && !licenseManager.IsActivationKeyMode)
                        {
                              constantUnlockCodeStorage.RemoveAttribute(ResourceStrings.GracePeriodDaysOfPublicationAttr);
                              constantUnlockCodeStorage.RemoveAttribute(ResourceStrings.InitialSystemDateAttr);
                              constantUnlockCodeStorage.RemoveAttribute(ResourceStrings.LastKnownExecutionDateAttr);
                        }
                        if (licenseManager.WriteKey)
                              licenseManager.Write();
                  }
                  return evaluationBreak;
            }
            return licenseManager.IsEvaluation;
      }

      /// <summary>
      /// Returns the base64-decoded text of the element at xPath. Returns null when the element is
      /// missing, has no child, or its first child is not text; invalid base64 throws
      /// FormatException.
      /// </summary>
      private static byte[] GetByteArray(XmlElement parent, string xPath)
      {
            byte[] retVal = null;

            XmlElement xmlNode = (XmlElement)parent.SelectSingleNode(xPath);
            if (xmlNode != null && xmlNode.FirstChild != null && xmlNode.FirstChild.NodeType == XmlNodeType.Text)
            {
                  var s = xmlNode.FirstChild as XmlText;
                  if (s != null)
                  {
                        string outStr = s.Data;
                        retVal = Convert.FromBase64String(outStr);
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Fills RSAParameters from child elements of an RSA key element. Components that are absent
      /// stay null, so an element that has only Modulus and Exponent imports as a public key that
      /// can verify but not sign.
      /// </summary>
      public static void RSAFromXmlString(RSACryptoServiceProvider rsaPovider, XmlElement rsaKeyValue)
      {
            var parameters = new RSAParameters();
            parameters.D = GetByteArray(rsaKeyValue, ResourceStrings.RsaDPath);
            parameters.DP = GetByteArray(rsaKeyValue, ResourceStrings.RsaDPPath);
            parameters.DQ = GetByteArray(rsaKeyValue, ResourceStrings.RsaDQPath);
            parameters.Exponent = GetByteArray(rsaKeyValue, ResourceStrings.RsaExponentPath);
            parameters.InverseQ = GetByteArray(rsaKeyValue, ResourceStrings.RsaInverseQPath);
            parameters.Modulus = GetByteArray(rsaKeyValue, ResourceStrings.RsaModulusPath);
            parameters.P = GetByteArray(rsaKeyValue, ResourceStrings.RsaPPath);
            parameters.Q = GetByteArray(rsaKeyValue, ResourceStrings.RsaQPath);
            rsaPovider.ImportParameters(parameters);
      }

      /// <summary>
      /// Returns true when the document has a signature element whose value starts with text and
      /// some element carries an id equal to the signature's URI attribute, with a leading
      /// reference prefix stripped. Returns false when any of these is missing.
      /// </summary>
      public static bool CheckXmlSignature(XmlDocument doc, RSACryptoServiceProvider rsaProvider)
      {
            bool retVal = false;

            var hasher = new SHA1Managed();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace(ResourceStrings.DsigPrefix, ResourceStrings.DsigNamespace);

            XmlElement xmlSignature = (XmlElement)doc.SelectSingleNode(ResourceStrings.SignaturePath, nsmgr);
            if (xmlSignature != null)
            {
                  var xmlDigest = xmlSignature.SelectSingleNode(ResourceStrings.SignatureValuePath, nsmgr)
                        as XmlElement;
                  if (xmlDigest != null && xmlDigest.FirstChild != null &&
                        xmlDigest.FirstChild.NodeType == XmlNodeType.Text)
                  {
                        var sigText = xmlDigest.FirstChild as XmlText;
                        string objuri = xmlSignature.GetAttribute(ResourceStrings.UriAttr);
                        // Only one character is removed after the prefix test, whatever the
                        // prefix's length.
                        if (objuri.StartsWith(ResourceStrings.UriReferencePrefix))
                              objuri = objuri.Substring(1);

                        string expr = string.Format(ResourceStrings.IdXPathFormat, objuri);
                        XmlElement objSign = (XmlElement)doc.SelectSingleNode(expr, nsmgr);

                        if (objSign != null)
                              retVal = true;
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Returns null without importing anything when the license manager supplies no provider; the
      /// callers in this class use the result directly.
      /// </summary>
      private RSACryptoServiceProvider RsaFromXmlElement(XmlElement rsaKeyValue)
      {
            RSACryptoServiceProvider rsaProvider = licenseManager.GetRSACryptoServiceProvider();
            if (rsaProvider != null)
                  RSAFromXmlString(rsaProvider, rsaKeyValue);
            return rsaProvider;
      }

      private RSACryptoServiceProvider RsaFromXmlString(string key)
      {
            XmlDocument productKeyDoc = new XmlDocument();

            productKeyDoc.LoadXml(key);
            return RsaFromXmlElement(productKeyDoc.DocumentElement);
      }

      /// <summary>
      /// Reorders a composite string. Applying it to the product key or to the decoded password
      /// yields the XML text those values carry.
      /// </summary>
      public static string DeCompose(string compositeKey)
      {
            // On odd lengths the first half gets the extra character, so a length of 7 splits into
            // 4 and 3; an empty input yields an empty string.
            int firstKeyLength = compositeKey.Length / 2 + compositeKey.Length % 2;

            string firstKey = compositeKey.Substring(0, firstKeyLength);
            string secondKey = compositeKey.Substring(firstKeyLength);
            var stringBuilder = new StringBuilder(compositeKey.Length);
            char[] firstChars = new char[firstKey.Length];
            char[] secondChars = new char[secondKey.Length];
            int i;

            bool isEven = firstKey.Length % 2 == 0;
            // Each half is rearranged: characters at even indexes fill the array from the front
            // and those at odd indexes fill it from the back. So "abcd" becomes "acdb", and for
            // "efg" the odd-length guard skips the missing partner of the last character, giving
            // "egf".
            for (i = 0; i < firstKey.Length; i += 2)
            {
                  firstChars[i / 2] = firstKey[i];
                  if ((i < (firstKey.Length - 1)) || isEven)
                        firstChars[firstKey.Length - (i / 2) - 1] = firstKey[i + 1];
            }

            isEven = secondKey.Length % 2 == 0;
            for (i = 0; i < secondKey.Length; i += 2)
            {
                  secondChars[i / 2] = secondKey[i];
                  if ((i < (secondKey.Length - 1)) || isEven)
                        secondChars[secondKey.Length - (i / 2) - 1] = secondKey[i + 1];
            }

            // The two rearranged halves are then interleaved, and when the second half is one
            // character shorter its partner for the last slot is skipped. Continuing the example,
            // "acdb" and "egf" give "aecgdfb", so DeCompose("abcdefg") returns "aecgdfb".
            isEven = firstKey.Length == secondKey.Length;
            for (i = 0; i < firstKey.Length; i++)
            {
                  stringBuilder.Append(firstChars[i]);
                  if ((i < (firstKey.Length - 1)) || isEven)
                        stringBuilder.Append(secondChars[i]);
            }
            return stringBuilder.ToString();
      }

      /// <summary>
      /// Finds the registry subkey whose default value equals productKey. It looks under a key in
      /// the classes root, created when absent, and falls back to a key under the current user. A
      /// null or empty productKey returns null and leaves the out parameter null.
      /// </summary>
      public static RegistryKey CheckLicenseInRegistry(string productKey, out RegistryKey
            licenseManagerRegSubKey)
      {
            RegistryKey key = null;
            RegistryKey foundedRegistryKey = null;
            licenseManagerRegSubKey = null;

            if (productKey != null && productKey != string.Empty)
            {
                  try
                  {
                        key = Registry.ClassesRoot.OpenSubKey(ResourceStrings.LicenseManagerRegistryKey, true);

                        // When the key is absent it is created, closed and reopened writable, so
                        // licenseManagerRegSubKey always ends up as a handle from OpenSubKey.
                        if (key == null)
                        {
                              key = Registry.ClassesRoot.CreateSubKey(ResourceStrings.LicenseManagerRegistryKey);
                              key.Close();
                              key = Registry.ClassesRoot.OpenSubKey(ResourceStrings.LicenseManagerRegistryKey, true);
                        }
                        licenseManagerRegSubKey = key;
                  }
                  catch (Exception)
                  {
                        // Any failure under the classes root, such as missing rights, falls back
                        // to the current user's key at ClockRegistryPath, the same path
                        // CheckLongDateFormat reads.
                        key = Registry.CurrentUser.OpenSubKey(ResourceStrings.ClockRegistryPath, true);

                        if (key == null)
                        {
                              key = Registry.CurrentUser.CreateSubKey(ResourceStrings.ClockRegistryPath);
                              key.Close();
                              key = Registry.CurrentUser.OpenSubKey(ResourceStrings.ClockRegistryPath, true);
                        }
                        licenseManagerRegSubKey = key;
                  }
                  // Each subkey's default value is compared with productKey. The first exact match
                  // is returned still open, while subkeys examined before it are closed; the
                  // caller owns both the returned key and licenseManagerRegSubKey.
                  string[] keyNames = licenseManagerRegSubKey.GetSubKeyNames();
                  foreach (string subkeyName in keyNames)
                  {
                        RegistryKey subkey = licenseManagerRegSubKey.OpenSubKey(subkeyName);
                        try
                        {
                              string unlockKey = (string)subkey.GetValue(null);
                              if (unlockKey != null)
                              {
                                    if (unlockKey == productKey)
                                    {
                                          foundedRegistryKey = subkey;
                                          break;
                                    }
                              }
                        }
                        catch (Exception ex)
                        {
                              string str = ex.Message;
                        }
                        subkey.Close();
                  }
            }
            return foundedRegistryKey;
      }

      /// <summary>
      /// Deletes the whole subkey that holds productKey. It removes from the parent key the child
      /// named by the text after the last RegistryPathSeparator in the found key's full name; does
      /// nothing when no match exists.
      /// </summary>
      public void ClearRegistry(string productKey)
      {
            RegistryKey licenseManagerRegKey = null;
            RegistryKey productRegistryKey = CheckLicenseInRegistry(productKey, out licenseManagerRegKey);
            if (productRegistryKey != null)
            {
                  string subkeyStringName = productRegistryKey.Name.Substring(productRegistryKey.Name.LastIndexOf(ResourceStrings.RegistryPathSeparator) + 1);
                  licenseManagerRegKey.DeleteSubKeyTree(subkeyStringName);
            }
      }

      /// <summary>
      /// Builds a new symmetric cipher on every call; nothing is cached. Encryption and decryption
      /// agree only because each call derives the same key and IV from the same password.
      /// </summary>
      internal SymmetricAlgorithm CreateCryptoAlgorithm(string password)
      {
            SymmetricAlgorithm alg;

            // ServiceIndex 0, 1, 2 and 3 pick DES, RC2, Rijndael and TripleDES respectively; any
            // other value throws before the password is read.
            switch (licenseManager.ServiceIndex)
            {
                  case 0:
                        alg = new DESCryptoServiceProvider();
                        break;
                  case 1:
                        alg = new RC2CryptoServiceProvider();
                        break;
                  case 2:
                        alg = new RijndaelManaged();
                        break;
                  case 3:
                        alg = new TripleDESCryptoServiceProvider();
                        break;
                  default:
                        throw new ArgumentOutOfRangeException(ResourceStrings.UnknownEncryptionMessage);
            }

            XmlDocument tempDoc = new XmlDocument();

            // The password is base64 of UTF-16 text. That text, after DeCompose, is an XML
            // document whose root element carries the IV and key as base64 attributes. Sizes that
            // do not suit the chosen algorithm make the IV or Key setter throw
            // CryptographicException.
            byte[] buff = Convert.FromBase64String(password);
            tempDoc.LoadXml(DeCompose(Encoding.Unicode.GetString(buff, 0, buff.Length)));

            alg.IV = Convert.FromBase64String(tempDoc.DocumentElement.GetAttribute(
                  ResourceStrings.InitializationVectorAttr));

            alg.Key = Convert.FromBase64String(tempDoc.DocumentElement.GetAttribute(
                  ResourceStrings.InitializationKeyAttr));

            return alg;
      }

      /// <summary>
      /// Expects base64 ciphertext. A wrong key or damaged padding surfaces as
      /// CryptographicException from TransformFinalBlock; the plaintext is read as UTF-8.
      /// </summary>
      public string Decrypt(string inEncryptedStr, string password)
      {
            SymmetricAlgorithm alg = CreateCryptoAlgorithm(password);
            ICryptoTransform decryptor = alg.CreateDecryptor();
            byte[] inStream = Convert.FromBase64String(inEncryptedStr);
            byte[] outStream = decryptor.TransformFinalBlock(inStream, 0, inStream.Length);
            return Encoding.UTF8.GetString(outStream, 0, outStream.Length);
      }

      /// <summary>
      /// Reads through a CryptoStream in one Read call into a buffer the size of the encrypted
      /// stream, which for these padded block ciphers is at least the plaintext length, then
      /// decodes the whole buffer. Closing the CryptoStream also closes inStream.
      /// </summary>
      public string Decrypt(Stream inStream, string password)
      {
            SymmetricAlgorithm alg = CreateCryptoAlgorithm(password);
            ICryptoTransform decryptor = alg.CreateDecryptor();
            byte[] outStream = new byte[inStream.Length];
            CryptoStream cs = new CryptoStream(inStream, decryptor, CryptoStreamMode.Read);
            cs.Read(outStream, 0, ((int)inStream.Length));
            cs.Close();
            return Encoding.UTF8.GetString(outStream, 0, outStream.Length);
      }

      /// <summary>
      /// Returns a decrypting stream over the file opened by ResourceLoader. The underlying stream
      /// is handed back through fs so the caller can close it.
      /// </summary>
      public CryptoStream GetCryptoStreamForRead(string fileName, string password, out Stream fs)
      {
            fs = null;
            CryptoStream cs = null;
            SymmetricAlgorithm alg = CreateCryptoAlgorithm(password);
            if (alg != null)
            {
                  fs = ResourceLoader.GetFileStream(fileName, null, true);
                  ICryptoTransform decryptor = alg.CreateDecryptor();
                  cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read);
            }
            return cs;
      }

      /// <summary>
      /// Encrypts the InternalProductID text with the license's symmetric key and formats each
      /// cipher byte with ProductIDByteFormat, prefixed by the release-year attribute and
      /// ProductIDSeparator. With a fixed key and IV, the same unlock key, license data and device
      /// ID always give the same ID. A CryptographicException is rethrown as a plain Exception with
      /// ProductIDEncryptionMessage.
      /// </summary>
      public string ProductID
      {
            get
            {
                  string productInfo = InternalProductID;
                  var b = Encoding.UTF8.GetBytes(productInfo);
                  byte[] bytesProductInfo = null;
                  try
                  {
                        SymmetricAlgorithm alg = CreateCryptoAlgorithm(encryptionPassword);
                        ICryptoTransform encryptor = alg.CreateEncryptor();
                        bytesProductInfo = encryptor.TransformFinalBlock(b, 0, b.Length);
                  }
                  catch (CryptographicException)
                  {
                        throw (new Exception(ResourceStrings.ProductIDEncryptionMessage));
                  }
                  var stringBuilder = new StringBuilder();
                  foreach (byte singleByte in bytesProductInfo)
                        stringBuilder.Append(singleByte.ToString(ResourceStrings.ProductIDByteFormat));
                  XmlElement productConditions = (XmlElement)licenseDoc.SelectSingleNode(
                        ResourceStrings.ProductConditionsPath);
                  return productConditions.GetAttribute(ResourceStrings.ReleaseYearAttr) + ResourceStrings.ProductIDSeparator
                        + stringBuilder.ToString();
            }
      }

      /// <summary>
      /// Same encryption and byte formatting as ProductID, applied to the device ID alone and with
      /// no prefix. CheckSystemInfo compares this string with the one stored in the license, and
      /// CheckDeviceID reports it on failure.
      /// </summary>
      public string SystemInfo
      {
            get
            {
                  string systemInfoID = InternalSystemInfo;
                  var b = Encoding.UTF8.GetBytes(systemInfoID);
                  byte[] bytesProductInfo = null;
                  try
                  {
                        SymmetricAlgorithm alg = CreateCryptoAlgorithm(encryptionPassword);
                        ICryptoTransform encryptor = alg.CreateEncryptor();
                        bytesProductInfo = encryptor.TransformFinalBlock(b, 0, b.Length);
                  }
                  catch (CryptographicException)
                  {
                        throw (new Exception(ResourceStrings.SystemInfoEncryptionMessage));
                  }
                  var stringBuilder = new StringBuilder();
                  foreach (byte singleByte in bytesProductInfo)
                        stringBuilder.Append(singleByte.ToString(ResourceStrings.SystemInfoByteFormat));

                  return stringBuilder.ToString();
            }
      }

      public Assembly CallingAssembly
      {
            get
            {
                  return callingAssembly;
            }
            set
            {
                  callingAssembly = value;
            }
      }

      public Assembly LicensedAssembly
      {
            get
            {
                  return licensedAssembly;
            }
            // Accepts an assembly only when the license describes a licensing assembly. When that
            // element names a full name, the value's FullName must equal it exactly or
            // ArgumentException is thrown; an empty full-name attribute accepts any assembly. A
            // null value or a missing element throws ArgumentNullException and leaves the previous
            // assembly in place.
            set
            {
                  var productInformation = (XmlElement)licenseDoc.SelectSingleNode(
                        ResourceStrings.LicensingAssemblyPath);
                  if (productInformation != null && value != null)
                  {
                        if (productInformation.GetAttribute(ResourceStrings.FullNameAttr) !=
                              string.Empty && productInformation.GetAttribute(
                              ResourceStrings.FullNameAttr) != value.FullName)
                              throw (new ArgumentException(ResourceStrings.AssemblyNameMismatchMessage));
                        else
                              licensedAssembly = value;
                  }
                  else
                        throw (new ArgumentNullException(ResourceStrings.AssemblyNameMessage));
            }
      }

      public Dictionary<string, Attribute> Attributes
      {
            get
            {
                  return attributes;
            }
            set
            {
                  attributes = value;
            }
      }

      public string UnlockKey
      {
            get
            {
                  return unlockKey;
            }
            set
            {
                  unlockKey = value;
            }
      }

      public string ActivationKey
      {
            get
            {
                  return activationKey;
            }
            set
            {
                  activationKey = value;
            }
      }

      public bool DoWriteLicense
      {
            get
            {
                  return doWriteLicense;
            }
            set
            {
                  doWriteLicense = value;
            }
      }

      public XmlDocument LicenseDoc
      {
            get
            {
                  return licenseDoc;
            }
            set
            {
                  licenseDoc = value;
            }
      }

      public InvalidValidator InvalidValidator
      {
            get
            {
                  return invalidValidator;
            }
      }

      public string UserData
      {
            get
            {
                  return userData;
            }
      }

      public string CustomerID
      {
            get
            {
                  return customerID;
            }
      }

      public string LicenseID
      {
            get
            {
                  return licenseID;
            }
      }

      /// <summary>
      /// Verifies an activation key as an RSA signature over this machine's product ID. A null,
      /// empty or whitespace key returns false without recording a reason.
      /// </summary>
      private bool CheckActivationKey(string activationKey)
      {
            bool retVal = false;

            if (activationKey != null && activationKey.Trim() != string.Empty)
            {
                  // After removing PhoneFormatDelimiter, each pair of hex digits becomes one
                  // signature byte, so 256 hex digits give 128 bytes. A non-hex pair, or an odd
                  // length where the last Substring throws, stops the loop and is reported as a
                  // format failure.
                  activationKey = activationKey.Replace(ResourceStrings.PhoneFormatDelimiter, "");
                  byte[] groups = new byte[activationKey.Length / 2];
                  bool breakEnum = true;
                  for (int i = 0; i < activationKey.Length; i += 2)
                  {
                        try
                        {
                              groups[i / 2] = byte.Parse(activationKey.Substring(i, 2),
                                    NumberStyles.HexNumber);
                        }
                        catch (Exception)
                        {
                              breakEnum = false;
                              break;
                        }
                  }
                  if (breakEnum)
                  {
                        try
                        {
                              // The signed data is the UTF-8 InternalProductID, so an activation
                              // key is tied to this device's ID and to either the current unlock
                              // key or the multi-version data of the license.
                              string String2Enrypt = InternalProductID;
                              byte[] newb = Encoding.UTF8.GetBytes(String2Enrypt);

                              XmlDocument productKeyDoc = new XmlDocument();
                              productKeyDoc.LoadXml(DeCompose(productKey));
                              XmlElement publicKeyCondition = (XmlElement)productKeyDoc.DocumentElement.SelectSingleNode(ResourceStrings.ActivationPublicKeyPath);

                              // The public key comes from the activation element of the decomposed
                              // product key. VerifyData hashes the product ID with SHA-1 and
                              // checks the parsed bytes as the signature; any exception in this
                              // block is recorded as a validation failure.
                              RSACryptoServiceProvider rsa = RsaFromXmlString(publicKeyCondition.OuterXml);
                              SHA1Managed sha1 = new SHA1Managed();
                              retVal = rsa.VerifyData(newb, sha1, groups);

                              // Only a verified key is kept, and it is kept without delimiters.
                              if (retVal)
                                    this.activationKey = activationKey;
                              else
                                    invalidValidator = new InvalidValidator(ResourceStrings.ActivationNotSignedMessage,
                                          ProblemSource.IllegalValue, ResourceStrings.ActivationKeyTitle, "");
                        }
                        catch (Exception ex)
                        {
                              invalidValidator = new InvalidValidator(ResourceStrings.ActivationValidationMessage, ex, "");
                        }
                  }
                  else
                        invalidValidator = new InvalidValidator(ResourceStrings.ActivationFormatMessage,
                              ProblemSource.IllegalValue, ResourceStrings.ActivationKeyTitle, "");
            }
            return retVal;
      }

      /// <summary>
      /// A stored activation value in the license is verified first and decides the result.
      /// Otherwise a supplied ActivationKey is verified and, on success, saved when WriteKey is
      /// set, with the expiry bookkeeping attributes removed; with no key the result is
      /// licenseManager.IsEvaluation.
      /// </summary>
      private bool CheckConstantActivation()
      {
            bool retVal = true;

            XmlElement constantActivationStorage = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ConstantActivationPath);

            if (constantActivationStorage != null && constantActivationStorage.GetAttribute(ResourceStrings.ValueAttr)
                  != string.Empty)
            {
                  if (retVal)
                        return CheckActivationKey(constantActivationStorage.GetAttribute(ResourceStrings.ValueAttr));
                  else
                        return true;
            }
            if (retVal)
            {
                  if (ActivationKey != null)
                  {
                        bool evaluationPassed = CheckActivationKey(ActivationKey);

                        if (evaluationPassed)
                        {
                              if (licenseManager.WriteKey)
                              {
                                    // The key is saved on the element at ActivationKeyPath, not on
                                    // the one read above, and only when WriteKey is set.
                                    constantActivationStorage = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ActivationKeyPath);
                                    if (constantActivationStorage != null)
                                          constantActivationStorage.SetAttribute(ResourceStrings.EncryptedValueAttr, ActivationKey);
                              }

                              if (licenseManager.IsEvaluation)
                                    constantActivationStorage.RemoveAttribute(ResourceStrings.ExpiredAttr);

                              if (licenseManager.HasExpiration)
                              {
                                    constantActivationStorage.RemoveAttribute(ResourceStrings.GracePeriodDaysOfPublicationAttr);
                                    constantActivationStorage.RemoveAttribute(ResourceStrings.InitialSystemDateAttr);
                                    constantActivationStorage.RemoveAttribute(ResourceStrings.LastKnownExecutionDateAttr);
                              }
                              if (licenseManager.WriteKey)
                                    licenseManager.Write();
                        }
                        return evaluationPassed;
                  }
                  else
                        return licenseManager.IsEvaluation;
            }
            return true;
      }

      private bool CheckAttributeProperty(Type type, string property, string xPath, string attribute)
      {
            bool retVal = false;

            if (attributes != null)
            {
                  if (attributes.ContainsKey(type.Name))
                  {
                        Attribute licenceAttribute = attributes[type.Name];

                        XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(xPath);
                        if (xmlElement != null)
                        {
                              PropertyInfo pi = type.GetProperty(property);
                              if (pi != null)
                              {
                                    string customerName = (string)pi.GetValue(licenceAttribute, null);
                                    if (customerName == xmlElement.GetAttribute(attribute))
                                          retVal = true;

                                    else
                                          invalidValidator = new InvalidValidator(ResourceStrings.CollectionIDMessage,
                                                ProblemSource.IllegalValue, customerName, type.Name + ResourceStrings.Period
                                                + property);
                              }
                        }
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Passes when this machine's encrypted SystemInfo string equals the stored attribute. A
      /// missing element returns false without a reason; on a mismatch SystemInfo is computed a
      /// second time for the message.
      /// </summary>
      private bool CheckSystemInfo()
      {
            bool retVal = false;

            XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.SystemInfoPath);
            if (xmlElement != null)
                  if (SystemInfo == xmlElement.GetAttribute(ResourceStrings.SystemInfoAttr))
                        retVal = true;

                  else
                        invalidValidator = new InvalidValidator(ResourceStrings.SystemInfoMismatchMessage,
                              ProblemSource.IllegalValue, SystemInfo, "");
            return retVal;
      }

      /// <summary>
      /// Applies only when the license has a non-empty last date; otherwise returns false without a
      /// reason. DateTime.Parse uses the current culture and throws FormatException on unparsable
      /// dates.
      /// </summary>
      private bool CheckExpirationDate()
      {
            bool retVal = false;

            XmlElement expirationDate = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ExpirationDatePath);
            if (expirationDate != null && expirationDate.GetAttribute(ResourceStrings.LastDateAttr) != string.Empty)
            {
                  bool isPreValid = false;
                  // When the recorded last execution date is on or after the current time, the
                  // check fails without looking at the last date. For example, a stored last-run
                  // date one day ahead of licenseManager.Now fails even if the license has not
                  // expired.
                  if (expirationDate.HasAttribute(ResourceStrings.LastKnownExecutionDateAttr))
                  {
                        DateTime lastKnownExecDate = DateTime.Parse(
                              expirationDate.GetAttribute(ResourceStrings.LastKnownExecutionDateAttr));
                        if (lastKnownExecDate >= licenseManager.Now)
                              isPreValid = true;
                  }

                  if (!isPreValid)
                  {
                        DateTime systemDate = DateTime.Parse(
                              expirationDate.GetAttribute(ResourceStrings.LastDateAttr));
                        // Otherwise it passes while Now is at or before the last date; a last date
                        // that parses to midnight is already passed a second after midnight of
                        // that day.
                        if (licenseManager.Now <= systemDate)
                              retVal = true;
                  }

                  if (!retVal)
                        invalidValidator = new InvalidValidator(ResourceStrings.ExpirationMessage,
                              ProblemSource.IllegalValue, licenseManager.Now.ToString(ResourceStrings.ShortDateFormat), "");
            }
            return retVal;
      }

      /// <summary>
      /// Limits use to a number of days counted from the first run, recorded in the license the
      /// first time the check sees no first-run date. Returns false without a reason when the
      /// element or its day limit is absent.
      /// </summary>
      private bool CheckDateLimitation()
      {
            bool retVal = false;

            XmlElement dateLimitation = (XmlElement)licenseDoc.SelectSingleNode(
                  ResourceStrings.DateLimitationPath);
            if (dateLimitation != null
                  && dateLimitation.GetAttribute(ResourceStrings.LimitInDaysAttr) != string.Empty)
            {
                  bool isPreValid = false;
                  // As in CheckExpirationDate, a recorded last execution date on or after the
                  // current time makes the check fail.
                  if (dateLimitation.HasAttribute(ResourceStrings.LastKnownExecutionDateAttr))
                  {
                        DateTime lastKnownExecDate = DateTime.Parse(
                              dateLimitation.GetAttribute(ResourceStrings.LastKnownExecutionDateAttr));
                        if (lastKnownExecDate >= licenseManager.Now)
                              isPreValid = true;
                  }

                  if (!isPreValid)
                  {
                        int limitInDays = ResourceLoader.GetInteger(dateLimitation.GetAttribute(
                              ResourceStrings.LimitInDaysAttr), 0);
                        // A limit of zero or less fails. With a first-run date at midnight and a
                        // limit of 30, a run 29.5 days later passes and one 30.5 days later fails,
                        // because TotalDays keeps the fraction.
                        if (limitInDays > 0)
                        {
                              if (dateLimitation.HasAttribute(ResourceStrings.FirstRunDateAttr))
                              {
                                    DateTime firstRunDate = DateTime.Parse(dateLimitation.GetAttribute(
                                          ResourceStrings.FirstRunDateAttr));
                                    if ((licenseManager.Now - firstRunDate).TotalDays <= limitInDays)
                                          retVal = true;
                              }
                              else
                              {
                                    // The first run stores today's date and passes.
                                    dateLimitation.SetAttribute(ResourceStrings.FirstRunDateAttr,
                                          licenseManager.Now.ToString(ResourceStrings.ShortDateFormat));
                                    retVal = true;
                              }
                        }
                  }

                  if (!retVal)
                        invalidValidator = new InvalidValidator(ResourceStrings.DateLimitationMessage,
                              ProblemSource.IllegalValue, licenseManager.Now.ToString(ResourceStrings.ShortDateFormat), "");
                  // The last execution date is stamped on every run, pass or fail, and
                  // doWriteLicense makes IsValid persist it, but only when all conditions pass.
                  dateLimitation.SetAttribute(ResourceStrings.LastKnownExecutionDateAttr, licenseManager.Now.ToString(ResourceStrings.ShortDateFormat));
                  doWriteLicense = true;
            }
            return retVal;
      }

      /// <summary>
      /// Counts peers that answer a UDP ping and passes while their number is within the licensed
      /// channel count. Returns false without a reason when the license manager has no UDP socket,
      /// the license lacks the element, or the allowed count is zero or less.
      /// </summary>
      private bool CheckPingInPingOut()
      {
            bool retVal = false;

            if (licenseManager.UdpSocket != null)
            {
                  if (!isListening)
                  {
                        // The handler is attached and the listener started once per validator;
                        // later calls reuse both.
                        channels = new Dictionary<IPEndPoint, IPEndPoint>();
                        licenseManager.UdpSocket.DataReceived +=
                              new DataReceivedEventHandler(OnPingDataReceived);
                        licenseManager.UdpSocket.StartListener();
                        isListening = true;
                  }

                  XmlElement xmlElement = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.PingInPingOutPath);
                  if (xmlElement != null)
                  {
                        int availableChannelCount = ResourceLoader.GetInteger(xmlElement.GetAttribute(
                              ResourceStrings.AvailableChannelCountAttr), 0);
                        if (availableChannelCount > 0)
                        {
                              // The timeout attribute is in seconds and is multiplied by 1000 for
                              // WaitOne's milliseconds; GetInteger gets 2 as its second argument
                              // here and 15454 for the port.
                              int timeout = ResourceLoader.GetInteger(xmlElement.GetAttribute(
                                    ResourceStrings.TimeoutAttr), 2) * 1000;
                              // Clearing before the ping means only peers that register after this
                              // call are counted.
                              channels.Clear();
                              licenseManager.UdpSocket.Send(xmlElement.GetAttribute(ResourceStrings.AddressAttr),
                              ResourceLoader.GetInteger(xmlElement.GetAttribute(ResourceStrings.PortNumberAttr)
                              , 15454), licenseManager.PrepareMessage(ResourceStrings.PingMessageCode, ""));
                              channelsEvent.WaitOne(timeout, false);
                              // The count is whatever the handler holds when the wait ends; with 3
                              // channels allowed, replies from 4 distinct endpoints fail the
                              // check.
                              retVal = channels.Count <= availableChannelCount;
                              if (!retVal)
                                    invalidValidator = new InvalidValidator(ResourceStrings.AvailableChannelCountMessage,
                                          ProblemSource.IllegalValue, channelCount.ToString(), "");
                        }
                  }
            }
            return retVal;
      }

      /// <summary>
      /// Updates the set of peer endpoints from incoming messages for the same licensed assembly. A
      /// hello adds the sender and answers with a thanks carrying the current count, a thanks adds
      /// the sender, and a bye removes it. Malformed input and any other exception are swallowed.
      /// </summary>
      private void OnPingDataReceived(object sender, DataReceivedEventArgs e)
      {
            XmlDocument tempDoc = new XmlDocument();
            // A null XmlResolver stops LoadXml from fetching external DTDs or entities named in
            // data received from the network.
            tempDoc.XmlResolver = null;
            try
            {
                  tempDoc.LoadXml(e.Data);
                  // Messages naming any other assembly full name are ignored, so peers running
                  // other products do not count as channels.
                  if (tempDoc.DocumentElement.GetAttribute(ResourceStrings.AssemblyFullNameAttr) == licensedAssembly.FullName)
                  {
                        string messageCode = tempDoc.DocumentElement.GetAttribute(ResourceStrings.MessageCodeAttr);
                        if (messageCode == ResourceStrings.HelloMessageCode)
                        {
                              if (!channels.ContainsKey(e.EndPoint))
                                    channels[e.EndPoint] = e.EndPoint;
                              XmlElement pingingOut = (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.PingingOutPath);
                              if (pingingOut != null)
                                    licenseManager.UdpSocket.Send(pingingOut.GetAttribute(ResourceStrings.AddressAttr),
                                    ResourceLoader.GetInteger(pingingOut.GetAttribute(ResourceStrings.PortNumberAttr), 15454)
                                    , licenseManager.PrepareMessage(ResourceStrings.ThanksMessageCode, (channels.Count).ToString()));
                        }
                        else if (messageCode == ResourceStrings.ThanksMessageCode)
                        {
                              if (!channels.ContainsKey(e.EndPoint))
                                    channels[e.EndPoint] = e.EndPoint;
                        }
                        else if (messageCode == ResourceStrings.ByeMessageCode)
                        {
                              if (channels.ContainsKey(e.EndPoint))
                                    channels.Remove(e.EndPoint);
                        }
                  }
            }
            catch { }
      }

      /// <summary>
      /// Turns the check name from the license into a bound method. "CallingAssembly" and
      /// "CallingAssemblyCompanyName" both map to the company check. An unlisted name returns null,
      /// and IsValid then invokes the null delegate and throws NullReferenceException.
      /// </summary>
      private ValidationCheck GetValidationCheck(string conditionName)
      {
            ValidationCheck evaluator = null;

            switch (conditionName)
            {
                  case "LicensedAssembly":
                        evaluator = new ValidationCheck(CheckLicensedAssembly);
                        break;
                  case "CallingAssembly":
                        evaluator = new ValidationCheck(CheckCallingAssemblyCompany);
                        break;
                  case "CallingAssemblyCompanyName":
                        evaluator = new ValidationCheck(CheckCallingAssemblyCompany);
                        break;
                  case "CallingAssemblyProductName":
                        evaluator = new ValidationCheck(CheckCallingAssemblyProductName);
                        break;
                  case "CallingAssemblyVersion":
                        evaluator = new ValidationCheck(CheckCallingAssemblyVersion);
                        break;
                  case "LongDateFormat":
                        evaluator = new ValidationCheck(CheckLongDateFormat);
                        break;
                  case "Locale":
                        evaluator = new ValidationCheck(CheckLocale);
                        break;
                  case "CoresCount":
                        evaluator = new ValidationCheck(CheckCoresCount);
                        break;
                  case "IpAddress":
                        evaluator = new ValidationCheck(CheckIpAddress);
                        break;
                  case "MacAddress":
                        evaluator = new ValidationCheck(CheckMacAddress);
                        break;
                  case "DeviceID":
                        evaluator = new ValidationCheck(CheckDeviceID);
                        break;
                  case "ConstantEvaluation":
                        evaluator = new ValidationCheck(CheckConstantEvaluation);
                        break;
                  case "ConstantActivation":
                        evaluator = new ValidationCheck(CheckConstantActivation);
                        break;
                  case "SystemInfo":
                        evaluator = new ValidationCheck(CheckSystemInfo);
                        break;
                  case "ExpirationDate":
                        evaluator = new ValidationCheck(CheckExpirationDate);
                        break;
                  case "DateLimitation":
                        evaluator = new ValidationCheck(CheckDateLimitation);
                        break;
                  case "PingInPingOut":
                        evaluator = new ValidationCheck(CheckPingInPingOut);
                        break;
            }
            return evaluator;
      }

      public bool IsValid
      {
            get
            {
                  bool retVal = false;
                  // The licensed assembly must pass before any product condition runs.
                  if (CheckLicensedAssembly())
                  {
                        retVal = true;
                        // Conditions run in document order, and nodes with an empty condition name
                        // are skipped.
                        XmlNodeList nodes = licenseDoc.SelectNodes(ResourceStrings.ProductConditionPath);

                        bool isUnlockKeyValidated = false;
                        foreach (XmlElement productConfigurationNode in nodes)
                        {
                              if (productConfigurationNode.GetAttribute(ResourceStrings.ConditionNameAttr) != string.Empty)
                              {
                                    // In unlock-key mode a ProductId condition first runs the
                                    // check named by the ProductID node, until some passing
                                    // condition marked as evaluation has set isUnlockKeyValidated;
                                    // a missing ProductID node fails the whole validation at once.
                                    if (productConfigurationNode.GetAttribute(ResourceStrings.ConditionNameAttr)
                                          == ResourceStrings.ProductIdTitle && licenseManager.IsUnlockKeyMode && !isUnlockKeyValidated)
                                    {
                                          XmlElement productNode =
                                                (XmlElement)licenseDoc.SelectSingleNode(ResourceStrings.ProductIDPath);
                                          if (productNode == null)
                                          {
                                                retVal = false;
                                                break;
                                          }
                                          else
                                          {
                                                ValidationCheck evaluator = GetValidationCheck(productNode.GetAttribute(
                                                      ResourceStrings.CheckNameAttr));
                                                retVal = evaluator();
                                                if (!retVal)
                                                {
                                                      // A reason already present is kept; otherwise the
                                                      // node's failure-message attribute becomes the
                                                      // reason. Either way the loop ends.
                                                      if (invalidValidator != null)
                                                            break;
                                                      else
                                                            invalidValidator = new InvalidValidator(
                                                                  productNode.GetAttribute(ResourceStrings.FailureMessageAttr),
                                                                  ProblemSource.IllegalValue, "", "");
                                                      break;
                                                }
                                          }
                                    }

                                    // The node's own check always runs, even right after the
                                    // ProductID check above passed.
                                    ValidationCheck evaluate = GetValidationCheck(productConfigurationNode.GetAttribute(
                                          ResourceStrings.CheckNameAttr));
                                    retVal = evaluate();
                                    if (!retVal)
                                    {
                                          if (invalidValidator != null)
                                                break;
                                          else
                                                invalidValidator = new InvalidValidator(
                                                      productConfigurationNode.GetAttribute(ResourceStrings.FailureMessageAttr), ProblemSource.IllegalValue, "", "");
                                          break;
                                    }
                                    else
                                          if (productConfigurationNode.GetAttribute(ResourceStrings.IsEvaluationAttr)
                                                == ResourceStrings.TrueValue)
                                                isUnlockKeyValidated = true;
                              }
                        }
                        // Date stamps collected during the checks are persisted only when every
                        // condition passed.
                        if (retVal && doWriteLicense)
                        {
                              licenseManager.Write();
                              doWriteLicense = false;
                        }
                  }
                  else
                  {
                        // Any earlier reason is kept, but its source is changed to
                        // IllegalProductDescription and its description to the path of the
                        // licensed assembly's first module. This dereferences licensedAssembly, so
                        // it throws when LicensedAssembly was never set.
                        if (invalidValidator == null)
                              invalidValidator = new InvalidValidator(ResourceStrings.LicensingDescription,
                                    ProblemSource.IllegalProductDescription, "", licensedAssembly.GetModules()[0].FullyQualifiedName);
                        invalidValidator.ProblemSource = ProblemSource.IllegalProductDescription;
                        invalidValidator.Description = licensedAssembly.GetModules()[0].FullyQualifiedName;
                  }
                  return retVal;
            }
      }

      /// <summary>
      /// Builds the plain text that ProductID encrypts and that activation keys sign. The text is
      /// the device ID appended to either the unlock-key data or the multi-version data.
      /// </summary>
      private string InternalProductID
      {
            get
            {
                  string productIDString = "";
                  // With an unlock key the text is the license manager version, the key, a
                  // separator and the key-format attribute; a missing key-format element throws
                  // NullReferenceException.
                  if (UnlockKey != null)
                  {
                        XmlElement keyFormat = (XmlElement)
                              licenseDoc.SelectSingleNode(ResourceStrings.KeyFormatPath);
                        productIDString = ResourceStrings.LicenseManagerVersion + UnlockKey + ResourceStrings.KeySeparator
                              + keyFormat.GetAttribute(ResourceStrings.KeyFormatAttr);
                  }
                  else
                  {
                        // Without an unlock key, the multi-version value and SKU and the fixed
                        // release year are combined, and both elements must be present.
                        XmlElement releaseYearFixed = (XmlElement)
                                    licenseDoc.SelectSingleNode(ResourceStrings.ReleaseYearPath);
                        XmlElement multiVersionProduct = (XmlElement)
                                    licenseDoc.SelectSingleNode(ResourceStrings.MultiVersionPath);

                        productIDString = ResourceStrings.ExternalVersion + multiVersionProduct.GetAttribute(
                              ResourceStrings.MultiVersionAttr) + ResourceStrings.ExternalMultiVersionSeparator
                              + multiVersionProduct.GetAttribute(ResourceStrings.MultiVersionSkuAttr)
                              + ResourceStrings.ExternalSeparator + releaseYearFixed.GetAttribute(
                              ResourceStrings.FixedReleaseYearAttr);
                  }
                  productIDString += ResourceStrings.SystemInfoSeparator + InternalSystemInfo;

                  return productIDString;
            }
      }

      private string InternalSystemInfo
      {
            get
            {
                  return DeviceIdentifier.GetDeviceID();
            }
      }

      /// <summary>
      /// Checks an unlock key against a format string and extracts its fields. Braces in the format
      /// mark fields by a letter: G holds group lengths; C, L, P, R, U and V are typed fields; S is
      /// static text; u is literal text; text outside braces must appear in the key. Results are
      /// exposed through IsValid, Static, UserData, CustomerID and LicenseID.
      /// </summary>
      private class LicenseParser
      {
            private string staticText;

            private bool startsWithLiteral;

            private bool isValid;

            /// <summary>
            /// Lengths of the hyphen-separated key groups; when a key has more groups than entries,
            /// the last length repeats.
            /// </summary>
            private List<int> groupLengths = new List<int>();

            /// <summary>
            /// Literal runs, in order, that the decoded key must contain between encrypted
            /// segments.
            /// </summary>
            private List<string> literals = new List<string>();

            private string userData = "";

            private string customerID = "";

            private string licenseID = "";

            /// <summary>
            /// Runs three passes over the format. The first pass collects literals and works out
            /// whether the key starts with a literal. The second walks the key, matching literals
            /// and decrypting hex segments into a decoded string. The third walks the format over
            /// the decoded string and fills the fields. Any failure clears isValid, and exceptions
            /// such as CryptographicException or ArgumentOutOfRangeException propagate to the
            /// caller.
            /// </summary>
            public LicenseParser(SymmetricAlgorithm algorithm, string format, string key)
            {
                  var result = new StringBuilder();
                  var literal = new StringBuilder();
                  char current = '\0';
                  int offset, length;
                  bool hasLeadingField = false;
                  bool isFirstLiteral = true;

                  // Reads the group-length list that starts two characters past the marker and
                  // ends at '}', split on ':'. For example, "5:5:4}" there gives lengths 5, 5 and
                  // 4; GetInteger receives 4 as its second argument for each entry.
                  int index = format.IndexOf(ResourceStrings.GroupLengthMarker);
                  if (index > -1)
                  {
                        index++;
                        var number = new StringBuilder();
                        while (index < format.Length - 1 && (current = format[++index]) != '}')
                        {
                              if (current == ':')
                              {
                                    groupLengths.Add(ResourceLoader.GetInteger(number.ToString(), 4));
                                    number = new StringBuilder();
                              }
                              else
                                    number.Append(current);
                        }
                        groupLengths.Add(ResourceLoader.GetInteger(number.ToString(), 4));
                  }

                  isValid = true;
                  int group = 0;
                  // Every group must be followed by '-' unless it reaches the end of the key. With
                  // lengths [4] and key "ABCD-EFGH-IJ", characters 4 and 9 are checked and the
                  // short final group "IJ" is accepted; "ABCDE-FGH" fails because character 4 is
                  // 'E'.
                  int groupLength = groupLengths.Count != 0 ? groupLengths[group] : 4;
                  int position = 0;
                  while (position < key.Length)
                  {
                        if (groupLengths.Count != 0)
                              groupLength = group < groupLengths.Count ? groupLengths[group] : groupLengths[groupLengths.Count - 1];
                        if (position + groupLength < key.Length && key[position + groupLength] != '-')
                        {
                              isValid = false;
                              break;
                        }
                        position++;
                        group++;
                        position += groupLength;
                  }

                  if (isValid)
                  {
                        bool isFieldRead = false;
                        int keyPosition = 0;
                        int segmentLength;
                        // Group delimiters are removed, so later passes index into the key without
                        // hyphens.
                        string plainKey = key.Replace(ResourceStrings.KeyGroupDelimiter, "");

                        for (index = 0; index < format.Length; index++)
                        {
                              char symbol = format[index];
                              if (symbol == '{')
                              {
                                    // A pending literal is flushed before any field except u,
                                    // whose text is appended to the same literal.
                                    if (literal.Length > 0 && index < format.Length - 1 && format[index + 1] != 'u')
                                    {
                                          literals.Add(literal.ToString());
                                          literal = new StringBuilder();
                                    }
                                    if (index < format.Length - 1)
                                    {
                                          char fieldType = format[++index];
                                          if (fieldType != 'G' && fieldType != 'u')
                                                hasLeadingField = true;

                                          switch (fieldType)
                                          {
                                                // G fields only carry group lengths, already read
                                                // above, and are skipped.
                                                case 'G':
                                                      while (index < format.Length - 1 && format[++index] != '}')
                                                      {
                                                      }
                                                      break;
                                                case 'C':
                                                case 'L':
                                                case 'P':
                                                case 'R':
                                                case 'U':
                                                case 'V':
                                                      // The first typed field after literal text consumes
                                                      // one encrypted segment of the key; further fields
                                                      // in the same run share that segment.
                                                      ReadField(format, ref index, out offset);
                                                      if (!isFieldRead)
                                                      {
                                                            isFieldRead = true;
                                                            ReadSegment(plainKey, ref keyPosition, out segmentLength);
                                                            keyPosition += segmentLength;
                                                      }
                                                      break;
                                                case 'S':
                                                      while (index < format.Length - 1 && format[++index] != '}')
                                                      {
                                                      }
                                                      if (!isFieldRead)
                                                      {
                                                            isFieldRead = true;
                                                            ReadSegment(plainKey, ref keyPosition, out segmentLength);
                                                            keyPosition += segmentLength;
                                                      }
                                                      break;
                                                // A u field copies its length of key characters,
                                                // padded, into the current literal, so the key must
                                                // repeat them verbatim in the second pass.
                                                case 'u':
                                                      isFieldRead = false;
                                                      length = ReadField(format, ref index, out offset);
                                                      literal.Append(Pad(plainKey, keyPosition, length));
                                                      keyPosition += length;
                                                      break;
                                                // Unknown field letters advance the key position by
                                                // one per character inside the braces.
                                                default:
                                                      while (index < format.Length - 1 && format[++index] != '}')
                                                            keyPosition++;
                                                      break;
                                          }
                                    }
                              }
                              else
                              {
                                    // The key starts with a literal when the first literal text
                                    // comes before any field other than G and u; a format with no
                                    // literal text leaves this false.
                                    if (isFirstLiteral)
                                    {
                                          isFirstLiteral = false;
                                          startsWithLiteral = !hasLeadingField;
                                    }
                                    isFieldRead = false;
                                    literal.Append(symbol);
                                    keyPosition++;
                              }
                        }
                        if (literal.Length > 0)
                              literals.Add(literal.ToString());

                        // Both branches alternate literal runs and encrypted segments, in the
                        // order decided above, appending both to decoded.
                        var decoded = new StringBuilder();
                        if (startsWithLiteral)
                        {
                              int literalIndex = 0;
                              for (index = 0; index < plainKey.Length; index++)
                              {
                                    for (int charIndex = 0; charIndex < literals[literalIndex].Length; charIndex++)
                                    {
                                          if (plainKey[index] != literals[literalIndex][charIndex])
                                          {
                                                isValid = false;
                                                break;
                                          }
                                          index++;
                                    }
                                    if (!isValid)
                                          break;
                                    decoded.Append(literals[literalIndex]);
                                    // A segment is read only when more than 4 characters remain,
                                    // the 4 being the two hex header pairs that ReadSegment
                                    // consumes.
                                    if (index < plainKey.Length - 4)
                                    {
                                          string hexText = ReadSegment(plainKey, ref index, out segmentLength);
                                          byte[] encrypted = new byte[hexText.Length / 2];
                                          for (int byteIndex = 0; byteIndex < hexText.Length; byteIndex += 2)
                                          {
                                                try
                                                {
                                                      encrypted[byteIndex / 2] = byte.Parse(hexText.Substring(byteIndex, 2), NumberStyles.HexNumber);
                                                }
                                                catch (Exception)
                                                {
                                                      isValid = false;
                                                      break;
                                                }
                                          }
                                          if (!isValid)
                                                break;
                                          // Each segment is decrypted separately by a fresh
                                          // decryptor, so every segment must be a complete padded
                                          // ciphertext; a bad one throws CryptographicException.
                                          byte[] plain = algorithm.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
                                          decoded.Append(Encoding.UTF8.GetString(plain, 0, plain.Length));
                                          // One is subtracted because the for loop adds one more.
                                          index += segmentLength - 1;
                                    }
                                    literalIndex++;
                              }
                        }
                        else
                        {
                              int literalIndex = 0;
                              for (index = 0; index < plainKey.Length; index++)
                              {
                                    if (index < plainKey.Length - 4)
                                    {
                                          string hexText = ReadSegment(plainKey, ref index, out segmentLength);
                                          byte[] encrypted = new byte[hexText.Length / 2];
                                          for (int byteIndex = 0; byteIndex < hexText.Length; byteIndex += 2)
                                          {
                                                try
                                                {
                                                      encrypted[byteIndex / 2] = byte.Parse(hexText.Substring(byteIndex, 2), NumberStyles.HexNumber);
                                                }
                                                catch (Exception)
                                                {
                                                      isValid = false;
                                                      break;
                                                }
                                          }
                                          if (!isValid)
                                                break;
                                          byte[] plain = algorithm.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
                                          decoded.Append(Encoding.UTF8.GetString(plain, 0, plain.Length));
                                          index += segmentLength;
                                    }
                                    if (literalIndex < literals.Count)
                                    {
                                          for (int charIndex = 0; charIndex < literals[literalIndex].Length; charIndex++)
                                          {
                                                if (plainKey[index] != literals[literalIndex][charIndex])
                                                {
                                                      isValid = false;
                                                      break;
                                                }
                                                index++;
                                          }
                                          if (!isValid)
                                                break;
                                          decoded.Append(literals[literalIndex]);
                                    }
                                    // Steps back one so the for loop's increment lands on the next
                                    // unread character.
                                    index--;
                                    literalIndex++;
                              }
                        }

                        // The third pass fills P and V values into the static text, checks S text
                        // character by character against the decoded key, and copies L, C and U or
                        // u values into licenseID, customerID and userData.
                        if (isValid)
                        {
                              keyPosition = 0;
                              plainKey = decoded.ToString();
                              for (index = 0; index < format.Length; index++)
                              {
                                    char symbol = format[index];
                                    if (symbol == '{')
                                    {
                                          if (index < format.Length - 1)
                                          {
                                                char fieldType = format[++index];
                                                string value;
                                                switch (fieldType)
                                                {
                                                      case 'G':
                                                            while (index < format.Length - 1 && format[++index] != '}')
                                                            {
                                                            }
                                                            break;
                                                      case 'P':
                                                      case 'V':
                                                            length = ReadField(format, ref index, out offset);
                                                            value = Pad(plainKey, keyPosition, length);
                                                            result.Append(value);
                                                            keyPosition += length;
                                                            break;
                                                      case 'S':
                                                            while (index < format.Length - 1 && (current = format[++index]) != '}')
                                                            {
                                                                  if (current != plainKey[keyPosition])
                                                                  {
                                                                        isValid = false;
                                                                        break;
                                                                  }
                                                                  result.Append(current);
                                                                  keyPosition++;
                                                            }
                                                            break;
                                                      case 'L':
                                                            length = ReadField(format, ref index, out offset);
                                                            value = Pad(plainKey, keyPosition, length);
                                                            // An offset places the value inside the field,
                                                            // widening it with spaces. For example, with
                                                            // licenseID empty, a field {L2:3} with value "XYZ"
                                                            // yields "  XYZ", and a later {L0:2} with "AB" makes
                                                            // it "ABXYZ".
                                                            if (licenseID.Length < offset + length)
                                                                  licenseID += new string(' ', offset + length - licenseID.Length);
                                                            licenseID = licenseID.Substring(0, offset) + value + licenseID.Substring(offset + length);
                                                            keyPosition += length;
                                                            break;
                                                      case 'C':
                                                            length = ReadField(format, ref index, out offset);
                                                            value = Pad(plainKey, keyPosition, length);
                                                            if (customerID.Length < offset + length)
                                                                  customerID += new string(' ', offset + length - customerID.Length);
                                                            customerID = customerID.Substring(0, offset) + value + customerID.Substring(offset + length);
                                                            keyPosition += length;
                                                            break;
                                                      case 'R':
                                                            length = ReadField(format, ref index, out offset);
                                                            // R fields are skipped in the decoded text at twice
                                                            // their stated length.
                                                            keyPosition += 2 * length;
                                                            break;
                                                      case 'U':
                                                      case 'u':
                                                            length = ReadField(format, ref index, out offset);
                                                            value = Pad(plainKey, keyPosition, length);
                                                            if (userData.Length < offset + length)
                                                                  userData += new string(' ', offset + length - userData.Length);
                                                            userData = userData.Substring(0, offset) + value + userData.Substring(offset + length);
                                                            keyPosition += length;
                                                            break;
                                                      default:
                                                            while (index < format.Length - 1 && format[++index] != '}')
                                                            {
                                                            }
                                                            break;
                                                }
                                          }
                                    }
                                    else
                                    {
                                          result.Append(symbol);
                                          keyPosition++;
                                    }
                                    if (!isValid)
                                          break;
                              }
                              // Static stays null unless every pass succeeded.
                              if (isValid)
                                    staticText = result.ToString();
                        }
                  }
            }

            /// <summary>
            /// Parses the digits after a field letter, leaving index on the closing '}' or on the
            /// last character read. "{C2:5}" gives offset 2 and returns 5, while "{P6}" gives
            /// offset 0 and returns 6; GetInteger receives 4 as its second argument each time.
            /// </summary>
            private int ReadField(string format, ref int index, out int offset)
            {
                  var number = new StringBuilder();
                  char current = '\0';
                  while (index < format.Length - 1)
                  {
                        current = format[++index];
                        if (current == '}' || current == ':')
                              break;
                        number.Append(current);
                  }
                  if (current == ':')
                  {
                        offset = ResourceLoader.GetInteger(number.ToString(), 4);
                        number = new StringBuilder();
                        while (index < format.Length - 1)
                        {
                              current = format[++index];
                              if (current == '}' || current == ':')
                                    break;
                              number.Append(current);
                        }
                  }
                  else
                        offset = 0;
                  return ResourceLoader.GetInteger(number.ToString(), 4);
            }

            /// <summary>
            /// Takes length characters from start and left-pads with spaces to the requested
            /// length, clamping a start past the end to the last character. For example,
            /// Pad("ABCDE", 3, 4) returns "  DE" and Pad("ABCDE", 7, 2) returns " E"; an empty text
            /// returns only spaces.
            /// </summary>
            private string Pad(string text, int start, int length)
            {
                  int requestedLength = length;
                  start = start < text.Length ? start : text.Length > 0 ? text.Length - 1 : 0;
                  length = start + length <= text.Length ? length : start < text.Length ? text.Length - start : 0;
                  string padding = "";
                  if (length < requestedLength)
                        padding = new string(' ', requestedLength - length);
                  return padding + text.Substring(start, length);
            }

            /// <summary>
            /// Reads two hex pairs, a start and an end, and returns end minus start characters that
            /// follow them, leaving index just after the pairs so callers add the length
            /// themselves. For example, "020A" followed by text returns the next 8 characters; an
            /// end below the start gives a negative length and Substring throws.
            /// </summary>
            private string ReadSegment(string text, ref int index, out int length)
            {
                  string hex = text.Substring(index, 2);
                  index = index + 2;
                  int start = int.Parse(hex, NumberStyles.HexNumber);
                  hex = text.Substring(index, 2);
                  index = index + 2;
                  length = int.Parse(hex, NumberStyles.HexNumber) - start;
                  return text.Substring(index, length);
            }

            public List<int> GroupLength
            {
                  get
                  {
                        return groupLengths;
                  }
            }

            public string Static
            {
                  get
                  {
                        return staticText;
                  }
            }

            public bool IsValid
            {
                  get
                  {
                        return isValid;
                  }
            }

            public string UserData
            {
                  get
                  {
                        return userData;
                  }
            }

            public string CustomerID
            {
                  get
                  {
                        return customerID;
                  }
            }

            public string LicenseID
            {
                  get
                  {
                        return licenseID;
                  }
            }
      }

      /// <summary>
      /// Signature shared by every condition check: no arguments, true when the condition holds,
      /// with any failure reason left in invalidValidator.
      /// </summary>
      private delegate bool ValidationCheck();
}
#endregion
