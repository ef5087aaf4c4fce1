/*
 * Answers per-DTM capability and metadata questions by reading string values from a product
 * database through one ProductDataBaseAccess instance, created by whichever public method runs
 * first and then shared. Each lookup builds a backslash-separated path under Components\Dtms from
 * a DTM program id or device name, and flag lookups treat a missing or unparsable value as false.
 * SupportsFdtSoMove also vetoes DTMs listed in the NOT_SUPPORTED_DTM application setting, which
 * the constructor reads once. GetTargetDevices deserializes per-device conversion XML, and
 * GetSupportedLanguages parses language XML.
 */
namespace MelteRel.ApplicationBase.Module.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using System.Xml;

    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface.Services;

    using ProductDatabaseAccess;

    using MelteRel.ApplicationBase.Module.DataObjects.DeviceConversionData;
    using System.Threading;
    using System.Xml.Serialization;
    using OEMFDTContainer.Runtime.DTMCatalogData;
    using System.Configuration;

	/// <summary>
	/// Summary description for PS3DBService.
	/// </summary>
	public class PS3DBService : IPS3DBService
	{
		// Product DataBase Access Object
		private ProductDataBaseAccess productDBA;
        /// <summary>
        /// Raw semicolon-separated NOT_SUPPORTED_DTM setting; it is null when the key is absent,
        /// and CheckOverridenSupport tests it before touching notSupportedDTMList.
        /// </summary>
        private string notSupportedDTMs;
        /// <summary>
        /// Split entries of notSupportedDTMs; stays null when the setting is absent.
        /// </summary>
        private string[] notSupportedDTMList;

		/// <summary>
		/// Constructor - Reads the list of DTMs that are not supported from the configuration.
		/// </summary>
		public PS3DBService()
		{
            notSupportedDTMs = ConfigurationManager.AppSettings.Get("NOT_SUPPORTED_DTM");
            if (notSupportedDTMs != null)
            {
                // Empty segments are dropped, so "A;;B;" gives ["A", "B"]; entries are not
                // trimmed, so " B" keeps its leading space and matches no ProgID without one.
                notSupportedDTMList = notSupportedDTMs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
		}
		#region IPS3DBService Members

		/// <summary>
		/// Returns Property Value for given Property path Name and Device Program Id.
		/// </summary>
		/// <param name="propertyId">The property id.</param>
		/// <param name="dtmProgId">The DTM prog id.</param>
		/// <returns>
		/// Returns the Property Value
		/// </returns>
		public string GetPropertyValue(string propertyId, string dtmProgId)
		{
			if(productDBA == null)
			{
				productDBA = new ProductDataBaseAccess();
			}
			// propertyId is appended with no separator, so it must begin with a backslash: progId
			// "A.B" and "\Name" give \Components\Dtms\A.B\Name.
			string pathOfPropertyInDB = @"\Components\Dtms\" + dtmProgId + propertyId;

			string propertyValue = string.Empty;
			productDBA.ReadPropertyValue(pathOfPropertyInDB,ref propertyValue);
			// Returns whatever ReadPropertyValue left in the value, which starts out empty; the
			// read's boolean result is not consulted.
			return propertyValue;
		}

        /// <summary>
        /// Determines whether the specified device type info supports fdt so move.
        /// </summary>
        /// <param name="deviceTypeInfo">The device type info.</param>
        /// <returns>
        /// 	<c>true</c> if the specified device type info supports fdt so move; otherwise, <c>false</c>.
        /// </returns>
		public bool SupportsFdtSoMove(DeviceTypeInfo deviceTypeInfo)
		{
            // Delegates to the ProgID overload using the DTM ProgID from the device type info.
            return SupportsFdtSoMove(deviceTypeInfo.DTM.ProgID);
		}

        public bool SupportsFdtSoMove(string progId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            string pathOfPropertyInDB = @"\Components\Dtms\" + progId + @"\SupportsFdtSoMoveLite";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            if (string.IsNullOrEmpty(propertyValue))
            {
                return false;
            }

            bool support;
            // TryParse accepts only true/false text, case-insensitively; anything else, such as
            // "1" or "yes", leaves support false.
            bool.TryParse(propertyValue, out support);
            // The non-short-circuit & means the override list is checked even when the database
            // already says false; for example, a stored "True" for a ProgID listed in
            // NOT_SUPPORTED_DTM gives false.
            support = support & CheckOverridenSupport(progId);
            return support;
        }

        private bool CheckOverridenSupport(string progId)
        {
            // A missing or empty setting means nothing is vetoed.
            if (string.IsNullOrEmpty(notSupportedDTMs))
            {
                return true;
            }

            // A non-empty setting implies the constructor built this array; a setting made only of
            // separators gives an empty array, and the loop falls through to true.
            foreach (string deviceName in notSupportedDTMList)
            {
                // Ordinal and case-insensitive, so a listed "abc.dtm" vetoes "ABC.Dtm".
                if (deviceName.Equals(progId, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Same read-and-parse pattern as SupportsFdtSoMove on the SupportsLoader value, but with
        /// no configuration veto.
        /// </summary>
        public bool SupportsLoader(string deviceProgId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceProgId + @"\SupportsLoader";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            if (string.IsNullOrEmpty(propertyValue))
            {
                return false;
            }

            bool support;
            bool.TryParse(propertyValue, out support);
            return support;
        }

        /// <summary>
        /// Same read-and-parse pattern on the SupportsOnlineSave value, with no configuration veto.
        /// </summary>
        public bool SupportsOnlineSave(string deviceProgId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceProgId + @"\SupportsOnlineSave";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);

            if (string.IsNullOrEmpty(propertyValue))
            {
                return false;
            }

            bool support;
            bool.TryParse(propertyValue, out support);
            return support;
        }

        public List<string> GetSupportedLanguages(string deviceName)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }
            // The two literals join into a doubled separator: device "Dev" reads
            // \Components\Dtms\Dev\Languages\\Supported.
            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceName + @"\Languages\" + @"\Supported";

            string propertyValue = string.Empty;
            List<string> langs = new List<string>();
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            // The result is never null: an absent value yields an empty list, and otherwise the
            // parsed ids are returned.
            if (string.IsNullOrEmpty(propertyValue))
            {
                return langs;
            }
            langs = ParseSupportedLanguageXml(propertyValue);
            return langs;
        }
        public string GetHelpXml(string deviceName, string languageId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }
            // languageId forms its own path segment, for example
            // \Components\Dtms\Dev\Languages\1031\Help; the stored text is returned as is,
            // starting from empty.
            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceName + @"\Languages\" + languageId + @"\Help";
            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            return propertyValue;
        }

        public string GetDeviceRootPath(string device)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }
            // For "Dev" this reads \Components\Dtms\Dev\\RootDirectory.
            string pathOfPropertyInDB = @"\Components\Dtms\" + device + @"\" + @"\RootDirectory";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            return propertyValue;
        }

        public Dictionary<string, Dictionary<string, string>> GetTargetDevices(string sourceDevice)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            // Unlike the other lookups this has no leading backslash; it is also the marker
            // searched for in each returned key.
            string parentPath = @"Components\Dtms";
            List<string> subItems = productDBA.GetSubPropertiesKeys(parentPath);
            var retval = new Dictionary<string, Dictionary<string, string>>();
            foreach (string path in subItems)
            {
                var conversions = new Dictionary<string, string>();
                // Keeps the text after parentPath and one separator: for "\Components\Dtms\DevA",
                // IndexOf gives 1, and 1 + 15 + 1 is 17, leaving "DevA".
                string deviceName = path.Substring(path.IndexOf(parentPath, StringComparison.OrdinalIgnoreCase) + parentPath.Length + 1);
                string value = string.Empty;
                
                // For "DevA" this reads Components\Dtms\\DevA\\Conversions; devices with no stored
                // conversions are left out of the result.
                productDBA.ReadPropertyValue(parentPath + @"\\" + deviceName + @"\" + @"\Conversions", ref value);
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        var reader = new StringReader(value);
                        var serializer = new XmlSerializer(typeof(SupportedConversions));
                        var conversionsData = (SupportedConversions)serializer.Deserialize(reader);

                        if (conversionsData == null)
                        {
                            continue;
                        }

                        //Check whether it supports the given the device
                        var isSourceDeviceFound = false;
                        // sourceDevice is compared exactly and case-sensitively with each listed
                        // source type id; devices that do not list it are skipped.
                        foreach (var sourceDeviceType in conversionsData.SourceDeviceTypes)
                        {
                            if (sourceDeviceType.id == sourceDevice)
                            {
                                isSourceDeviceFound = true;
                                break;
                            }
                        }

                        if (!isSourceDeviceFound)
                        {
                            continue;
                        }

                        var applicationTypes = conversionsData.ApplicationTypes;
                        var uiCulture = Thread.CurrentThread.CurrentUICulture.TextInfo.LCID;
                        var appTypeInfo = string.Empty;
                        var engAppTypeInfo = string.Empty;

                        // Only the first application type is used, and an empty ApplicationTypes
                        // array throws here and ends in the catch below. When several localized
                        // entries share an id, the last one wins.
                        foreach (SupportedConversionsApplicationTypeLocalizedInfo localizedInfo in applicationTypes[0].LocalizedInfo)
                        {
                            if (localizedInfo.id == uiCulture)
                            {
                                appTypeInfo = localizedInfo.Value;
                            }

                            if (localizedInfo.id == 1033)   // en - US
                            {
                                engAppTypeInfo = localizedInfo.Value;
                            }
                        }

                        if (string.IsNullOrEmpty(appTypeInfo))
                        {
                            appTypeInfo = engAppTypeInfo;   // if no data is found for the current ui culture then we will consider engAppTypeInfo
                        }

                        // Each device maps to a single entry: the first application type id paired
                        // with its localized text, which is empty when neither the UI culture nor
                        // 1033 matched.
                        conversions.Add(applicationTypes[0].id, appTypeInfo);
                    }
                    catch (Exception ex)
                    {
                        // A failure in any one device's conversion data aborts the whole scan: a
                        // message box is shown and null is returned, discarding devices already
                        // collected, so callers must handle null.
                        MessageBox.Show(ex.Message);
                        return null;
                    }

                    // This call sits outside the try, so a device name seen twice would make Add
                    // throw instead of showing the message box.
                    retval.Add(deviceName, conversions);
                }
            }

            return retval;
        }

        public bool GetComponentsDatas(out string componentsData)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }
            string value = string.Empty;
            // Reads the root-level ComponentsDatas value and passes the database's success flag
            // through; the out value is assigned whether or not the read succeeded.
            bool retval = productDBA.ReadPropertyValue(@"\ComponentsDatas", ref value);
            componentsData = value;
            return retval;
        }
        /// <summary>
        /// Same read-and-parse pattern on the SupportsLoaderEx value.
        /// </summary>
        public bool SupportsLoaderEx(string deviceProgId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceProgId + @"\SupportsLoaderEx";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            if (string.IsNullOrEmpty(propertyValue))
            {
                return false;
            }

            bool support;
            bool.TryParse(propertyValue, out support);
            return support;
        }
        /// <summary>
        /// Same read-and-parse pattern on the SupportsLoaderExcel value.
        /// </summary>
        public bool SupportsLoaderExcel(string deviceProgId)
        {
            if (productDBA == null)
            {
                productDBA = new ProductDataBaseAccess();
            }

            string pathOfPropertyInDB = @"\Components\Dtms\" + deviceProgId + @"\SupportsLoaderExcel";

            string propertyValue = string.Empty;
            productDBA.ReadPropertyValue(pathOfPropertyInDB, ref propertyValue);
            if (string.IsNullOrEmpty(propertyValue))
            {
                return false;
            }

            bool support;
            bool.TryParse(propertyValue, out support);
            return support;
        }
        #endregion
        /// <summary>
        /// Turns XML such as &lt;Supported&gt;&lt;Lang id="en"/&gt;&lt;Lang id="de"/&gt;&lt;Lang
        /// id="en"/&gt;&lt;Lang/&gt;&lt;Lang id="fr"/&gt;&lt;/Supported&gt; into ["en", "de"]:
        /// duplicates are dropped, and the first Lang without a usable id stops parsing, so "fr" is
        /// never reached.
        /// </summary>
        private static List<string> ParseSupportedLanguageXml(string propertyValue)
        {
            List<string> retval = new List<string>();
            if (string.IsNullOrEmpty(propertyValue))
            {
                return retval;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(propertyValue);
                // Only the first Supported element in the document is read, wherever it is nested,
                // and child elements other than Lang are ignored.
                XmlNodeList supportedLangs = doc.GetElementsByTagName("Supported");
                XmlNode node = supportedLangs.Item(0);
                XmlNodeList childNodes = node.ChildNodes;
                foreach (XmlNode childNode in childNodes)
                {
                    if (childNode.Name == "Lang")
                    {
                        string id = string.Empty;
                        if (childNode.Attributes.GetNamedItem("id") != null)
                        {
                            id = childNode.Attributes["id"].Value;
                        }
                        if (string.IsNullOrEmpty(id))
                        {
                            return retval;
                        }
                        if (!retval.Contains(id))
                        {
                            retval.Add(id);
                        }
                    }
                }
            }
            catch (XmlException)
            {
            }
            // Malformed XML is swallowed by the XmlException catch and yields the ids gathered so
            // far, which is none when LoadXml itself fails.
            return retval;
        }
    }
}
