using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace Cylarel.Chart.CF.Licensing
{
    public class Validator
    {
        /// <summary>
        /// Encapsulates validator rule
        /// </summary>
        /// <returns></returns>
        private delegate bool RuleValidatorDelegate();

        private string licenseKey;
        private string licenseParameters;
        private string licenseFile;
        private System.Xml.XmlDocument m_xmlLicenseDoc;
        private string m_sUserData = "";
        private string m_sCustomerID = "";
        private string m_sLicenseID = "";

        private string m_sUnlockKey;
        private string m_sActivationKey;

        private System.Reflection.Assembly callingAssembly;
        private System.Reflection.Assembly licensedAssembly;

        private Dictionary<string, System.Attribute> m_Attributes;

        private bool m_bDoWriteLicense;

        private License m_License;

        private InvalidValidator m_oInvalidValidator;

        private bool m_bDataReceivedHandleAttached;
        private Dictionary<System.Net.IPEndPoint, System.Net.IPEndPoint> m_dctNetworkInstances;
        
        public Validator(License aoLicense, string asLicenseKey, string asLicenseParameters, System.Xml.XmlDocument axmlLicenseDoc, string asLicenseFile)
        {
            m_License = aoLicense;
            licenseKey = asLicenseKey;
            licenseParameters = asLicenseParameters;
            m_xmlLicenseDoc = axmlLicenseDoc;
            this.licenseFile = asLicenseFile;
        }

        private bool VerifyAssemblyCompany(System.Reflection.Assembly aoAssemblyToVerify, string asElementXPath, string asAttribute)
        {
            bool lbResult = false;
            XmlElement loProductDescriptionCompany =
                (XmlElement)m_xmlLicenseDoc.SelectSingleNode( asElementXPath);
            if (loProductDescriptionCompany != null)
            { // Must be only one ProductDescription element
                AssemblyCompanyAttribute loAttribute =
                    (AssemblyCompanyAttribute)System.Attribute.GetCustomAttribute(
                    aoAssemblyToVerify, typeof(AssemblyCompanyAttribute));
                if (loAttribute != null)
                {
                    if (loAttribute.Company == loProductDescriptionCompany.GetAttribute(asAttribute))
                    {
                        lbResult = true;
                    }
                    else
                    {
                        m_oInvalidValidator = new InvalidValidator("Company", ProblemSource.IllegalValue, loAttribute.Company, "");
                    }
                }
            }
            return lbResult;
        }

        private bool VerifyAssemblyProduct(System.Reflection.Assembly aoAssemblyToVerify, string asElementXPath, string asAttribute)
        {
            bool lbResult = false;
            XmlElement loProductDescriptionName = 
                (XmlElement)m_xmlLicenseDoc.SelectSingleNode( asElementXPath);
            if (loProductDescriptionName != null)
            { // Must be only one ProductDescription element
                AssemblyProductAttribute loAttribute =
                    (AssemblyProductAttribute)System.Attribute.GetCustomAttribute(
                    aoAssemblyToVerify, typeof(AssemblyProductAttribute));
                if (loAttribute != null)
                {
                    if (loAttribute.Product == loProductDescriptionName.GetAttribute(asAttribute))
                    {
                        lbResult = true;
                    }
                    else
                    {
                        m_oInvalidValidator = new InvalidValidator("Product", ProblemSource.IllegalValue, loAttribute.Product, "");
                    }
                }
            }
            return lbResult;
        }

        private bool VerifyAssemblyVersion(System.Reflection.Assembly aoAssemblyToVerify, string asElementXPath, string asAttribute)
        {
            bool lbResult = false;
            XmlElement loProductDescriptionVersion =
                (XmlElement)m_xmlLicenseDoc.SelectSingleNode(asElementXPath);
            if (loProductDescriptionVersion != null)
            { // Must be only one ProductDescription element
                System.Reflection.AssemblyName loAssemblyName = aoAssemblyToVerify.GetName();
                if (loAssemblyName != null)
                {
                    Version loLicenseVersion = new Version(loProductDescriptionVersion.GetAttribute(asAttribute));
                    ProductVersion loAssemblyVersionFormat = new ProductVersion("1.1.1.1");
                    try
                    {
                        loAssemblyVersionFormat = new ProductVersion(m_License.AssemblyVersionFormat);
                    }
                    catch
                    {
                    }
                    Version loAssemblyVersion = loAssemblyName.Version;
                    if ((loAssemblyVersionFormat.Major > -1 && 
                        loAssemblyVersion.Major == loLicenseVersion.Major) || loAssemblyVersionFormat.Major < 0)
                        if ((loAssemblyVersionFormat.Minor > -1 && 
                            loAssemblyVersion.Minor == loLicenseVersion.Minor) || loAssemblyVersionFormat.Minor < 0)
                            if ((loAssemblyVersionFormat.Build > -1 &&
                                loAssemblyVersion.Build == loLicenseVersion.Build) || loAssemblyVersionFormat.Build < 0)
                                if ((loAssemblyVersionFormat.Revision > -1 && 
                                    loAssemblyVersion.Revision == loLicenseVersion.Revision) || loAssemblyVersionFormat.Revision < 0) 
                                    lbResult = true;
                                else
                                    m_oInvalidValidator = new InvalidValidator("Version", ProblemSource.IllegalValue, loAssemblyName.Version.ToString(), "");
                            else
                                m_oInvalidValidator = new InvalidValidator("Version", ProblemSource.IllegalValue, loAssemblyName.Version.ToString(), "");
                        else
                            m_oInvalidValidator = new InvalidValidator("Version", ProblemSource.IllegalValue, loAssemblyName.Version.ToString(), "");
                    else
                        m_oInvalidValidator = new InvalidValidator("Version", ProblemSource.IllegalValue, loAssemblyName.Version.ToString(), "");
                }
            }
            return lbResult;
        }

        private bool VerifyCompany(System.Reflection.Assembly aoAssemblyToVerify)
        {
            return VerifyAssemblyCompany(aoAssemblyToVerify, "//ProductDescription", "Company");
        }

        private bool VerifyProduct(System.Reflection.Assembly aoAssemblyToVerify)
        {
            return VerifyAssemblyProduct(aoAssemblyToVerify, "//ProductDescription", "Name");
        }

        private bool VerifyVersion(System.Reflection.Assembly aoAssemblyToVerify)
        {
            return VerifyAssemblyVersion(aoAssemblyToVerify, "//ProductDescription", "Version");
        }

        private bool VerifyProductDescription()
        {
            bool lbResult = false;
            if (licensedAssembly != null)
            {
                lbResult = VerifyCompany(licensedAssembly) && VerifyProduct(licensedAssembly) && VerifyVersion(licensedAssembly);
            }
            return lbResult;
        }

        private bool VerifyAssemblyCompany()
        {
            bool lbResult = false;
            
            if (callingAssembly != null)
            {
                lbResult = VerifyAssemblyCompany(callingAssembly, "//Customer", "CompanyName");
            }
            return lbResult;
        }

        private bool VerifyAssemblyProduct()
        {
            bool lbResult = false;
           
            if (callingAssembly != null)
            {
                lbResult = VerifyAssemblyProduct(callingAssembly, "//Customer", "Product");
            }
            return lbResult;
        }

        private bool VerifyAssemblyVersion()
        {
            bool lbResult = false;
            if (callingAssembly != null)
            {
                lbResult = VerifyAssemblyVersion(callingAssembly, "//Customer", "Version");
            }
            return lbResult;
        }

        private bool VerifyRegisteredOrganization()
        {
            bool lbResult = false;

            RegistryKey loUserIdReg = Registry.CurrentUser.OpenSubKey("ControlPanel\\Owner");
            if (loUserIdReg != null)
            {
                XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                if (loCustomerNode != null)
                {
                    byte[] owner_info = (byte[])loUserIdReg.GetValue("Owner", null);                    
                    if (owner_info != null)
                    {
                        string s = System.Text.Encoding.Unicode.GetString(owner_info, 72, 72);
                        string org_name;
                        org_name = s.Split('\0')[0];
                        if (org_name == loCustomerNode.GetAttribute("OrganizationName"))
                        {
                            lbResult = true;
                        }
                        else
                        {
                            m_oInvalidValidator = new InvalidValidator("Organization Name", ProblemSource.IllegalValue, org_name, "");
                        }
                    }
                }
            }
            return lbResult;
        }

        private bool VerifyRegisteredOwner()
        {
            bool lbResult = false;

            RegistryKey loUserIdReg = Registry.CurrentUser.OpenSubKey("ControlPanel\\Owner");
            if (loUserIdReg != null)
            {
                XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                if (loCustomerNode != null)
                {
                    if (loUserIdReg.GetValue("Name").ToString() == loCustomerNode.GetAttribute("OwnerName"))
                    {
                        lbResult = true;
                    }
                    else
                    {
                        m_oInvalidValidator = new InvalidValidator("Owner Name", ProblemSource.IllegalValue, loUserIdReg.GetValue("Name").ToString(), "");
                    }
                }
            }

            return lbResult;
        }

        private bool VerifyProcessorsCount()
        {
            bool lbResult = false;

            SystemInfo info;
            WCE.GetSystemInfo(out info);
            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null)
            {
                uint liCpus;
                int liCpusToCheck = info.dwNumberOfProcessors;
                liCpus = 0;
                try
                {
                    liCpus = UInt32.Parse(loCustomerNode.GetAttribute("CPUs"));
                }
                catch (Exception )
                {
                }
                if (liCpusToCheck <= liCpus)
                {
                    lbResult = true;
                }
                else
                {
                    m_oInvalidValidator = new InvalidValidator("CPU Number", ProblemSource.IllegalValue, liCpusToCheck.ToString(), "");
                }
            }
            return lbResult;
        }

        private bool VerifyProcessorsID()
        {
            bool lbResult = false;
            return lbResult;
        }

        private bool VerifyProcessorID(string asDeviceID)
        {
            bool lbResult = false;
            
            return lbResult;
        }        

        private bool VerifyComputerSystem()
        {
            bool lbResult = false;
            XmlElement loComputerSystems = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//ComputerSystem");
            if (loComputerSystems == null)
            {
                XmlElement loCylarel = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Cylarel.License");
                if (loCylarel == null)
                {
                    throw new System.Exception("Your license file has invalid format.");
                }
                loComputerSystems = (XmlElement)loCylarel.AppendChild(m_xmlLicenseDoc.CreateElement("ComputerSystem"));
                lbResult = true;
            }
            else
            {
                lbResult = VerifyProcessorsID();
            }
            if (!lbResult)
            {
                m_oInvalidValidator = new InvalidValidator("Computer System", ProblemSource.IllegalValue, this.SystemInfo, "");
            } 
            return lbResult;
        }

        private bool VerifyIsDesktop()
        {
            bool lbResult = true;

            return lbResult;
        }

        private byte[] DecodeArray(byte[] abaToDecode, ICryptoTransform aoDecryptor)
        {
            byte[] lbaResult = null;
            lbaResult = aoDecryptor.TransformFinalBlock(abaToDecode, 0, abaToDecode.Length);
            
            return lbaResult;
        }

        private bool VerifyUnlockKey(string asUnlockKey)
        {
            bool lbResult = false;
            UnlockKeyInfo loUnlockKeyInfo;
            try
            {
                XmlElement loProductDescriptionUnlockKeyFormatNode = (XmlElement)
                    m_xmlLicenseDoc.SelectSingleNode("//ProductDescription");

                string lsKeyFormat = Decrypt(loProductDescriptionUnlockKeyFormatNode.GetAttribute("UKM"), licenseKey);
                SymmetricAlgorithm loService = GetSymmetricAlgorithm(licenseKey);
                loUnlockKeyInfo = new UnlockKeyInfo(loService, lsKeyFormat, asUnlockKey);

                if (loUnlockKeyInfo.IsValid)
                {
                    this.m_sUserData = loUnlockKeyInfo.UserData;
                    this.m_sCustomerID = loUnlockKeyInfo.CustomerID;
                    this.m_sLicenseID = loUnlockKeyInfo.LicenseID;

                    string lsParameters = DeCompose(licenseParameters);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(lsParameters);
                    XmlElement loSignatureElement;
                    if (m_License.UnlockKeyMode == UnlockKeyMode.LicenseDefined)
                    {
                        loSignatureElement = (XmlElement)xmlDoc.SelectSingleNode("//Signature");
                    }
                    else
                    {
                        loSignatureElement = (XmlElement)xmlDoc.SelectSingleNode("//Signature2");
                    }
                    if (loSignatureElement != null && loSignatureElement.FirstChild.NodeType == XmlNodeType.Text)
                    { // Must be only one Signature element
                        SHA1Managed sha1 = new SHA1Managed();

                        byte[] loStaticBytes = System.Text.Encoding.Unicode.GetBytes(
                            loUnlockKeyInfo.Static);
                        byte[] loStaticBytesHash = sha1.ComputeHash(loStaticBytes);
                       
                        XmlElement loRSAElement = (XmlElement)
                            xmlDoc.DocumentElement.SelectSingleNode("XML/RSAKeyValue");
                        if (m_License.UnlockKeyMode == UnlockKeyMode.LicenseDefined)
                        {
                            RSACryptoServiceProvider loRSA = GetRSACryptoServiceProvider(loRSAElement.OuterXml);
                            XmlText loSignatureTextNode = (XmlText)loSignatureElement.FirstChild;
                            byte[] loSignatureHash = Convert.FromBase64String(loSignatureTextNode.Data);
                            lbResult = loRSA.VerifyHash(loStaticBytesHash, CryptoConfig.MapNameToOID("SHA1"), loSignatureHash);
                        }
                        else
                            if (m_License.UnlockKeyMode == UnlockKeyMode.XMLDefined)
                            {
                                XmlText loSignatureTextNode = (XmlText)loSignatureElement.FirstChild;
                                ICryptoTransform loDecryptor = loService.CreateDecryptor();
                                byte[] loSignatureHash = Convert.FromBase64String(loSignatureTextNode.Data);
                                byte[] decryptedHash = loDecryptor.TransformFinalBlock(loSignatureHash, 0, loSignatureHash.Length);
                                byte[] convertedHash = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(decryptedHash, 0, decryptedHash.Length));
                                if (convertedHash.Length == loStaticBytesHash.Length)
                                {
                                    lbResult = true;
                                    for (int liIndex = 0; liIndex < convertedHash.Length; liIndex++)
                                    {
                                        if (convertedHash[liIndex] != loStaticBytesHash[liIndex])
                                        {
                                            lbResult = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        if (lbResult)
                        {
                            m_sUnlockKey = asUnlockKey;
                        }
                        else
                        {
                            m_oInvalidValidator = new InvalidValidator("Unlock Key", ProblemSource.IllegalValue, "Value", "");
                        }
                    }
                    else
                    {
                        m_oInvalidValidator = new InvalidValidator("Unlock Key", ProblemSource.IllegalValue, "Signature missed.", "");
                    }
                }
                else
                {
                    m_oInvalidValidator = new InvalidValidator("Unlock Key", ProblemSource.IllegalValue, "Format", "");
                }
            }
            catch (Exception loExc)
            {
                m_oInvalidValidator = new InvalidValidator("Unlock Key", loExc, "");            
            }

            return lbResult;
        
        }

        private bool VerifyUnlockKey()
        {
            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null && loCustomerNode.GetAttribute("UnlockKey") != String.Empty)
            {
                if (m_License.DoubleCheckUnlockKey)
                {
                    string lsNewUnlockKeyTime = loCustomerNode.GetAttribute("UnlockKey").Replace("-", "");
                    string lsUnlockKey = UnlockKey;
                    if (lsUnlockKey != null)
                    {
                        lsUnlockKey = lsUnlockKey.Replace("-", "");
                    }

                    if (lsUnlockKey == lsNewUnlockKeyTime)
                    { // Only if the license file may be called from many dirs
                        return VerifyUnlockKey(UnlockKey);
                    }
                }
                else
                {
                    return VerifyUnlockKey(loCustomerNode.GetAttribute("UnlockKey"));
                }
            }
            if (!m_License.DoubleCheckUnlockKey && UnlockKey != null)
            {
                // First check
                bool lbResult = VerifyUnlockKey(UnlockKey);
                if (lbResult)
                {

                    if (m_License.WriteKey)
                    {
                        loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                        if (loCustomerNode != null)
                        {
                            loCustomerNode.SetAttribute("UnlockKey", UnlockKey);
                        }
                    }
                    if (m_License.IsEvaluation && !m_License.IsActivationKeyMode) 
                    {
                        loCustomerNode.RemoveAttribute("IsEvaluation");
                    }
                    if (m_License.HasExpiration && !m_License.IsActivationKeyMode) 
                    {
                        loCustomerNode.RemoveAttribute("ExpirationDates");
                        loCustomerNode.RemoveAttribute("ExpirationDate");
                        loCustomerNode.RemoveAttribute("ExpirationRuns");
                    }
                    if (m_License.WriteKey) 
                    {
                        m_License.Write();
                    }
                }
                return lbResult;
            }
            else
            {
                return m_License.IsEvaluation;
            }
        }

        private bool VerifyActivationKey(string asActivationKey)
        {
            bool lbResult = false;

            if (asActivationKey != null && asActivationKey.Trim() != String.Empty)
            {
                asActivationKey = asActivationKey.Replace("-", "");
                byte[] loActivationKeycBytes = new byte[asActivationKey.Length / 2];
                bool lbErr = true;
                for (int liIndex = 0; liIndex < asActivationKey.Length; liIndex += 2)
                {
                    try
                    {
                        loActivationKeycBytes[liIndex / 2] = Byte.Parse(asActivationKey.Substring(liIndex, 2), System.Globalization.NumberStyles.HexNumber);
                    }
                    catch (Exception)
                    {
                        lbErr = false;
                        break;
                    }
                }
                if (lbErr)
                {

                    try
                    {
                        string lsLicenseType = InternalProductID;

                        byte[] loProductID = System.Text.Encoding.UTF8.GetBytes(lsLicenseType);

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(DeCompose(licenseParameters));
                        XmlElement loRSAElement = (XmlElement)
                            xmlDoc.DocumentElement.SelectSingleNode("XML/RSAKeyValue");
                        
                        RSACryptoServiceProvider loRSA = GetRSACryptoServiceProvider(loRSAElement.OuterXml);
                        SHA1Managed sha1 = new SHA1Managed();
                        lbResult = loRSA.VerifyData(loProductID, sha1, loActivationKeycBytes);

                        if (lbResult)
                        {
                            m_sActivationKey = asActivationKey;
                        }
                        else
                        {
                            m_oInvalidValidator = new InvalidValidator("Activation Key", ProblemSource.IllegalValue, "Value", "");
                        }
                    }
                    catch (Exception loExc)
                    {
                        m_oInvalidValidator = new InvalidValidator("Activation Key", loExc, "");
                    }
                }
                else
                {
                    m_oInvalidValidator = new InvalidValidator("Activation Key", ProblemSource.IllegalValue, "Not numeric", "");
                }
            }

            return lbResult;
        
        }

        private bool VerifyActivationKey()
        {

            bool lbResult = true;
            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null && loCustomerNode.GetAttribute("ActivationKey") != String.Empty)
            {
                return lbResult && VerifyActivationKey(loCustomerNode.GetAttribute("ActivationKey"));
            }
            else
            {            
                if (lbResult)
                {
                    if (ActivationKey != null)
                    {
                        bool lbCustomerResult = VerifyActivationKey(ActivationKey);
                        if (lbCustomerResult)
                        {
                            if (m_License.WriteKey)
                            {
                                loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                                if (loCustomerNode != null)
                                {
                                    loCustomerNode.SetAttribute("ActivationKey", ActivationKey);
                                }
                            }
                            if (m_License.IsEvaluation)
                            {
                                loCustomerNode.RemoveAttribute("IsEvaluation");
                            }
                            if (m_License.HasExpiration)
                            {
                                loCustomerNode.RemoveAttribute("ExpirationDates");
                                loCustomerNode.RemoveAttribute("ExpirationDate");
                                loCustomerNode.RemoveAttribute("ExpirationRuns");
                            }
                            if (m_License.WriteKey)
                            {
                                m_License.Write();
                            }
                        }
                        return lbCustomerResult;
                    }
                    else
                    {
                        return m_License.IsEvaluation;
                    }
                }
            }
            return true;
           
        }

        private bool VerifyAttributeValue(System.Type aoAttributeType, string asProperty, string asElementXPath, string asAttribute)
        {
            bool lbResult = false;
            if (m_Attributes != null && m_Attributes.ContainsKey(aoAttributeType.Name))
            {
                System.Attribute loAttribute = m_Attributes[aoAttributeType.Name];
                XmlElement loLicenseElement =
                    (XmlElement)m_xmlLicenseDoc.SelectSingleNode(asElementXPath);
                if (loLicenseElement != null)
                {
                    System.Reflection.PropertyInfo loPropertyInfo = aoAttributeType.GetProperty(asProperty);
                    if (loPropertyInfo != null)
                    {
                        string lsAttributeValue = (string)loPropertyInfo.GetValue(loAttribute, null);
                        if (lsAttributeValue == loLicenseElement.GetAttribute(asAttribute))
                        {
                            lbResult = true;
                        }
                        else
                        {
                            m_oInvalidValidator = new InvalidValidator("Attribute Value", ProblemSource.IllegalValue, lsAttributeValue, aoAttributeType.Name + "." + asProperty);
                        }
                    }
                }
            }
            return lbResult;
        }

        private bool VerifySystemInformation()
        {
            bool lbResult = false;
            XmlElement loCustomerNode =
                (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null)
            { // Must be only one Customer element
                if (this.SystemInfo == loCustomerNode.GetAttribute("SystemInfo"))
                {
                    lbResult = true;
                }
                else
                {
                    m_oInvalidValidator = new InvalidValidator("System Info", ProblemSource.IllegalValue, this.SystemInfo, "");
                }
            }
            return lbResult;
        }

        private bool VerifySubscriptionDate()
        {
            bool lbResult = false;
            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null && loCustomerNode.GetAttribute("SubscriptionDate") != String.Empty)
            {
                bool lbAlreadyVerified = false;
                if (loCustomerNode.HasAttribute("LastRun"))
                {
                    DateTime loLastRun = DateTime.Parse(loCustomerNode.GetAttribute("LastRun"));
                    if( loLastRun >= m_License.Now)
                        lbAlreadyVerified = true;
                }
                if (!lbAlreadyVerified)
                {
                    // Must be only one Customer element
                    DateTime loSubscriptionDate = DateTime.Parse(loCustomerNode.GetAttribute("SubscriptionDate"));
                    if (m_License.Now <= loSubscriptionDate )
                    {
                        lbResult = true;
                    }
                }
                if (!lbResult)
                {
                    m_oInvalidValidator = new InvalidValidator("Subscription Date", ProblemSource.IllegalValue, m_License.Now.ToString("s"), "");
                }
            }
            return lbResult;
        }

        private bool VerifySubscriptionDays()
        {
            bool lbResult = false;
            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
            if (loCustomerNode != null && loCustomerNode.GetAttribute("SubscriptionDays") != String.Empty)
            {
                bool lbAlreadyVerified = false;
                if (loCustomerNode.HasAttribute("LastRun"))
                {
                    DateTime loLastRun = DateTime.Parse(loCustomerNode.GetAttribute("LastRun"));
                    if (loLastRun >= m_License.Now)
                        lbAlreadyVerified = true;
                }
                if (!lbAlreadyVerified)
                {
                    int liSubscriptionDays = ResourceLoader.GetInteger(loCustomerNode.GetAttribute("SubscriptionDays"), 0);

                    if (liSubscriptionDays > 0)
                    {
                        if (loCustomerNode.HasAttribute("StartDate"))
                        {
                            DateTime loStartDate = DateTime.Parse(loCustomerNode.GetAttribute("StartDate"));
                            if ((m_License.Now - loStartDate).TotalDays <= liSubscriptionDays)
                            {
                                lbResult = true;
                            }
                        }
                        else
                        {
                            loCustomerNode.SetAttribute("StartDate", m_License.Now.ToString("s"));
                            lbResult = true;
                        }
                    }
                }
                if (!lbResult)
                {
                    m_oInvalidValidator = new InvalidValidator("Subscription Days", ProblemSource.IllegalValue, m_License.Now.ToString("s"), "");
                }
                loCustomerNode.SetAttribute("LastRun", m_License.Now.ToString("s"));
                this.m_bDoWriteLicense = true;
            }
            return lbResult;
        }

        private int m_iNumberOfInstances = 1;
        private AutoResetEvent m_oDataArrived = new AutoResetEvent(false);
        private bool VerifyConcurrentInstances()
        {
            bool lbResult = false;
            if (m_License.UdpSocket != null)
            {
                if (!m_bDataReceivedHandleAttached)
                {
                    m_dctNetworkInstances = new Dictionary<IPEndPoint, IPEndPoint>();
                    m_License.UdpSocket.DataReceived += new DataReceivedEventHandler(UdpSocket_DataReceived);
                    m_License.UdpSocket.StartListener();
                    m_bDataReceivedHandleAttached = true;
                }

                XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                if (loCustomerNode != null)
                {
                    int liConcurrentInstances = ResourceLoader.GetInteger(loCustomerNode.GetAttribute("ConcurrentInstances"), 0);
                    if (liConcurrentInstances > 0)
                    {
                        m_dctNetworkInstances.Clear();

                        int liTimeOut = ResourceLoader.GetInteger(loCustomerNode.GetAttribute("UdpResponceTimeout"), 2) * 1000;
                        m_License.UdpSocket.Send(
                            loCustomerNode.GetAttribute("UdpBroadcastAddress"),
                            ResourceLoader.GetInteger(loCustomerNode.GetAttribute("UdpPort"), 15454),
                            m_License.PrepareMessage("GetInstanceCount", ""));

                        m_oDataArrived.WaitOne(liTimeOut, false);

                        lbResult = m_dctNetworkInstances.Count <= liConcurrentInstances;

                        if (!lbResult)
                        {
                            m_oInvalidValidator = new InvalidValidator("ConcurrentInstances", ProblemSource.IllegalValue, m_iNumberOfInstances.ToString(), "");
                        }
                    }
                }
            }
            return lbResult;
        }

        void UdpSocket_DataReceived(object aoSender, DataReceivedEventArgs aoEventArgs)
        {
            XmlDocument loCommandReceived = new XmlDocument();
            try
            {
                loCommandReceived.LoadXml(aoEventArgs.Data);
                if (loCommandReceived.DocumentElement.GetAttribute("Assembly") == licensedAssembly.FullName)
                {
                    switch (loCommandReceived.DocumentElement.GetAttribute("Type"))
                    {
                        case "GetInstanceCount":
                            if (!m_dctNetworkInstances.ContainsKey(aoEventArgs.EndPoint))
                            {
                                m_dctNetworkInstances[aoEventArgs.EndPoint] = aoEventArgs.EndPoint;
                            }
                            XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                            if (loCustomerNode != null)
                            {
                                m_License.UdpSocket.Send(
                                    loCustomerNode.GetAttribute("UdpBroadcastAddress"),
                                    ResourceLoader.GetInteger(loCustomerNode.GetAttribute("UdpPort"), 15454),
                                    m_License.PrepareMessage("SetInstanceCount", m_dctNetworkInstances.Count.ToString()));
                            }
                            break;
                        case "SetInstanceCount":
                            if (!m_dctNetworkInstances.ContainsKey( aoEventArgs.EndPoint))
                            {
                                m_dctNetworkInstances[aoEventArgs.EndPoint] = aoEventArgs.EndPoint;
                            }
                            break;
                        case "Dispose":
                            if (m_dctNetworkInstances.ContainsKey(aoEventArgs.EndPoint))
                            {
                                m_dctNetworkInstances.Remove(aoEventArgs.EndPoint);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets validator rule delegate marshalled to specified rule name
        /// </summary>
        /// <param name="asRuleName">Name of validationrule</param>
        /// <returns></returns>
        private RuleValidatorDelegate GetRuleValidator(string asRuleName)
        {
            RuleValidatorDelegate loRuleValidatorDelegate = null;
            switch (asRuleName)
            {
                case "VerifyIsDesktop":
                    loRuleValidatorDelegate = VerifyIsDesktop;
                    break;
                case "VerifyRegisteredOwner":
                    loRuleValidatorDelegate = VerifyRegisteredOwner;
                    break;
                case "VerifyRegisteredOrganization":
                    loRuleValidatorDelegate = VerifyRegisteredOrganization;
                    break;
                case "VerifyAssemblyCompany":
                    loRuleValidatorDelegate = VerifyAssemblyCompany;
                    break;
                case "VerifyAssemblyProduct":
                    loRuleValidatorDelegate = VerifyAssemblyProduct;
                    break;
                case "VerifyAssemblyVersion":
                    loRuleValidatorDelegate = VerifyAssemblyVersion;
                    break;
                case "VerifyProcessorsCount":
                    loRuleValidatorDelegate = VerifyProcessorsCount;
                    break;
                case "VerifyUnlockKey":
                    loRuleValidatorDelegate = VerifyUnlockKey;
                    break;
                case "VerifyComputerSystem":
                    loRuleValidatorDelegate = VerifyComputerSystem;
                    break;
                case "VerifyActivationKey":
                    loRuleValidatorDelegate = VerifyActivationKey;
                    break;
                case "VerifySystemInformation":
                    loRuleValidatorDelegate = VerifySystemInformation;
                    break;
                case "VerifySubscriptionDate":
                    loRuleValidatorDelegate = VerifySubscriptionDate;
                    break;
                case "VerifySubscriptionDays":
                    loRuleValidatorDelegate = VerifySubscriptionDays;
                    break;
                case "VerifyConcurrentInstances":
                    loRuleValidatorDelegate = VerifyConcurrentInstances;
                    break;
            }
            return loRuleValidatorDelegate;
        }

        public bool IsValid
        {
            get
            {
                bool lbResult = false;
                if (VerifyProductDescription())
                { // Otherwise the license was created for another assembly
                    lbResult = true;

                    XmlNodeList loNLFormat = m_xmlLicenseDoc.SelectNodes("//Format");
                    bool lbUnlockKeyArrived = false;
                    foreach (XmlElement loFormatNode in loNLFormat)
                    {
                        if (loFormatNode.GetAttribute("Validator") != String.Empty)
                        {
                            if (loFormatNode.GetAttribute("Attribute") == "ActivationKey" && m_License.IsUnlockKeyMode && !lbUnlockKeyArrived)
                            {
                                XmlElement loFormatNodeUnlockKey = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Format[@Attribute='UnlockKey']");
                                if (loFormatNodeUnlockKey == null)
                                {
                                    lbResult = false;
                                    break;
                                }
                                else
                                {
                                    RuleValidatorDelegate loValidatorDelegateUnlockKey = GetRuleValidator(loFormatNodeUnlockKey.GetAttribute("Validator"));
                                    lbResult = loValidatorDelegateUnlockKey();
                                }
                                if (!lbResult)
                                {
                                    if (m_oInvalidValidator == null)
                                    {
                                        m_oInvalidValidator = new InvalidValidator(loFormatNodeUnlockKey.GetAttribute("Attribute"), ProblemSource.IllegalValue, "", "");
                                    }
                                    break;
                                }
                            }
                            RuleValidatorDelegate loValidatorDelegate = GetRuleValidator(loFormatNode.GetAttribute("Validator"));
                            lbResult = loValidatorDelegate();
                            if (!lbResult)
                            {
                                if (m_oInvalidValidator == null)
                                {
                                    m_oInvalidValidator = new InvalidValidator(loFormatNode.GetAttribute("Attribute"), ProblemSource.IllegalValue, "", "");
                                }
                                break;
                            }
                            if (loFormatNode.GetAttribute("Attribute") == "UnlockKey")
                            {
                                lbUnlockKeyArrived = true;
                            }
                        }
                    }
                    if (lbResult)
                    {
                        if (m_bDoWriteLicense)
                        {
                            m_License.Write();
                            m_bDoWriteLicense = false;
                        }
                    }
                }
                else
                {
                    if (m_oInvalidValidator == null)
                    {
                        m_oInvalidValidator = new InvalidValidator("ProductDescription", ProblemSource.IllegalProductDescription, "", licensedAssembly.GetModules()[0].FullyQualifiedName);
                    }
                    m_oInvalidValidator.ProblemSource = ProblemSource.IllegalProductDescription;
                    m_oInvalidValidator.Description = licensedAssembly.GetModules()[0].FullyQualifiedName;
                }
                
                return lbResult;
            }
        }

        private string InternalProductID
        {
            get
            {
                string productID = "";
                if (UnlockKey != null)
                {
                    XmlElement loProductDescriptionNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//ProductDescription");
                    productID = "UK:" + UnlockKey + ":" + loProductDescriptionNode.GetAttribute("LicenseID");
                }
                else
                {
                    XmlElement loProductDescriptionNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//ProductDescription");
                    XmlElement loCustomerNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//Customer");
                    productID = "CI:" + loCustomerNode.GetAttribute("CustomerID") + ":" + loCustomerNode.GetAttribute("PurchaseID") + ":" + loProductDescriptionNode.GetAttribute("LicenseID");
                }
                productID += ":" + InternalSystemInfo;
                return productID;
            }
        }

        private string InternalSystemInfo
        {
            get
            {
                return WCE.GetDeviceID();                
            }
        }

        private static byte[] GetRsaParameter(XmlElement axParameters, string asParameterName)
        {
            byte[] lbaResult = null;
            XmlElement loParameter = (XmlElement)axParameters.SelectSingleNode(asParameterName);
            if (loParameter != null)
            {
                if (loParameter.FirstChild != null && loParameter.FirstChild.NodeType == XmlNodeType.Text)
                {
                    XmlText loText = (XmlText)loParameter.FirstChild;
                    if (loText != null)
                    {
                        string lsBase64EncodedParameter = loText.Data;
                        lbaResult = Convert.FromBase64String(lsBase64EncodedParameter);
                    }
                }
            }
            return lbaResult;
        }

        public static void RSAFromXmlString(RSACryptoServiceProvider aoRsaCrypto, XmlElement axParameters)
        {
            RSAParameters loRSAParameters = new RSAParameters();
            loRSAParameters.D = GetRsaParameter(axParameters, "D");
            loRSAParameters.DP = GetRsaParameter(axParameters, "DP");
            loRSAParameters.DQ = GetRsaParameter(axParameters, "DQ");
            loRSAParameters.Exponent = GetRsaParameter(axParameters, "Exponent");
            loRSAParameters.InverseQ = GetRsaParameter(axParameters, "InverseQ");
            loRSAParameters.Modulus = GetRsaParameter(axParameters, "Modulus");
            loRSAParameters.P = GetRsaParameter(axParameters, "P");
            loRSAParameters.Q = GetRsaParameter(axParameters, "Q");
            aoRsaCrypto.ImportParameters(loRSAParameters);
        }

        public static bool CheckXmlSignature(
            XmlDocument axmlSignedXml,
            RSACryptoServiceProvider aoRsaCrypto
            )
        {
            bool lbResult = false;
            XmlNamespaceManager loXmlNamespaceManager = new XmlNamespaceManager( axmlSignedXml.NameTable);
            loXmlNamespaceManager.AddNamespace("def", "http://www.w3.org/2000/09/xmldsig#");
            XmlElement loXmlSignatureReferenceElement = 
                (XmlElement)axmlSignedXml.SelectSingleNode("//def:Signature/def:SignedInfo/def:Reference", loXmlNamespaceManager);
            if (loXmlSignatureReferenceElement != null)
            {
                XmlElement xmlHashedClassificationElement = (XmlElement)loXmlSignatureReferenceElement.SelectSingleNode("def:DigestValue", loXmlNamespaceManager);
                if (xmlHashedClassificationElement != null)
                {
                    if (xmlHashedClassificationElement.FirstChild != null
                        && xmlHashedClassificationElement.FirstChild.NodeType == XmlNodeType.Text)
                    {
                        XmlText xmlHashedClassificationValueNode = (XmlText)xmlHashedClassificationElement.FirstChild;
                        string psHashedClassificationValue = xmlHashedClassificationValueNode.Data;
                        string lsURI = loXmlSignatureReferenceElement.GetAttribute("URI");
                        if (lsURI.StartsWith("#"))
                        {
                            lsURI = lsURI.Substring(1);
                        }
                        string lsXPathToClassification = String.Format("//def:Object[@Id='{0}']", lsURI);
                        XmlElement xmlClassificationElement = (XmlElement)axmlSignedXml.SelectSingleNode(lsXPathToClassification, loXmlNamespaceManager);
                        if (xmlClassificationElement != null)
                        {
                            lbResult = true;
                        }
                    }
                }
            }

            return lbResult;
        }

        /// <summary>
        /// Gets RSACryptoServiceProvider and press parameters from appropriate xml element.
        /// </summary>
        /// <param name="axParams">XmlElement, which contains RSAKeyValue subelement</param>
        /// <returns>Inited RSA CryptoServiceProvider</returns>
        private RSACryptoServiceProvider GetRSACryptoServiceProvider(XmlElement axParams)
        {
            RSACryptoServiceProvider loRSA = m_License.GetRSACryptoServiceProvider();
            if (loRSA != null)
            {
                RSAFromXmlString(loRSA, axParams);                
            }
            return loRSA;
        }
        /// <summary>
        /// Gets RSACryptoServiceProvider and press parameters from appropriate xml.
        /// </summary>
        /// <param name="asXmlParams">xml as string, which contains RSAKeyValue element</param>
        /// <returns>Inited RSACryptoServiceProvider</returns>
        private RSACryptoServiceProvider GetRSACryptoServiceProvider(string asXmlParams)
        {
            XmlDocument loXmlDoc = new XmlDocument();
            loXmlDoc.LoadXml(asXmlParams);
            return GetRSACryptoServiceProvider(loXmlDoc.DocumentElement);
        }

        public static string DeCompose(string asToDeCompose)
        {
            int liResultLength = asToDeCompose.Length / 2 + asToDeCompose.Length %2;
            string lsLeft = asToDeCompose.Substring(0, liResultLength);
            string lsRight = asToDeCompose.Substring(liResultLength);
            StringBuilder loResult = new StringBuilder(asToDeCompose.Length);
            char[] lbaLeft = new char[lsLeft.Length];
            char[] lbaRight = new char[lsRight.Length];
            int liIndex;
            bool lbEven = ((lsLeft.Length %2) == 0);
            for (liIndex = 0; liIndex < lsLeft.Length; liIndex +=2)
            {
                lbaLeft[liIndex /2] = lsLeft[liIndex];
                if (liIndex < lsLeft.Length -1 || lbEven)
                {
                    lbaLeft[lsLeft.Length - liIndex /2 - 1] = lsLeft[liIndex + 1];
                }

            }
            lbEven = ((lsRight.Length %2) == 0);
            for (liIndex = 0; liIndex < lsRight.Length; liIndex +=2)
            {
                lbaRight[liIndex /2] = lsRight[liIndex];
                if (liIndex < lsRight.Length -1 || lbEven)
                {
                    lbaRight[lsRight.Length - liIndex /2 - 1] = lsRight[liIndex + 1];
                }
            }

            lbEven = (lsLeft.Length == lsRight.Length);
            for (liIndex = 0; liIndex < lsLeft.Length; liIndex++)
            {
                loResult.Append(lbaLeft[liIndex]);
                if (liIndex < lsLeft.Length - 1 || lbEven)
                {
                    loResult.Append(lbaRight[liIndex]);
                }
            }

            return loResult.ToString();
        }

        public static RegistryKey CheckLicenseInRegistry(string lsProductID, out RegistryKey aoSearchKey)
        {
            RegistryKey loClasses = null;
            RegistryKey loResult = null;

            aoSearchKey = null;
            if (lsProductID != null && lsProductID != String.Empty)
            {
                try
                {
                    loClasses = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                    if (loClasses == null)
                    {
                        loClasses = Registry.ClassesRoot.CreateSubKey("CLSID");
                        loClasses.Close();
                        loClasses = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                    }
                    aoSearchKey = loClasses;
                }
                catch (Exception)
                {
                    loClasses = Registry.CurrentUser.OpenSubKey("CLSID", true);
                    if (loClasses == null)
                    {
                        loClasses = Registry.CurrentUser.CreateSubKey("CLSID");
                        loClasses.Close();
                        loClasses = Registry.CurrentUser.OpenSubKey("CLSID", true);
                    }
                    aoSearchKey = loClasses;
                }

                String[] lsGuids = aoSearchKey.GetSubKeyNames();
                foreach (String lsGuid in lsGuids)
                {
                    RegistryKey loCLSIDKey = aoSearchKey.OpenSubKey(lsGuid);
                    try
                    {
                        string lsCLSIDValue = (string)loCLSIDKey.GetValue(null);
                        if (lsCLSIDValue != null)
                        {
                            if (lsCLSIDValue == lsProductID)
                            {
                                loResult = loCLSIDKey;
                                break;
                            }
                        }
                    }
                    catch (Exception Exc)
                    {
                        String lsError = Exc.Message;
                    }
                    loCLSIDKey.Close();
                }
            }

            return loResult;
        }

        public void ClearRegistry(string asProductID)
        {
            RegistryKey loClasses = null;
            RegistryKey loCLSIDKey = CheckLicenseInRegistry(asProductID, out loClasses);
            if (loCLSIDKey != null)
            {
                // Delete guid
                string lsGuid = loCLSIDKey.Name.Substring(
                    loCLSIDKey.Name.LastIndexOf("\\") + 1);
                loClasses.DeleteSubKeyTree(lsGuid);
            }
        }

        internal SymmetricAlgorithm GetSymmetricAlgorithm(string asCryptoKey)
        {
            SymmetricAlgorithm lbAlgorithm = null;
            switch (m_License.ServiceIndex)
            {
                case 0: // DES
                    lbAlgorithm = new DESCryptoServiceProvider();
                    break;
                case 1: // RC2
                    lbAlgorithm = new RC2CryptoServiceProvider();
                    break;
                case 2: // RIJNDAEL
                    lbAlgorithm = new RijndaelManaged();
                    break;
                case 3: // TRIPLE DES
                    lbAlgorithm = new TripleDESCryptoServiceProvider();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("ILicenseKeyProvider.ServiceIndex");
            }
            XmlDocument loDoc = new XmlDocument();
            // asCryptoKey is base64 encoded string represented byte array
            byte[] btCryptoKey = Convert.FromBase64String(asCryptoKey);
            // btCryptoKey is xml string represented as a byte array
            loDoc.LoadXml(DeCompose(System.Text.Encoding.Unicode.GetString(btCryptoKey, 0, btCryptoKey.Length)));
            lbAlgorithm.IV = Convert.FromBase64String(loDoc.DocumentElement.GetAttribute("IV"));
            lbAlgorithm.Key = Convert.FromBase64String(loDoc.DocumentElement.GetAttribute("Key"));
            return lbAlgorithm;
        }

        public string Decrypt(string asEncrypted, string asCryptoKey)
        {
            SymmetricAlgorithm loService = GetSymmetricAlgorithm(asCryptoKey);
            ICryptoTransform loDecryptor = loService.CreateDecryptor();
            byte[] btCrypted = Convert.FromBase64String(asEncrypted);
            byte[] btDecrypted = loDecryptor.TransformFinalBlock(btCrypted, 0, btCrypted.Length);
            return System.Text.Encoding.UTF8.GetString(btDecrypted, 0, btDecrypted.Length);
        }

        public string Decrypt(Stream aoEncrypted, string asCryptoKey)
        {
            SymmetricAlgorithm loService = GetSymmetricAlgorithm(asCryptoKey);
            ICryptoTransform loDecryptor = loService.CreateDecryptor();
            byte[] btCrypted = new byte[aoEncrypted.Length];
            CryptoStream loCryptoStream = new CryptoStream(aoEncrypted, loDecryptor, CryptoStreamMode.Read);
            loCryptoStream.Read(btCrypted, 0, (int)aoEncrypted.Length);
            loCryptoStream.Close();
            return System.Text.Encoding.UTF8.GetString(btCrypted, 0, btCrypted.Length);
        }

        public CryptoStream GetCryptoStreamForRead(string asFileName, string asCryptoKey, out Stream aoInputStream)
        {
            aoInputStream = null;
            CryptoStream loResult = null;
            SymmetricAlgorithm loService = GetSymmetricAlgorithm(asCryptoKey);
            if (loService != null)
            {
                aoInputStream = ResourceLoader.GetFileStream(asFileName, null, true);
                ICryptoTransform loDecryptor = loService.CreateDecryptor();
                loResult = new CryptoStream(aoInputStream, loDecryptor, CryptoStreamMode.Read);
            }
            return loResult;
        }
       
        public string ProductID
        {
            get
            {
                string lsInternalProductID = InternalProductID;
                byte[] btProductID = System.Text.Encoding.UTF8.GetBytes(lsInternalProductID);
                byte[] btEncrypted = null;
                try
                {
                    SymmetricAlgorithm loService = GetSymmetricAlgorithm(licenseKey);
                    ICryptoTransform loEncryptor = loService.CreateEncryptor();
                    btEncrypted = loEncryptor.TransformFinalBlock(btProductID, 0, btProductID.Length);
                }
                catch (CryptographicException)
                {
                    throw new System.Exception("Couldn't get Product ID");
                }
                StringBuilder loResult = new StringBuilder();
                foreach (byte liByte in btEncrypted)
                {
                    loResult.Append(liByte.ToString("X2"));
                }
                XmlElement loProductDescriptionNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//ProductDescription");
                return loProductDescriptionNode.GetAttribute("LicenseID") + "-" + loResult.ToString();
            }
        }

        public string SystemInfo
        {
            get
            {
                string lsInternalSystemInfo = InternalSystemInfo;
                byte[] btSystemInfo = System.Text.Encoding.UTF8.GetBytes(lsInternalSystemInfo);
                byte[] btEncrypted = null;
                try
                {
                    SymmetricAlgorithm loService = GetSymmetricAlgorithm(licenseKey);
                    ICryptoTransform loEncryptor = loService.CreateEncryptor();
                    btEncrypted = loEncryptor.TransformFinalBlock(btSystemInfo, 0, btSystemInfo.Length);
                }
                catch (CryptographicException)
                {
                    throw new System.Exception("Couldn't get System Information");
                }
                StringBuilder loResult = new StringBuilder();
                foreach (byte liByte in btEncrypted)
                {
                    loResult.Append(liByte.ToString("X2"));
                }
                return loResult.ToString();
            }
        }

        public System.Reflection.Assembly CallingAssembly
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

        public System.Reflection.Assembly LicensedAssembly
        {
            get
            {
                return licensedAssembly;
            }
            set
            {
                XmlElement loProductDescriptionNode = (XmlElement)m_xmlLicenseDoc.SelectSingleNode("//ProductDescription");
                if (loProductDescriptionNode != null && value != null)
                {
                    if (loProductDescriptionNode.GetAttribute("AssemblyQName") != String.Empty
                        && loProductDescriptionNode.GetAttribute("AssemblyQName") != value.FullName)
                    {
                        throw new System.ArgumentException("Illegal licensed assembly.");
                    }
                    licensedAssembly = value;
                }
                else
                {
                    throw new System.ArgumentNullException("LicensedAssembly");
                }
            }
        }

        public Dictionary<string, System.Attribute> Attributes
        {
            get
            {
                return m_Attributes;
            }
            set
            {
                m_Attributes = value;
            }
        }

        public string UnlockKey
        {
            get
            {
                return m_sUnlockKey;
            }
            set
            {
                m_sUnlockKey = value;
            }
        }

        public string ActivationKey
        {
            get
            {
                return m_sActivationKey;
            }
            set
            {
                m_sActivationKey = value;
            }
        }

        public bool DoWriteLicense
        {
            get
            {
                return m_bDoWriteLicense;
            }
            set
            {
                m_bDoWriteLicense = value;
            }
        }

        public XmlDocument LicenseDoc
        {
            get
            {
                return m_xmlLicenseDoc;
            }
            set
            {
                m_xmlLicenseDoc = value;
            }
        }

        public InvalidValidator InvalidValidator
        {
            get
            {
                return m_oInvalidValidator;
            }
        }

        public string UserData
        {
            get
            {
                return m_sUserData;
            }
        }

        public string CustomerID
        {
            get
            {
                return m_sCustomerID;
            }
        }

        public string LicenseID
        {
            get
            {
                return m_sLicenseID;
            }
        }

        private class UnlockKeyInfo
        {
            private List<int> m_lstGroupLength = new List<int>();
            private string m_sStatic;
            private List<string> m_lstEncrypted = new List<string>();
            private List<string> m_lstConstant = new List<string>();
            private bool m_bConstantFirst;
            private string m_sUserData = "";
            private string m_sCustomerID = "";
            private string m_sLicenseID = "";

            private bool m_bIsValid;

            public List<int> GroupLength
            {
                get
                {
                    return m_lstGroupLength;
                }
            }
            public string Static
            {
                get
                {
                    return m_sStatic;
                }
            }

            public bool IsValid
            {
                get
                {
                    return m_bIsValid;
                }
            }

            public string UserData
            {
                get
                {
                    return m_sUserData;
                }
            }

            public string CustomerID
            {
                get
                {
                    return m_sCustomerID;
                }
            }

            public string LicenseID
            {
                get
                {
                    return m_sLicenseID;
                }
            }

            public UnlockKeyInfo(SymmetricAlgorithm aoService, string asKeyFormat, string asUnlockKey)
            {
                StringBuilder loStaticKeyPart = new StringBuilder();
                StringBuilder loEncryptedKeyPart = new StringBuilder();
                StringBuilder loConstantKeyPart = new StringBuilder();
                char lcCurrentChar;
                int liFormatSectionLength, liFormatSectionStart;
                bool lbAlreadyPresentedEncryptSection = false;
                bool lbIsConstantFormatsFirst = true;
                string lsFormatSection;
                int liGroupIndex = asKeyFormat.IndexOf("{G");
                if (liGroupIndex > -1)
                { // Group formatting found
                    liGroupIndex++;
                    StringBuilder loStringBuilder = new StringBuilder();
                    lcCurrentChar = '\0';
                    while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}')
                    {
                        if (lcCurrentChar == ':')
                        {
                            m_lstGroupLength.Add(ResourceLoader.GetInteger(loStringBuilder.ToString(), 4));
                            loStringBuilder = new StringBuilder();
                        }
                        else
                        {
                            loStringBuilder.Append(lcCurrentChar);
                        }
                    }
                    // Add last number
                    m_lstGroupLength.Add(ResourceLoader.GetInteger(loStringBuilder.ToString(), 4));
                }
                m_bIsValid = true;
                int liGroupItem;
                int liGroupItemIndex = 0;
                int liItemLength = m_lstGroupLength.Count > 0 ? m_lstGroupLength[liGroupItemIndex] : 4;
                for (liGroupItem = 0; liGroupItem < asUnlockKey.Length; )
                {
                    if (m_lstGroupLength.Count > 0)
                    {
                        liItemLength = liGroupItemIndex < m_lstGroupLength.Count ? m_lstGroupLength[liGroupItemIndex] : m_lstGroupLength[m_lstGroupLength.Count - 1];
                    }
                    if (liGroupItem + liItemLength >= asUnlockKey.Length || asUnlockKey[liGroupItem + liItemLength] == '-')
                    {
                        liGroupItem++;
                        liGroupItemIndex++;
                        liGroupItem = liGroupItem + liItemLength;
                    }
                    else
                    {
                        m_bIsValid = false;
                        break;
                    }
                }
                if (!m_bIsValid)
                {
                    return;
                }
                bool lbAlreadyParseSymbol = false;
                int liUnlockCharIndex = 0;
                string lsEncrypted;
                int liEncryptedLength;
                lsEncrypted = asUnlockKey.Replace("-", "");
                liGroupIndex = 0;
                for (liGroupIndex = 0; liGroupIndex < asKeyFormat.Length; liGroupIndex++)
                {

                    lcCurrentChar = asKeyFormat[liGroupIndex];
                    switch (lcCurrentChar)
                    {
                        case '{':
                            if (loConstantKeyPart.Length > 0 && liGroupIndex < asKeyFormat.Length - 1 && asKeyFormat[liGroupIndex + 1] != 'u')
                            {
                                m_lstConstant.Add(loConstantKeyPart.ToString());
                                loConstantKeyPart = new StringBuilder();
                            }
                            if (liGroupIndex < asKeyFormat.Length - 1)
                            {
                                lcCurrentChar = asKeyFormat[++liGroupIndex];
                                if (lcCurrentChar != 'G' && lcCurrentChar != 'u')
                                {
                                    lbAlreadyPresentedEncryptSection = true;
                                }
                                switch (lcCurrentChar)
                                {
                                    case 'G':
                                        while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}') ;
                                        break;
                                    case 'V':
                                    case 'C':
                                    case 'L':
                                    case 'P':
                                    case 'R':
                                    case 'U':
                                        CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                        if (!lbAlreadyParseSymbol)
                                        {
                                            lbAlreadyParseSymbol = true;
                                            GetEncryptedSection(lsEncrypted, ref liUnlockCharIndex, out liEncryptedLength);
                                            liUnlockCharIndex += liEncryptedLength;
                                        }
                                        break;
                                    case 'S':
                                        while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}') ;
                                        if (!lbAlreadyParseSymbol)
                                        {
                                            lbAlreadyParseSymbol = true;
                                            GetEncryptedSection(lsEncrypted, ref liUnlockCharIndex, out liEncryptedLength);
                                            liUnlockCharIndex += liEncryptedLength;
                                        }
                                        break;
                                    case 'u':
                                        lbAlreadyParseSymbol = false;
                                        liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                        lsFormatSection = CurrentFormatSection(lsEncrypted, liUnlockCharIndex, liFormatSectionLength);
                                        loConstantKeyPart.Append(lsFormatSection);
                                        liUnlockCharIndex += liFormatSectionLength;
                                        break;
                                    default:
                                        while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}')
                                        {
                                            liUnlockCharIndex++;
                                        }
                                        break;
                                }
                            }
                            break;
                        default:
                            if (lbIsConstantFormatsFirst)
                            {
                                lbIsConstantFormatsFirst = false;
                                m_bConstantFirst = !lbAlreadyPresentedEncryptSection;
                            }
                            lbAlreadyParseSymbol = false;
                            loConstantKeyPart.Append(lcCurrentChar);
                            liUnlockCharIndex++;
                            break;
                    }
                }
                if (loConstantKeyPart.Length > 0)
                {
                    m_lstConstant.Add(loConstantKeyPart.ToString());
                    loConstantKeyPart = new StringBuilder();
                }
                // Now create compare string
                StringBuilder loStringBuilderCompare = new StringBuilder();
                if (m_bConstantFirst)
                {
                    int liConstantIndex = 0;
                    for (liUnlockCharIndex = 0; liUnlockCharIndex < lsEncrypted.Length; liUnlockCharIndex++)
                    {
                        // Check constant section
                        int liIndex;
                        for (liIndex = 0; liIndex < m_lstConstant[liConstantIndex].Length; liIndex++)
                        {
                            if (lsEncrypted[liUnlockCharIndex] != m_lstConstant[liConstantIndex][liIndex])
                            {
                                m_bIsValid = false;
                                break;
                            }
                            liUnlockCharIndex++;
                        }
                        if (!m_bIsValid)
                        {
                            break;
                        }
                        loStringBuilderCompare.Append(m_lstConstant[liConstantIndex]);
                        if (liUnlockCharIndex < lsEncrypted.Length - 4)
                        {
                            string lsEncryptedString = GetEncryptedSection(lsEncrypted, ref liUnlockCharIndex, out liIndex);
                            byte[] btCrypted;
                            byte[] btDecrypted;
                            btCrypted = new byte[lsEncryptedString.Length / 2];

                            for (int i = 0; i < lsEncryptedString.Length; i += 2)
                            {
                                try
                                {
                                    btCrypted[i / 2] = Byte.Parse(lsEncryptedString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                                }
                                catch (Exception)
                                {
                                    m_bIsValid = false;
                                    break;
                                }
                            }
                            if (!m_bIsValid)
                            {
                                break;
                            }
                            ICryptoTransform loDecryptor = aoService.CreateDecryptor();
                            btDecrypted = loDecryptor.TransformFinalBlock(btCrypted, 0, btCrypted.Length);
                            lsEncryptedString = System.Text.Encoding.UTF8.GetString(btDecrypted, 0, btDecrypted.Length);
                            loStringBuilderCompare.Append(lsEncryptedString);
                            liUnlockCharIndex += liIndex - 1;
                        }
                        liConstantIndex++;
                    }
                }
                else
                {
                    int liConstantIndex = 0;
                    for (liUnlockCharIndex = 0; liUnlockCharIndex < lsEncrypted.Length; liUnlockCharIndex++)
                    {
                        // Check encrypted section
                        if (liUnlockCharIndex < lsEncrypted.Length - 4)
                        {
                            string lsEncryptedString = GetEncryptedSection(lsEncrypted, ref liUnlockCharIndex, out liEncryptedLength);
                            byte[] btCrypted;
                            byte[] btDecrypted;
                            btCrypted = new byte[lsEncryptedString.Length / 2];

                            for (int i = 0; i < lsEncryptedString.Length; i += 2)
                            {
                                try
                                {
                                    btCrypted[i / 2] = Byte.Parse(lsEncryptedString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                                }
                                catch (Exception)
                                {
                                    m_bIsValid = false;
                                    break;
                                }
                            }
                            if (!m_bIsValid)
                            {
                                break;
                            }
                            ICryptoTransform loDecryptor = aoService.CreateDecryptor();
                            btDecrypted = loDecryptor.TransformFinalBlock(btCrypted, 0, btCrypted.Length);
                            lsEncryptedString = System.Text.Encoding.UTF8.GetString(btDecrypted, 0, btDecrypted.Length);
                            loStringBuilderCompare.Append(lsEncryptedString);
                            liUnlockCharIndex += liEncryptedLength;
                        }
                        if (liConstantIndex < m_lstConstant.Count)
                        {
                            int liIndex;
                            for (liIndex = 0; liIndex < m_lstConstant[liConstantIndex].Length; liIndex++)
                            {
                                if (lsEncrypted[liUnlockCharIndex] != m_lstConstant[liConstantIndex][liIndex])
                                {
                                    m_bIsValid = false;
                                    break;
                                }
                                liUnlockCharIndex++;
                            }
                            if (!m_bIsValid)
                            {
                                break;
                            }
                            loStringBuilderCompare.Append(m_lstConstant[liConstantIndex]);
                        }
                        liUnlockCharIndex--;
                        liConstantIndex++;
                    }
                }
                if (m_bIsValid)
                {
                    liUnlockCharIndex = 0;
                    lsEncrypted = loStringBuilderCompare.ToString();
                    for (liGroupIndex = 0; liGroupIndex < asKeyFormat.Length; liGroupIndex++)
                    {
                        lcCurrentChar = asKeyFormat[liGroupIndex];
                        switch (lcCurrentChar)
                        {
                            case '{':
                                if (liGroupIndex < asKeyFormat.Length - 1)
                                {
                                    lcCurrentChar = asKeyFormat[++liGroupIndex];
                                    switch (lcCurrentChar)
                                    {
                                        case 'G':
                                            while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}') ;
                                            break;
                                        case 'S':
                                            while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}')
                                            {
                                                if (lcCurrentChar != lsEncrypted[liUnlockCharIndex])
                                                {
                                                    m_bIsValid = false;
                                                    break;
                                                }
                                                loStaticKeyPart.Append(lcCurrentChar);
                                                liUnlockCharIndex++;
                                            }
                                            break;
                                        case 'P':
                                        case 'V':
                                            liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                            lsFormatSection = CurrentFormatSection(lsEncrypted, liUnlockCharIndex, liFormatSectionLength);
                                            loStaticKeyPart.Append(lsFormatSection);
                                            liUnlockCharIndex += liFormatSectionLength;
                                            break;
                                        case 'L':
                                            liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                            lsFormatSection = CurrentFormatSection(lsEncrypted, liUnlockCharIndex, liFormatSectionLength);
                                            if (m_sLicenseID.Length < liFormatSectionStart + liFormatSectionLength)
                                            {
                                                m_sLicenseID += new string(' ', liFormatSectionStart + liFormatSectionLength - m_sLicenseID.Length);
                                            }
                                            m_sLicenseID = m_sLicenseID.Substring(0, liFormatSectionStart) + lsFormatSection + m_sLicenseID.Substring(liFormatSectionStart + liFormatSectionLength);
                                            liUnlockCharIndex += liFormatSectionLength; 
                                            break;
                                        case 'C':
                                            liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                            lsFormatSection = CurrentFormatSection(lsEncrypted, liUnlockCharIndex, liFormatSectionLength);
                                            if (m_sCustomerID.Length < liFormatSectionStart + liFormatSectionLength)
                                            {
                                                m_sCustomerID += new string(' ', liFormatSectionStart + liFormatSectionLength - m_sCustomerID.Length);
                                            }
                                            m_sCustomerID = m_sCustomerID.Substring(0, liFormatSectionStart) + lsFormatSection + m_sCustomerID.Substring(liFormatSectionStart + liFormatSectionLength);
                                            liUnlockCharIndex += liFormatSectionLength;
                                            break;
                                        case 'R':
                                            liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                            liUnlockCharIndex += 2 * liFormatSectionLength;
                                            break;
                                        
                                        case 'U':
                                        case 'u':
                                            liFormatSectionLength = CurrentFormatSectionLength(asKeyFormat, ref liGroupIndex, out liFormatSectionStart);
                                            lsFormatSection = CurrentFormatSection(lsEncrypted, liUnlockCharIndex, liFormatSectionLength);
                                            if (m_sUserData.Length < liFormatSectionStart + liFormatSectionLength)
                                            {
                                                m_sUserData += new string(' ', liFormatSectionStart + liFormatSectionLength - m_sUserData.Length);
                                            }
                                            m_sUserData = m_sUserData.Substring(0, liFormatSectionStart) + lsFormatSection + m_sUserData.Substring(liFormatSectionStart + liFormatSectionLength);
                                            liUnlockCharIndex += liFormatSectionLength;
                                            break;
                                        default:
                                            while (liGroupIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++liGroupIndex]) != '}') ;
                                            break;
                                    }
                                }
                                break;
                            default:
                                loStaticKeyPart.Append(lcCurrentChar);
                                liUnlockCharIndex++;
                                break;
                        }
                        if (!m_bIsValid)
                        {
                            break;
                        }
                    }
                    if (m_bIsValid)
                    {
                        m_sStatic = loStaticKeyPart.ToString();
                    }
                }
            }

            private int CurrentFormatSectionLength(string asKeyFormat, ref int aiCharIndex, out int aiSectionStart)
            {
                StringBuilder loCurrentFormatSectionLength = new StringBuilder();
                char lcCurrentChar = '\0';
                while (aiCharIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++aiCharIndex]) != '}' && lcCurrentChar != ':')
                {
                    loCurrentFormatSectionLength.Append(lcCurrentChar);
                }
                if (lcCurrentChar == ':')
                { // Has start of the section and section length
                    aiSectionStart = ResourceLoader.GetInteger(loCurrentFormatSectionLength.ToString(), 4);
                    loCurrentFormatSectionLength = new StringBuilder();
                    while (aiCharIndex < asKeyFormat.Length - 1 && (lcCurrentChar = asKeyFormat[++aiCharIndex]) != '}' && lcCurrentChar != ':')
                    {
                        loCurrentFormatSectionLength.Append(lcCurrentChar);
                    }
                }
                else
                {
                    aiSectionStart = 0;
                }
                return ResourceLoader.GetInteger(loCurrentFormatSectionLength.ToString(), 4);
            }

            private string CurrentFormatSection(string asBaseString, int liSectionStart, int liSectionLength)
            {
                int liCorrectedSectionLength = liSectionLength;
                liSectionStart = liSectionStart < asBaseString.Length ? liSectionStart : asBaseString.Length > 0 ? asBaseString.Length - 1 : 0;
                liSectionLength = liSectionStart + liSectionLength <= asBaseString.Length ? liSectionLength : liSectionStart < asBaseString.Length ? asBaseString.Length - liSectionStart : 0;
                string lsResult = "";
                if (liSectionLength < liCorrectedSectionLength)
                {
                    lsResult = new string(' ', liCorrectedSectionLength - liSectionLength);
                }
                return lsResult + asBaseString.Substring(liSectionStart, liSectionLength);
            }

            private string GetEncryptedSection(string asUnlockKey, ref int aiUnlockCharIndex, out int aiEncryptedLength)
            {
                string lsEncryptedString = asUnlockKey.Substring(aiUnlockCharIndex, 2);
                aiUnlockCharIndex += 2;
                int liStartOfCurrentKeySection = int.Parse(lsEncryptedString, System.Globalization.NumberStyles.HexNumber);
                lsEncryptedString = asUnlockKey.Substring(aiUnlockCharIndex, 2);
                aiUnlockCharIndex += 2;
                int liEndOfCurrentKeySection = int.Parse(lsEncryptedString, System.Globalization.NumberStyles.HexNumber);
                aiEncryptedLength = liEndOfCurrentKeySection - liStartOfCurrentKeySection;
                return asUnlockKey.Substring(aiUnlockCharIndex, aiEncryptedLength);
            }
        }
    }

}
