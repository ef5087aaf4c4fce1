// Stands in for the FDT container runtime's DTMDeviceTypeInfo and DTMImportExportData (OEMFDTContainer.Runtime).
using System;
using System.Linq;
using System.Text;
using System.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The device type of a DTM instance, taken from its catalogue entry.</summary>
    public class DTMDeviceTypeInfo
    {
        public DTMDeviceTypeInfo(DeviceTypeInfo deviceTypeInfo)
        {
            if (deviceTypeInfo == null) throw new ArgumentNullException("deviceTypeInfo");
            CatalogEntry = deviceTypeInfo;
        }

        internal DeviceTypeInfo CatalogEntry { get; private set; }
        public string DeviceTypeID { get { return CatalogEntry.Id; } }
        public string Name { get { return CatalogEntry.Name; } }
        public string Vendor { get { return CatalogEntry.Vendor.Name; } }
        public string Version { get { return CatalogEntry.Version; } }
        public string DTMProgID { get { return CatalogEntry.DTM.ProgID; } }
        public DTMType DTMType { get { return CatalogEntry.DTMType; } }
        public DeviceBitmaps DeviceBitmaps { get { return CatalogEntry.DeviceBitmaps; } }
        public BusProtocolInfo[] SupportedProtocols { get { return CatalogEntry.SupportedProtocols.Select(p => p.ToBusProtocolInfo()).ToArray(); } }
        public BusProtocolInfo[] RequiredProtocols { get { return CatalogEntry.RequiredProtocols.Select(p => p.ToBusProtocolInfo()).ToArray(); } }
        public string XmlDeviceTypeInfo { get { return CatalogEntry.FDTXml; } }
        public string Date { get { return CatalogEntry.Date; } }
    }

    /// <summary>
    /// A DTM as exported from or imported into a project: its device type, tag and data. Data in the stand-in's own
    /// instance format (DtmInstance) restores the DTM fully; other XML data (loader, import files) sets every
    /// parameter it names by id or name.
    /// </summary>
    public class DTMImportExportData
    {
        public enum DTMExportFormatEnum { XML, SERIALIZATION, Loader }

        public DTMImportExportData() { ExportFormat = DTMExportFormatEnum.XML; }

        public DTMImportExportData(DTMDeviceTypeInfo deviceTypeInfo, string deviceTAG, string description, byte[] persistentData, DTMExportFormatEnum exportFormat)
        {
            DeviceTypeInfo = deviceTypeInfo; DeviceTAG = deviceTAG; Description = description;
            DTMPersistentData = persistentData; ExportFormat = exportFormat;
        }

        public DTMDeviceTypeInfo DeviceTypeInfo { get; set; }
        /// <summary>Catalogue id and ProgID of the device type, kept for data read from XML before the catalogue is consulted.</summary>
        public string DeviceTypeID { get; set; }
        public string DTMProgID { get; set; }
        public string DeviceTAG { get; set; }
        public string Description { get; set; }
        public byte[] DTMPersistentData { get; set; }
        public DTMExportFormatEnum ExportFormat { get; set; }

        public string ExportToXML()
        {
            var doc = new XmlDocument();
            var root = (XmlElement)doc.AppendChild(doc.CreateElement("DTMImportExportData"));
            root.SetAttribute("deviceTypeId", DeviceTypeInfo != null ? DeviceTypeInfo.DeviceTypeID : DeviceTypeID);
            root.SetAttribute("progId", DeviceTypeInfo != null ? DeviceTypeInfo.DTMProgID : DTMProgID);
            root.SetAttribute("deviceTag", DeviceTAG ?? string.Empty);
            root.SetAttribute("description", Description ?? string.Empty);
            root.SetAttribute("format", ExportFormat.ToString());
            root.AppendChild(doc.CreateElement("Data")).InnerText = Convert.ToBase64String(DTMPersistentData ?? new byte[0]);
            return doc.OuterXml;
        }

        public void ImportFromXML(string xml)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            var root = doc.DocumentElement;
            if (root.Name != "DTMImportExportData") throw new FormatException("Not a DTM export: " + root.Name);
            DeviceTypeID = root.GetAttribute("deviceTypeId");
            DTMProgID = root.GetAttribute("progId");
            DeviceTAG = root.GetAttribute("deviceTag");
            Description = root.GetAttribute("description");
            ExportFormat = (DTMExportFormatEnum)Enum.Parse(typeof(DTMExportFormatEnum), root.GetAttribute("format"));
            var data = root.SelectSingleNode("Data");
            DTMPersistentData = data == null ? new byte[0] : Convert.FromBase64String(data.InnerText);
            DeviceTypeInfo = null;
        }

        internal string DataText { get { return DTMPersistentData == null ? null : Encoding.UTF8.GetString(DTMPersistentData); } }
    }
}
