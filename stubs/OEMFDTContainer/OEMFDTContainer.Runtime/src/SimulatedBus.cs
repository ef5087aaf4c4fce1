// Stands in for the devices on the fieldbuses behind the FDT container: simulated devices read from DtmCatalog.xml
// (SimulatedDevice entries), each holding its identification and its parameters in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A device answering on a bus: identification data and parameter values.</summary>
    public class SimulatedDevice
    {
        internal SimulatedDevice(XmlElement e, IList<DeviceTypeInfo> deviceTypes)
        {
            ProtocolID = e.GetAttribute("protocol");
            BusAddress = e.GetAttribute("address");
            DeviceType = deviceTypes.FirstOrDefault(d => d.Id == e.GetAttribute("deviceType"));
            if (DeviceType == null) throw new FormatException("Simulated device names an unknown device type: " + e.GetAttribute("deviceType"));
            var idents = DeviceType.Identification.ToDictionary(i => i.Name, i => i.Value);
            foreach (XmlElement i in e.SelectNodes("Ident")) idents[i.GetAttribute("name")] = i.GetAttribute("value");
            idents["IdAddress"] = BusAddress;
            Identification = idents.Select(p => new SimpleIdentAttribute(p.Key, p.Value)).ToArray();
            Parameters = DeviceType.Parameters.Select(p => p.Clone()).ToList();
            foreach (XmlElement p in e.SelectNodes("Parameter"))
            {
                var target = Parameters.FirstOrDefault(x => x.Id == p.GetAttribute("id"));
                if (target != null) target.Value = p.GetAttribute("value");
            }
        }

        public string ProtocolID { get; private set; }
        public string BusAddress { get; private set; }
        public DeviceTypeInfo DeviceType { get; private set; }
        public SimpleIdentAttribute[] Identification { get; private set; }
        public List<DTMParameter> Parameters { get; private set; }

        public ScanIdentificationInfo ToScanIdentificationInfo()
        {
            return ScanIdentificationInfo.Create(ProtocolID, Identification);
        }
    }

    /// <summary>All simulated devices, shared by every project of the process (a device keeps its values while the program runs).</summary>
    public static class SimulatedBus
    {
        private static readonly object sync = new object();
        private static List<SimulatedDevice> devices;
        private static string loadedFrom;

        internal static void Load(string catalogFile)
        {
            lock (sync)
            {
                if (devices != null && loadedFrom == catalogFile) return;
                var file = CatalogFile.Load(catalogFile);
                devices = file.SimulatedDevices.Select(e => new SimulatedDevice(e, file.DeviceTypes)).ToList();
                loadedFrom = catalogFile;
            }
        }

        public static SimulatedDevice[] Devices
        {
            get { lock (sync) return devices == null ? new SimulatedDevice[0] : devices.ToArray(); }
        }

        public static SimulatedDevice[] OnProtocol(string protocolID)
        {
            return Devices.Where(d => string.Equals(d.ProtocolID, protocolID, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public static SimulatedDevice Find(string protocolID, string busAddress)
        {
            return OnProtocol(protocolID).FirstOrDefault(d => d.BusAddress == busAddress);
        }
    }
}
