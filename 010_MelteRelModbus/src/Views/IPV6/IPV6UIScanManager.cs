/*
 * Builds scan identification records for devices found over IPv6 and keeps a cache of device
 * thumbnails by key. PrepareScanIdentificationInfo loads an XML template embedded in the assembly
 * and writes the device's mapped IP, manufacturer, model number and reformatted firmware version
 * into the ident:value attributes of its elements. It then wraps the document in a single
 * ScanIdentificationInfo. The thumbnail members add, replace, look up and clear entries in one
 * dictionary, which the public DeviceThumbnails setter can replace.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.IO;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.WPFControls;
using MelteRel.ApplicationBase.Common.DataObjects;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.Modbus.src.Views.IPV6
{
    [Service(typeof(IIPV6UIScanManager), AddOnDemand = true)]
    public class IPV6UIScanManager : IIPV6UIScanManager
    {
        #region Members
        private Dictionary<string, WPFThumbNail> _deviceThumnails = new Dictionary<string, WPFThumbNail>();
        #endregion

        #region Properties
        public Dictionary<string, WPFThumbNail> DeviceThumbnails
        {
            get
            {
                return _deviceThumnails;
            }
            set
            {
                _deviceThumnails = value;
            }
        }

        
        #endregion
      
  
        ScanIdentificationInfo[] IIPV6UIScanManager.PrepareScanIdentificationInfo(SoMoveIPV6Service.DeviceInfo deviceInfo)
        {
            string identXMLString = string.Empty;
            XmlDocument xmlDocument = new XmlDocument();


            // If the resource is missing, the string stays empty and LoadXml below throws, because
            // an empty string is not a valid XML document.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelteRel.Modbus.data.Xml.IPV6ScannedDeviceInfoDataModal.xml"))
            {
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        identXMLString = reader.ReadToEnd();
                    }
                }
            }


            xmlDocument.LoadXml(identXMLString);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
            nsmgr.AddNamespace("ns", "x-schema:DTMScanIdentSchema.xml");
            nsmgr.AddNamespace("ident", "x-schema:DTMIdentSchema.xml");
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");


            // The element is fetched before the values are written; SetElementValue edits this
            // same document in place, so the element reflects the new values.
            XmlElement scanIdentElement = GetScanIdentElement(xmlDocument);

            // Each call changes only the first element with that tag name, and a tag absent from
            // the template is skipped without notice.
            SetElementValue(xmlDocument, "scanident:IdAddress", deviceInfo.MappedIP);
            SetElementValue(xmlDocument, "scanident:IdManufacturer", deviceInfo.Manufacturer);
            SetElementValue(xmlDocument, "scanident:IdTypeID", deviceInfo.ModelNumber);

            string productVersion = FormatVersion(deviceInfo.FirmwareVersion);
            SetElementValue(xmlDocument, "scanident:IdSoftwareRevision", productVersion);

            if (scanIdentElement != null)
            {
                // Returns a one-element array. The GUID passed here is the same one ScannerService
                // uses for the Modbus TCP connection point.
                return new List<ScanIdentificationInfo>() 
                     { new ScanIdentificationInfo(xmlDocument, scanIdentElement, "59629A41-285F-11DB-A98B-0800200C9A66", true) }.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Adds the thumbnail or replaces the one stored under the key; a null thumbnail is
        /// ignored, leaving any existing entry in place.
        /// </summary>
        void IIPV6UIScanManager.AddDeviceThumbNail(string key, WPFThumbNail thumbNail)
        {
            if (thumbNail != null)
            {
                if (!DeviceThumbnails.ContainsKey(key))
                {
                    DeviceThumbnails.Add(key, thumbNail);
                }
                else
                {
                    DeviceThumbnails[key] = thumbNail;
                }
            }
        }

        WPFThumbNail IIPV6UIScanManager.GetThumbNail(string key)
        {
            if (DeviceThumbnails.ContainsKey(key))
            {
                return DeviceThumbnails[key];
            }
            return null;
        }

        /// <summary>
        /// Goes through the interface's GetThumbNail, so a key counts as present only when a
        /// non-null thumbnail is stored under it.
        /// </summary>
        bool IIPV6UIScanManager.HasThumbNail(string key)
        {
            return ((IIPV6UIScanManager)this).GetThumbNail(key) != null;
        }

        /// <summary>
        /// Accepts only a DtmInfo whose EmbAddress is non-empty; null or any other type gives
        /// false.
        /// </summary>
        bool IIPV6UIScanManager.IsValid(object dtmInfo)
        {
            if (dtmInfo != null)
            {
                DtmInfo info = dtmInfo as DtmInfo;
                if (info != null)
                {
                    return !string.IsNullOrEmpty(info.EmbAddress);
                }
            }
            return false;
        }

        void IIPV6UIScanManager.ClearAllThumbNails()
        {
            if (DeviceThumbnails != null)
            {
                DeviceThumbnails.Clear();
            }
        }
        #region Private Functions
        /// <summary>
        /// Keeps the text before "IE", splits it on dots and pads single-digit major and minor
        /// parts to two digits with zeros. Example: "1.2IE05" becomes "01" + "02" = "0102", and
        /// "12.3" becomes "1203". Parts after the minor are dropped, and null or empty input gives
        /// an empty string.
        /// </summary>
        private string FormatVersion(string version)
        {
            string softwareVersion = string.Empty;
            if (!string.IsNullOrEmpty(version))
            {
                string[] parts = version.Split(new string[] { "IE" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null && parts.Length > 0)
                {
                    string[] versions = parts[0].Split('.');
                    if (versions != null)
                    {
                        string major = string.Empty;
                        string minor = string.Empty;
                        if (versions.Length > 0)
                        {
                            major = (versions[0].Length == 1) ? versions[0].PadLeft(2, '0') : versions[0];
                        }
                        if (versions.Length > 1)
                        {
                            minor = (versions[1].Length == 1) ? versions[1].PadLeft(2, '0') : versions[1];
                        }
                        softwareVersion = major + minor;
                    }
                }

            }
            return softwareVersion;
        }

        private void SetElementValue(XmlDocument xdoc, string elementName, string value)
        {
            XmlNodeList xmlElements = xdoc.GetElementsByTagName(elementName);
            if (xmlElements != null && xmlElements.Count > 0)
            {
                // Writes into the element's ident:value attribute and leaves the element's own
                // content untouched.
                xmlElements[0].Attributes["ident:value"].InnerText = value;
            }
        }

        /// <summary>
        /// Returns the first scanident:ScanIdentification element, or null when the template has
        /// none; in that case PrepareScanIdentificationInfo returns null.
        /// </summary>
        private XmlElement GetScanIdentElement(XmlDocument xdoc)
        {
            XmlElement element = null;
            XmlNodeList list = xdoc.GetElementsByTagName("scanident:ScanIdentification");
            if (list != null)
            {
                if (list.Count > 0)
                {
                    element = list[0] as XmlElement;
                }
            }
            return element;
        }
        #endregion
    }
}
