// Stands in for the FDT container runtime's catalogue records (OEMFDTContainer.Runtime.DTMCatalogData), read from
// the stand-in's device catalogue file DtmCatalog.xml.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A DTM (driver) of the catalogue.</summary>
    public class DTMInfo
    {
        internal DTMInfo(string progID, string name, string version, string vendor)
        {
            ProgID = progID; Name = name; Version = version; Vendor = vendor;
        }
        public string ProgID { get; private set; }
        public string Name { get; private set; }
        public string Version { get; private set; }
        public string Vendor { get; private set; }
    }

    public class ProtocolInfo
    {
        internal ProtocolInfo(string protocolID, string name) { ProtocolID = protocolID; Name = name; }
        public string ProtocolID { get; private set; }
        public string Name { get; private set; }
        public BusProtocolInfo ToBusProtocolInfo() { return new BusProtocolInfo(ProtocolID, null); }
    }

    public class DTMVendorInfo { internal DTMVendorInfo(string name) { Name = name; } public string Name { get; private set; } }
    /// <summary>A device vendor; reads as its name where text is expected.</summary>
    public class DeviceVendorInfo
    {
        internal DeviceVendorInfo(string name) { Name = name; }
        public string Name { get; private set; }
        public static implicit operator string(DeviceVendorInfo vendor) { return vendor == null ? null : vendor.Name; }
        public override string ToString() { return Name; }
    }
    public class DeviceClassificationInfo { internal DeviceClassificationInfo(string classificationID) { ClassificationID = classificationID; } public string ClassificationID { get; private set; } }
    public class DTMTypeInfo { internal DTMTypeInfo(DTMType type) { Type = type; } public DTMType Type { get; private set; } }

    /// <summary>Device images by state; the stand-in draws a plain icon with the device's initials.</summary>
    public class DeviceBitmaps
    {
        private readonly string caption;
        internal DeviceBitmaps(string caption) { this.caption = caption; }
        public Bitmap GetBitmap(DTMDeviceState state)
        {
            var bmp = new Bitmap(32, 32);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(state == DTMDeviceState.DTMDeviceStatePlugged ? Color.LightGreen : Color.LightGray);
                g.DrawRectangle(Pens.DimGray, 0, 0, 31, 31);
                string initials = new string(caption.Split(' ').Where(w => w.Length > 0).Take(2).Select(w => w[0]).ToArray());
                using (var font = new Font(FontFamily.GenericSansSerif, 9f))
                    g.DrawString(initials, font, Brushes.Black, 4, 9);
            }
            return bmp;
        }
    }

    /// <summary>A device type served by a DTM of the catalogue, with its identification data, parameters and functions.</summary>
    public class DeviceTypeInfo
    {
        internal DeviceTypeInfo(XmlElement e)
        {
            Id = e.GetAttribute("id");
            Name = e.GetAttribute("name");
            DTMType = (DTMType)Enum.Parse(typeof(DTMType), e.GetAttribute("type"));
            Vendor = new DeviceVendorInfo(e.GetAttribute("vendor"));
            Version = e.GetAttribute("version");
            Classification = new DeviceClassificationInfo(e.GetAttribute("classification"));
            DTM = new DTMInfo(e.GetAttribute("progId"), e.GetAttribute("dtmName") != string.Empty ? e.GetAttribute("dtmName") : Name, Version, e.GetAttribute("dtmVendor") != string.Empty ? e.GetAttribute("dtmVendor") : Vendor.Name);
            SupportedProtocols = Protocols(e, "Supports");
            RequiredProtocols = Protocols(e, "Requires");
            Identification = e.SelectNodes("Ident").Cast<XmlElement>().Select(i => new SimpleIdentAttribute(i.GetAttribute("name"), i.GetAttribute("value"))).ToArray();
            Parameters = e.SelectNodes("Parameter").Cast<XmlElement>().Select(p => new DTMParameter(p.GetAttribute("id"), p.GetAttribute("name"), p.GetAttribute("type"), p.GetAttribute("value"))).ToArray();
            Functions = e.SelectNodes("Function").Cast<XmlElement>().Select(f => new DTMFunction(int.Parse(f.GetAttribute("id")), f.GetAttribute("name"), f.GetAttribute("gui") == "true", f.GetAttribute("printable") == "true")).ToArray();
            StandardFunctions = e.SelectNodes("StandardFunction").Cast<XmlElement>().Select(f => new DTMStandardFunction(int.Parse(f.GetAttribute("id")),
                f.GetAttribute("application"), (DTMStandardFunction.ApplicationIDEnum)Enum.Parse(typeof(DTMStandardFunction.ApplicationIDEnum), f.GetAttribute("application")),
                f.GetAttribute("printable") == "true")).ToArray();
            FDTXml = e.OuterXml;
            Date = e.GetAttribute("date");
            DeviceIcon = e.GetAttribute("icon");
            DeviceBitmaps = new DeviceBitmaps(Name);
            DefaultTag = e.GetAttribute("tag") != string.Empty ? e.GetAttribute("tag") : Name;
        }

        /// <summary>The tag a new instance of this DTM carries (the DTM's own default name for it).</summary>
        public string DefaultTag { get; private set; }

        private static ProtocolInfo[] Protocols(XmlElement e, string tag)
        {
            return e.SelectNodes(tag).Cast<XmlElement>().Select(p => new ProtocolInfo(p.GetAttribute("protocol"), p.GetAttribute("name"))).ToArray();
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public DTMType DTMType { get; private set; }
        public DeviceVendorInfo Vendor { get; private set; }
        public string Version { get; private set; }
        public DeviceClassificationInfo Classification { get; private set; }
        public DTMInfo DTM { get; private set; }
        public string DTMProgID { get { return DTM.ProgID; } }
        public ProtocolInfo[] SupportedProtocols { get; private set; }
        public ProtocolInfo[] RequiredProtocols { get; private set; }
        public SimpleIdentAttribute[] Identification { get; private set; }
        public DTMParameter[] Parameters { get; private set; }
        public DTMFunction[] Functions { get; private set; }
        public DTMStandardFunction[] StandardFunctions { get; private set; }
        /// <summary>The device type's catalogue entry as XML.</summary>
        public string FDTXml { get; private set; }
        public DeviceBitmaps DeviceBitmaps { get; private set; }
        /// <summary>Release date of the DTM.</summary>
        public string Date { get; private set; }
        /// <summary>Path of the device's icon file ("" when the catalogue names none).</summary>
        public string DeviceIcon { get; private set; }

        internal string IdentValue(string name)
        {
            var a = Identification.FirstOrDefault(i => i.Name == name);
            return a == null ? null : a.Value;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Identification data of a catalogue device type, as compared with a scanned device.</summary>
    public class CatalogDeviceIdentificationInfo
    {
        internal CatalogDeviceIdentificationInfo(DeviceTypeInfo deviceTypes, string protocolID)
        {
            DeviceTypes = deviceTypes; ProtocolID = protocolID;
        }
        public DeviceTypeInfo DeviceTypes { get; private set; }
        public string ProtocolID { get; private set; }
        public SimpleIdentAttribute[] IdentAttributes { get { return DeviceTypes.Identification; } }
        /// <summary>The catalogue's type id: a value, or a "match:" regular expression for generic DTMs.</summary>
        public string DeviceTypeID { get { return DeviceTypes.IdentValue("IdTypeID"); } }
    }
}
