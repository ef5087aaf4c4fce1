// Stands in for the FDT container runtime's DTM catalogue (IDTMCatalog), scan identification and device matching.
// The catalogue and the simulated devices on the buses come from DtmCatalog.xml beside this assembly.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    /// <summary>One identification attribute (IdManufacturer, IdTypeID, ...).</summary>
    [Serializable]
    public class SimpleIdentAttribute
    {
        public SimpleIdentAttribute(string name, string value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public string Value { get; set; }
        public override string ToString() { return Value; }
    }

    /// <summary>What a scan found at one bus address (DTMScanIdentSchema ScanIdentification element).</summary>
    [Serializable]
    public class ScanIdentificationInfo
    {
        public const string ScanNs = "x-schema:DTMScanIdentSchema.xml";
        public const string IdentNs = "x-schema:DTMIdentSchema.xml";
        private readonly string fdtXml;
        private readonly SimpleIdentAttribute[] attributes;

        public ScanIdentificationInfo(XmlDocument document, XmlElement scanIdentElement, string protocolID, bool isValid)
        {
            ProtocolID = new SimpleIdentAttribute("IdBusProtocol", protocolID);
            IsValid = isValid;
            fdtXml = document.OuterXml;
            var list = new List<SimpleIdentAttribute>();
            foreach (XmlNode n in scanIdentElement.ChildNodes)
            {
                var e = n as XmlElement;
                if (e == null) continue;
                string value = e.HasAttribute("value", IdentNs) ? e.GetAttribute("value", IdentNs) : e.GetAttribute("ident:value");
                list.Add(new SimpleIdentAttribute(e.LocalName, value));
            }
            attributes = list.ToArray();
            busAddress = IdAddress == null ? null : IdAddress.Value;
        }

        private string busAddress;

        internal static ScanIdentificationInfo Create(string protocolID, IEnumerable<SimpleIdentAttribute> idents)
        {
            var doc = new XmlDocument();
            var fdt = (XmlElement)doc.AppendChild(doc.CreateElement("FDT", ScanNs));
            fdt.SetAttribute("xmlns:scanident", ScanNs);
            fdt.SetAttribute("xmlns:ident", IdentNs);
            var list = fdt.AppendChild(doc.CreateElement("ScanIdentifications", ScanNs));
            var scan = (XmlElement)list.AppendChild(doc.CreateElement("scanident", "ScanIdentification", ScanNs));
            foreach (var a in idents)
            {
                var e = (XmlElement)scan.AppendChild(doc.CreateElement("scanident", a.Name, ScanNs));
                e.SetAttribute("value", IdentNs, a.Value);
            }
            return new ScanIdentificationInfo(doc, scan, protocolID, true);
        }

        public SimpleIdentAttribute ProtocolID { get; private set; }
        public bool IsValid { get; private set; }
        public string FDTXml { get { return fdtXml; } }
        public SimpleIdentAttribute[] IdentAttributes { get { return attributes; } }
        public SimpleIdentAttribute IdAddress { get { return Get("IdAddress"); } }
        public SimpleIdentAttribute IdType { get { return Get("IdTypeID"); } }
        public SimpleIdentAttribute IdManufacturer { get { return Get("IdManufacturer"); } }
        public SimpleIdentAttribute IdSoftwareRevision { get { return Get("IdSoftwareRevision"); } }
        public SimpleIdentAttribute IdHardwareRevision { get { return Get("IdHardwareRevision"); } }
        public SimpleIdentAttribute IdDeviceTag { get { return Get("IdDeviceTag"); } }
        /// <summary>The address the device answers at (from IdAddress unless set).</summary>
        public string BusAddress { get { return busAddress; } set { busAddress = value; } }

        private SimpleIdentAttribute Get(string name) { return attributes.FirstOrDefault(a => a.Name == name); }
    }

    /// <summary>A catalogue device type found for a scanned device, with how well it matches.</summary>
    public class MatchingDeviceResult
    {
        internal MatchingDeviceResult(ResultRatingEnum rating, CatalogDeviceIdentificationInfo fromCatalog, ScanIdentificationInfo fromScanning)
        {
            ResultRating = rating; IdentificationFromCatalog = fromCatalog; IdentificationFromScanning = fromScanning;
        }
        public ResultRatingEnum ResultRating { get; private set; }
        public CatalogDeviceIdentificationInfo IdentificationFromCatalog { get; private set; }
        public ScanIdentificationInfo IdentificationFromScanning { get; private set; }
    }

    public class FoundDtmEventArgs : EventArgs
    {
        public FoundDtmEventArgs(string progID) { ProgID = progID; UseForDtmCatalogue = true; }
        public string ProgID { get; private set; }
        public bool UseForDtmCatalogue { get; set; }
    }

    public class FoundDtmLoadedEventArgs : EventArgs
    {
        public FoundDtmLoadedEventArgs(string progID) { ProgID = progID; }
        public string ProgID { get; private set; }
    }

    public class DTMCatalogEvents
    {
        public event ProgressEventHandler Progress;
        public event CatalogUpdatedEventHandler Updated;
        public event EventHandler<FoundDtmEventArgs> FoundDtm;
        public event EventHandler<FoundDtmLoadedEventArgs> FoundDtmLoaded;
        public event DTMErrorEventHandler DtmError;
        public event SenderEventHandler Changed;
        public event SenderEventHandler Disposed;

        internal void OnProgress(object s, int percent, string message) { var h = Progress; if (h != null) h(s, new ProgressEventArgs(percent, message)); }
        internal void OnUpdated(object s, string message) { var h = Updated; if (h != null) h(s, message); }
        internal bool OnFoundDtm(object s, string progID)
        {
            var args = new FoundDtmEventArgs(progID);
            var h = FoundDtm; if (h != null) h(s, args);
            return args.UseForDtmCatalogue;
        }
        internal void OnFoundDtmLoaded(object s, string progID) { var h = FoundDtmLoaded; if (h != null) h(s, new FoundDtmLoadedEventArgs(progID)); }
        internal void OnChanged(object s) { var h = Changed; if (h != null) h(s); }
        internal void OnDisposed(object s) { var h = Disposed; if (h != null) h(s); }
    }

    public interface IDTMCatalog : IDisposable
    {
        DTMCatalogEvents Events { get; }
        DeviceTypeInfo[] DeviceTypes { get; }
        DeviceTypeInfo[] DeviceTypeQuery(string filterExpression, string sort);
        DeviceTypeInfo[] DeviceTypeSupportingProtocolQuery(BusProtocolInfo protocol);
        DeviceTypeInfo[] DeviceTypeRequiringProtocolQuery(BusProtocolInfo protocol);
        DTMVendorInfo[] DTMVendorQuery(string filterExpression, string sort);
        DeviceVendorInfo[] DeviceVendorQuery(string filterExpression, string sort);
        DeviceClassificationInfo[] DeviceClassificationQuery(string filterExpression, string sort);
        ProtocolInfo[] ProtocolQuery(string filterExpression, string sort);
        DTMInfo[] DTMInfoQuery(string filterExpression, string sort);
        DTMTypeInfo[] DTMTypeQuery(string filterExpression, string sort);
        MatchingDeviceResult[] DeviceTypesMatchingDeviceIdentQuery(ScanIdentificationInfo scanIdentificationInfo);
        bool DTMInstallationChanged { get; }
        void Update();
        void StopUpdate();
        void Save();
    }

    /// <summary>
    /// The DTM catalogue. Update re-reads the catalogue file, offering every DTM found to the FoundDtm handlers
    /// (which may leave it out); queries filter with DataTable expressions over the columns
    /// Id, Name, Type, ProgID, Vendor, Version, Classification.
    /// </summary>
    public class DTMCatalog : IDTMCatalog
    {
        private readonly string catalogFile;
        private readonly DTMCatalogEvents events = new DTMCatalogEvents();
        private List<DeviceTypeInfo> deviceTypes = new List<DeviceTypeInfo>();
        private bool stopRequested;
        private DateTime loadedStamp;

        internal DTMCatalog(string catalogFile)
        {
            this.catalogFile = catalogFile;
            deviceTypes = CatalogFile.Load(catalogFile).DeviceTypes;
            loadedStamp = File.GetLastWriteTimeUtc(catalogFile);
        }

        public DTMCatalogEvents Events { get { return events; } }
        public DeviceTypeInfo[] DeviceTypes { get { return deviceTypes.ToArray(); } }
        public bool DTMInstallationChanged { get { return File.GetLastWriteTimeUtc(catalogFile) != loadedStamp; } }

        /// <summary>The container updates in the background (see DTMProxy.Later).</summary>
        public void Update() { DTMProxy.Later(RunUpdate); }

        private void RunUpdate()
        {
            stopRequested = false;
            List<DeviceTypeInfo> found;
            try { found = CatalogFile.Load(catalogFile).DeviceTypes; }
            catch (Exception e)
            {
                // A catalogue file that can't be read (damaged, missing) ends the update, failed; the catalogue stays as it was.
                events.OnUpdated(this, "Catalogue update failed: " + e.Message);
                return;
            }
            var kept = new List<DeviceTypeInfo>();
            for (int i = 0; i < found.Count && !stopRequested; i++)
            {
                events.OnProgress(this, (i + 1) * 100 / found.Count, found[i].Name);
                if (!events.OnFoundDtm(this, found[i].DTM.ProgID)) continue;
                kept.Add(found[i]);
                events.OnFoundDtmLoaded(this, found[i].DTM.ProgID);
            }
            if (stopRequested)
            {
                events.OnUpdated(this, "Catalogue update stopped");
                return;
            }
            deviceTypes = kept;
            loadedStamp = File.GetLastWriteTimeUtc(catalogFile);
            events.OnUpdated(this, string.Format("{0} device types", kept.Count));
            events.OnChanged(this);
        }

        public void StopUpdate() { stopRequested = true; }

        /// <summary>The catalogue lives in its data file; nothing else is kept.</summary>
        public void Save() { }

        public DeviceTypeInfo[] DeviceTypeQuery(string filterExpression, string sort)
        {
            var table = new DataTable("DeviceType");
            foreach (var c in new[] { "Index", "Id", "Name", "Type", "ProgID", "Vendor", "Version", "Classification" })
                table.Columns.Add(c, c == "Index" ? typeof(int) : typeof(string));
            for (int i = 0; i < deviceTypes.Count; i++)
            {
                var d = deviceTypes[i];
                table.Rows.Add(i, d.Id, d.Name, d.DTMType.ToString(), d.DTM.ProgID, d.Vendor.Name, d.Version, d.Classification.ClassificationID);
            }
            return table.Select(filterExpression ?? string.Empty, sort ?? string.Empty).Select(r => deviceTypes[(int)r["Index"]]).ToArray();
        }

        public DeviceTypeInfo[] DeviceTypeSupportingProtocolQuery(BusProtocolInfo protocol)
        {
            return deviceTypes.Where(d => d.SupportedProtocols.Any(p => Same(p.ProtocolID, protocol))).ToArray();
        }

        public DeviceTypeInfo[] DeviceTypeRequiringProtocolQuery(BusProtocolInfo protocol)
        {
            return deviceTypes.Where(d => d.RequiredProtocols.Any(p => Same(p.ProtocolID, protocol))).ToArray();
        }

        private static bool Same(string protocolID, BusProtocolInfo protocol)
        {
            return protocol != null && string.Equals(protocolID, protocol.FdtUUID, StringComparison.OrdinalIgnoreCase);
        }

        private IEnumerable<DeviceTypeInfo> Filter(string filterExpression, string sort)
        {
            return string.IsNullOrEmpty(filterExpression) && string.IsNullOrEmpty(sort) ? deviceTypes : DeviceTypeQuery(filterExpression, sort);
        }

        public DTMVendorInfo[] DTMVendorQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).Select(d => d.DTM.Vendor).Distinct().Select(v => new DTMVendorInfo(v)).ToArray();
        }

        public DeviceVendorInfo[] DeviceVendorQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).GroupBy(d => d.Vendor.Name).Select(g => g.First().Vendor).ToArray();
        }

        public DeviceClassificationInfo[] DeviceClassificationQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).GroupBy(d => d.Classification.ClassificationID).Select(g => g.First().Classification).ToArray();
        }

        public ProtocolInfo[] ProtocolQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).SelectMany(d => d.SupportedProtocols.Concat(d.RequiredProtocols))
                .GroupBy(p => p.ProtocolID.ToUpperInvariant()).Select(g => g.First()).ToArray();
        }

        public DTMInfo[] DTMInfoQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).Select(d => d.DTM).GroupBy(d => d.ProgID).Select(g => g.First()).ToArray();
        }

        public DTMTypeInfo[] DTMTypeQuery(string filterExpression, string sort)
        {
            return Filter(filterExpression, sort).Select(d => d.DTMType).Distinct().Select(t => new DTMTypeInfo(t)).ToArray();
        }

        /// <summary>
        /// Device types that require the scanned protocol and whose manufacturer and type id equal the scanned ones:
        /// ExactMatch when the software revision is the same too, CompatibleMatch otherwise. Exact matches come first.
        /// A device no device type matches gives one NoMatch result without catalogue identification.
        /// </summary>
        public MatchingDeviceResult[] DeviceTypesMatchingDeviceIdentQuery(ScanIdentificationInfo scan)
        {
            var results = new List<MatchingDeviceResult>();
            if (scan == null) return results.ToArray();
            foreach (var d in deviceTypes.Where(t => t.DTMType == DTMType.Device))
            {
                var protocol = d.RequiredProtocols.FirstOrDefault(p => string.Equals(p.ProtocolID, scan.ProtocolID.Value, StringComparison.OrdinalIgnoreCase));
                if (protocol == null || !Equal(d.IdentValue("IdManufacturer"), scan.IdManufacturer) || !Equal(d.IdentValue("IdTypeID"), scan.IdType))
                    continue;
                bool generic = d.IdentValue("IdTypeID").StartsWith("match:", StringComparison.OrdinalIgnoreCase);
                var rating = !generic && Equal(d.IdentValue("IdSoftwareRevision"), scan.IdSoftwareRevision) ? ResultRatingEnum.ExactMatch : ResultRatingEnum.CompatibleMatch;
                results.Add(new MatchingDeviceResult(rating, new CatalogDeviceIdentificationInfo(d, protocol.ProtocolID), scan));
            }
            if (results.Count == 0) results.Add(new MatchingDeviceResult(ResultRatingEnum.NoMatch, null, scan));
            return results.OrderBy(r => r.ResultRating).ToArray();
        }

        /// <summary>Compares a catalogue value with a scanned one; a "match:" value is a regular expression the whole scanned value must match.</summary>
        private static bool Equal(string catalogValue, SimpleIdentAttribute scanned)
        {
            if (catalogValue != null && scanned != null && catalogValue.StartsWith("match:", StringComparison.OrdinalIgnoreCase))
            {
                string pattern = catalogValue.Substring(6) == "*" ? ".*" : catalogValue.Substring(6);
                return System.Text.RegularExpressions.Regex.IsMatch(scanned.Value ?? string.Empty, "^(?:" + pattern + ")$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return catalogValue != null && scanned != null && string.Equals(catalogValue.Trim(), (scanned.Value ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose() { events.OnDisposed(this); }
    }

    /// <summary>The stand-in's data file: DTM catalogue entries and the simulated devices on the buses.</summary>
    internal class CatalogFile
    {
        public List<DeviceTypeInfo> DeviceTypes = new List<DeviceTypeInfo>();
        public List<XmlElement> SimulatedDevices = new List<XmlElement>();

        public static CatalogFile Load(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var file = new CatalogFile();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("DeviceType")) file.DeviceTypes.Add(new DeviceTypeInfo(e));
            foreach (var t in file.DeviceTypes) RegisterClass(t.DTM.ProgID);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("SimulatedDevice")) file.SimulatedDevices.Add(e);
            return file;
        }

        /// <summary>
        /// The catalogue's DTMs count as installed: each ProgID is registered as a class (HKCR\ProgID\CLSID, a class id
        /// made from the ProgID), as a DTM's setup does, so the program's registration checks find it.
        /// </summary>
        private static void RegisterClass(string progId)
        {
            if (string.IsNullOrEmpty(progId)) return;
            try
            {
                using (var key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(progId + @"\CLSID"))
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    key.SetValue(null, new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(progId))).ToString("B"));
            }
            catch (Exception) { }
        }
    }
}
