// Stands in for the FDT container runtime's DTM instances and proxies (OEMFDTContainer.Runtime): IDTMListItem, IDTMProxy,
// communication channels and scanning. A DTM here is driven by its catalogue entry and talks to the simulated devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Jigfdt.Fdt100;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    public interface IDTMListItem
    {
        string DTMID { get; }
        string Tag { get; set; }
        DTMDeviceTypeInfo DTMDeviceTypeInfo { get; }
        DTMStateEnum DTMState { get; }
        IDTMProxy OpenDTM();
    }

    /// <summary>One DTM of a project: its device type, parameter values and bus address.</summary>
    public partial class DTMListItem : IDTMListItem
    {
        private readonly FrameProject project;
        private readonly DTMList list;

        internal DTMListItem(FrameProject project, DTMList list, string dtmID, DTMDeviceTypeInfo deviceTypeInfo)
        {
            this.project = project; this.list = list;
            DTMID = dtmID;
            DTMDeviceTypeInfo = deviceTypeInfo;
            Tag = deviceTypeInfo.CatalogEntry.DefaultTag;
            Parameters = deviceTypeInfo.CatalogEntry.Parameters.Select(p => p.Clone()).ToList();
            DTMState = DTMStateEnum.DTMStateCreatedButNotShown;
            Events = new DTMEvents();
        }

        public string DTMID { get; private set; }
        public string Tag { get; set; }
        public DTMDeviceTypeInfo DTMDeviceTypeInfo { get; private set; }
        public DTMStateEnum DTMState { get; private set; }
        internal DTMEvents Events { get; private set; }
        internal List<DTMParameter> Parameters { get; private set; }
        internal string BusAddress { get; set; }
        internal SimulatedDevice Device { get; private set; }
        internal FrameProject Project { get { return project; } }
        internal bool IsOnline { get { return DTMState >= DTMStateEnum.DTMStateOnline && DTMState <= DTMStateEnum.DTMStateOnlineError; } }
        internal bool IsCommunication { get { return DTMDeviceTypeInfo.DTMType == DTMType.Communication; } }
        internal Topology Topology { get { return (Topology)project.Topology; } }

        public IDTMProxy OpenDTM()
        {
            project.CheckOpen();
            if (DTMState == DTMStateEnum.DTMStateCreatedButNotShown) DTMState = DTMStateEnum.DTMStateOffline;
            return new DTMProxy(this);
        }

        internal bool CanHost(DTMListItem child)
        {
            return IsCommunication && child.DTMDeviceTypeInfo.RequiredProtocols.Any(p => DTMDeviceTypeInfo.SupportedProtocols.Contains(p));
        }

        internal string ProtocolID { get { var p = DTMDeviceTypeInfo.SupportedProtocols.FirstOrDefault(); return p == null ? null : p.FdtUUID; } }

        // ---- events, raised on the DTM and on its project's list
        internal void RaiseStateChanged(CommunicationError error)
        {
            Events.OnStateChanged(this, DTMID, DTMState, error);
            list.Events.OnStateChanged(this, DTMID, DTMState, error);
            NotifyCetProperty(IsSynchronizedProperty);
        }
        internal void RaiseParameterChanged() { Events.OnParameterChanged(this, DTMID); list.Events.OnParameterChanged(this, DTMID); project.Changed(); }
        internal void RaiseProgress(int percent, string message) { Events.OnProgress(this, DTMID, percent, message, true); list.Events.OnProgress(this, DTMID, percent, message, true); }
        internal void RaiseError(string message)
        {
            if (project.LogListener != null) project.LogListener.LogEvent(LogEventTypeEnum.Error, DTMID, message);
            Events.OnError(this, DTMID, message); list.Events.OnError(this, DTMID, message);
        }
        internal void RaiseFunctionFinished(string functionID, bool success) { Events.OnFunctionFinished(this, DTMID, functionID, success); list.Events.OnFunctionFinished(this, DTMID, functionID, success); }
        internal void RaiseUploadFinished(bool ok) { Events.OnUploadFinished(this, DTMID, ok); list.Events.OnUploadFinished(this, DTMID, ok); }
        internal void RaiseDownloadFinished(bool ok) { Events.OnDownloadFinished(this, DTMID, ok); list.Events.OnDownloadFinished(this, DTMID, ok); }
        internal void RaisePrint(string functionID) { Events.OnPrint(this, DTMID, functionID); list.Events.OnPrint(this, DTMID, functionID); }

        // ---- online / offline
        internal void GoOnline(string parentNodeID)
        {
            if (IsOnline) return;
            if (!IsCommunication)
            {
                var parent = string.IsNullOrEmpty(parentNodeID) ? Topology.ParentOf(DTMID) : list.Find(parentNodeID);
                if (parent == null || !parent.IsCommunication)
                    throw new DTMOnlineRequestException(DTMID, "The DTM is not connected to a communication DTM");
                var device = FindDevice(parent.ProtocolID);
                if (device == null)
                {
                    DTMState = DTMStateEnum.DTMStateOffline;
                    RaiseStateChanged(new CommunicationError("No device answers at address " + BusAddress));
                    throw new DTMOnlineRequestException(DTMID, "No device answers at address " + (BusAddress ?? "(none)"));
                }
                if (!parent.IsOnline) parent.GoOnline(null);
                Device = device;
                BusAddress = device.BusAddress;
            }
            DTMState = DTMStateEnum.DTMStateOnline;
            RaiseStateChanged(null);
        }

        /// <summary>The device at this DTM's bus address; without an address, the only device of this type on the bus.</summary>
        private SimulatedDevice FindDevice(string protocolID)
        {
            if (!string.IsNullOrEmpty(BusAddress)) return SimulatedBus.Find(protocolID, BusAddress);
            var candidates = SimulatedBus.OnProtocol(protocolID).Where(d => d.DeviceType.Id == DTMDeviceTypeInfo.DeviceTypeID).ToArray();
            return candidates.Length == 1 ? candidates[0] : null;
        }

        internal void SetOffline()
        {
            if (IsCommunication)
                foreach (var child in Topology.ChildrenOf(DTMID).Where(c => c.IsOnline)) child.SetOffline();
            Device = null;
            DTMState = DTMStateEnum.DTMStateOffline;
            RaiseStateChanged(null);
        }

        // ---- data
        internal DTMParameterXml ParametersXml() { return DTMParameterXml.Build(Tag, Parameters); }

        internal void SetParameterValues(IDictionary<string, string> byNameOrId)
        {
            bool changed = false;
            foreach (var p in Parameters)
            {
                string value;
                if ((byNameOrId.TryGetValue(p.Name, out value) || byNameOrId.TryGetValue(p.Id, out value)) && value != p.Value)
                {
                    p.Value = value; changed = true;
                    if (IsOnline && Device != null) WriteDevice(p);
                }
            }
            if (changed) RaiseParameterChanged();
        }

        private void WriteDevice(DTMParameter p)
        {
            var target = Device.Parameters.FirstOrDefault(d => d.Id == p.Id);
            if (target != null) target.Value = p.Value;
        }

        internal string ToInstanceXml()
        {
            var doc = new XmlDocument();
            var root = (XmlElement)doc.AppendChild(doc.CreateElement("DtmInstance"));
            root.SetAttribute("deviceTypeId", DTMDeviceTypeInfo.DeviceTypeID);
            root.SetAttribute("progId", DTMDeviceTypeInfo.DTMProgID);
            root.SetAttribute("tag", Tag ?? string.Empty);
            root.SetAttribute("busAddress", BusAddress ?? string.Empty);
            foreach (var p in Parameters)
            {
                var e = (XmlElement)root.AppendChild(doc.CreateElement("Parameter"));
                e.SetAttribute("id", p.Id); e.SetAttribute("name", p.Name); e.SetAttribute("type", p.DataType); e.SetAttribute("value", p.Value);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Takes data given to the DTM: its own instance XML restores tag, bus address and values; any other XML sets each
        /// parameter that one of its elements names by id or name (value from a value, string or number attribute, or the text).
        /// </summary>
        internal void ApplyData(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return;
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            try { doc.LoadXml(xml); }
            catch (XmlException e) { throw new DTMStartException(DTMID, "The DTM data is not XML: " + e.Message); }
            var root = doc.DocumentElement;
            if (root.Name == "DtmInstance")
            {
                if (root.GetAttribute("tag") != string.Empty) Tag = root.GetAttribute("tag");
                BusAddress = root.GetAttribute("busAddress") == string.Empty ? null : root.GetAttribute("busAddress");
            }
            DtmExchange.ApplyImportArg(this, root);
            var values = new Dictionary<string, string>();
            foreach (XmlElement e in doc.SelectNodes("//*"))
            {
                string key = e.HasAttribute("id") ? e.GetAttribute("id") : e.GetAttribute("name");
                if (string.IsNullOrEmpty(key) || !Parameters.Any(p => p.Id == key || p.Name == key)) continue;
                string value = e.HasAttribute("value") ? e.GetAttribute("value") : e.HasAttribute("string") ? e.GetAttribute("string")
                    : e.HasAttribute("number") ? e.GetAttribute("number") : e.InnerText;
                values[key] = value;
            }
            foreach (var p in Parameters)
            {
                string v;
                if (values.TryGetValue(p.Id, out v) || values.TryGetValue(p.Name, out v)) p.Value = v;
            }
        }
    }

    public interface IDTMProxyBase : IDisposable
    {
        string DTMID { get; }
        DTMStateEnum DTMState { get; }
        IFdtDTM FDTDTM { get; }
        DTMEvents Events { get; }
        DTMParameterXml DTMParameters { get; set; }
        DTMItemListXml ReadDTMInstanceData(DTMItemSelectionListXml itemSelectionList);
        void WriteDTMInstanceData(DTMItemListXml itemList);
        string GetDocumentation(string functionID);
    }

    public interface IProxyBaseOnline
    {
        bool IsOnline { get; }
        bool SupportsOnlineFunctions { get; }
        void GoOnline();
        void GoOnline(string parentNodeID);
        void GoOffline(bool force);
        bool UploadParameters();
        bool DownloadParameters();
    }

    public interface IProxyBaseFunctions
    {
        string FDTXmlFunctions { get; }
        DTMFunctionXml DTMFunctions { get; }
        void ExecuteFunction(string functionID);
        void ExecuteFunction(string functionID, bool modal);
        bool OpenGUI(DTMApplicationID applicationID, bool modal);
        bool IsGUIOpened { get; }
    }

    public interface IDTMProxy : IDTMProxyBase, IProxyBaseOnline, IProxyBaseFunctions
    {
        ICommChannelProxyList CommChannels { get; }
        bool HasCommChannels { get; }
        void SetChildBusAddresses(ChildBusAddress[] childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum showUserInterface);
    }

    /// <summary>A handle on an open DTM; disposing it leaves the DTM in its project.</summary>
    public partial class DTMProxy : IDTMProxy
    {
        private readonly DTMListItem item;
        private readonly DtmObject dtmObject;
        private static readonly HashSet<string> openGuis = new HashSet<string>();

        internal DTMProxy(DTMListItem item) { this.item = item; dtmObject = new DtmObject(item); }

        public string DTMID { get { return item.DTMID; } }
        public DTMStateEnum DTMState { get { return item.DTMState; } }
        public IFdtDTM FDTDTM { get { return dtmObject; } }
        public DTMEvents Events { get { return item.Events; } }
        public bool IsOnline { get { return item.IsOnline; } }
        public bool SupportsOnlineFunctions { get { return true; } }
        public bool IsGUIOpened { get { lock (openGuis) return openGuis.Contains(item.DTMID); } }
        public bool HasCommChannels { get { return item.IsCommunication; } }

        public DTMParameterXml DTMParameters
        {
            get { return item.ParametersXml(); }
            set { if (value != null) item.SetParameterValues(value.ReadValues()); }
        }

        public DTMItemListXml ReadDTMInstanceData(DTMItemSelectionListXml itemSelectionList)
        {
            return DTMItemListXml.Build(itemSelectionList.SelectedIds().Select(id =>
                new KeyValuePair<string, DTMParameter>(id, item.Parameters.FirstOrDefault(p => p.Id == id))));
        }

        public void WriteDTMInstanceData(DTMItemListXml itemList)
        {
            var values = new Dictionary<string, string>();
            foreach (var i in itemList.ReadItems())
            {
                // An item the DTM does not hold (e.g. 024's restore of a scan setting it never narrowed, id "") is left out.
                if (!item.Parameters.Any(p => p.Id == i.Key)) continue;
                values[i.Key] = i.Value.Value;
            }
            item.SetParameterValues(values);
        }

        public string GetDocumentation(string functionID) { return dtmObject.GetDocumentation(functionID); }

        public void GoOnline() { item.GoOnline(null); }
        public void GoOnline(string parentNodeID) { item.GoOnline(parentNodeID); }

        public void GoOffline(bool force)
        {
            if (item.IsOnline || item.DTMState == DTMStateEnum.DTMStateOffline) item.SetOffline();
        }

        /// <summary>Asks for every parameter to be read from the device into the DTM; the transfer runs later (see Later).</summary>
        public bool UploadParameters() { return Transfer(true); }

        /// <summary>Asks for every parameter of the DTM to be written to the device; the transfer runs later (see Later).</summary>
        public bool DownloadParameters() { return Transfer(false); }

        /// <summary>Copies every parameter from the device to the DTM (upload) or from the DTM to the device (download).</summary>
        private bool Transfer(bool upload)
        {
            bool ok = RequireDevice();
            Later(() =>
            {
                if (ok)
                {
                    int n = 0;
                    foreach (var p in item.Parameters)
                    {
                        var d = item.Device.Parameters.FirstOrDefault(x => x.Id == p.Id);
                        if (d != null && upload) p.Value = d.Value;
                        else if (d != null) d.Value = p.Value;
                        item.RaiseProgress(++n * 100 / Math.Max(1, item.Parameters.Count), p.Name);
                    }
                    if (upload) item.RaiseParameterChanged();
                }
                if (upload) item.RaiseUploadFinished(ok);
                else item.RaiseDownloadFinished(ok);
            });
            return ok;
        }

        /// <summary>
        /// A container answers a request (a DTM's upload/download, a catalogue update) at once and reports its end
        /// afterwards: the work runs once the calling UI thread is free again (the progress window the program shows after
        /// the request sees the end), and at once where there is no UI thread.
        /// </summary>
        internal static void Later(Action transfer)
        {
            var context = System.Threading.SynchronizationContext.Current;
            if (context == null) transfer();
            else context.Post(state => transfer(), null);
        }

        /// <summary>A DTM paired under a communication DTM (linked in the topology) goes online through its channel for a transfer.</summary>
        private bool RequireDevice()
        {
            if (!item.IsOnline && item.Topology.ParentOf(item.DTMID) != null)
            {
                try { item.GoOnline(null); }
                catch (DTMOnlineRequestException e) { item.RaiseError(e.Message); return false; }
            }
            if (item.IsOnline && item.Device != null) return true;
            item.RaiseError("The DTM is not connected to a device");
            return false;
        }

        public string FDTXmlFunctions { get { return DTMFunctions.FDTXml; } }

        public DTMFunctionXml DTMFunctions
        {
            get
            {
                var entry = item.DTMDeviceTypeInfo.CatalogEntry;
                return new DTMFunctionXml(entry.StandardFunctions, entry.Functions);
            }
        }

        public void ExecuteFunction(string functionID) { ExecuteFunction(functionID, false); }

        /// <summary>
        /// Runs a function of the DTM and raises DTMFunctionFinished: Connect/Disconnect go online/offline, DeepIdentify
        /// checks the device's identity against the DTM's device type, "Identify information" looks the device up in the
        /// catalogue; functions with a user interface open it and finish when it closes.
        /// </summary>
        public void ExecuteFunction(string functionID, bool modal)
        {
            var fn = DTMFunctions.Functions.Cast<DTMFunctionElement>().Concat(DTMFunctions.StandardFunctions)
                .FirstOrDefault(f => f.FunctionID.ToString() == functionID);
            if (fn == null) throw new RuntimeFrameException("The DTM " + item.Tag + " has no function " + functionID);
            var std = fn as DTMStandardFunction;
            if (std != null || ((DTMFunction)fn).HasGUI)
            {
                if (!OpenGui(fn.Name, functionID, modal)) item.RaiseFunctionFinished(functionID, false);
                return;
            }
            bool success;
            switch (fn.Name)
            {
                case "Connect":
                    try { item.GoOnline(null); success = true; }
                    catch (DTMOnlineRequestException e) { item.RaiseError(e.Message); success = false; }
                    break;
                case "Disconnect":
                    item.SetOffline(); success = true;
                    break;
                case "DeepIdentify":
                    success = item.IsOnline && item.Device != null && item.Device.DeviceType.IdentValue("IdTypeID") == item.DTMDeviceTypeInfo.CatalogEntry.IdentValue("IdTypeID");
                    break;
                case "Identify information":
                    success = item.IsOnline && item.Device != null && new DTMCatalog(item.Project.Frame.CatalogFile)
                        .DeviceTypesMatchingDeviceIdentQuery(item.Device.ToScanIdentificationInfo()).Any(r => r.ResultRating == ResultRatingEnum.ExactMatch);
                    if (item.IsOnline && item.Device != null && OpenGui(fn.Name, functionID, modal, IdentificationTable(success), success)) return;
                    break;
                default:
                    success = true;
                    break;
            }
            item.RaiseFunctionFinished(functionID, success);
        }

        public bool OpenGUI(DTMApplicationID applicationID, bool modal)
        {
            var std = DTMFunctions.StandardFunctions.FirstOrDefault(f => f.ApplicationID.ToString() == applicationID.ToString());
            string caption = std != null ? std.Name : applicationID.ToString();
            return OpenGui(caption, std != null ? std.FunctionID.ToString() : applicationID.ToString(), modal);
        }

        /// <summary>Shows the DTM's parameters in a WinForms control, in a window or dialog the program's environment opens.</summary>
        private bool OpenGui(string caption, string functionID, bool modal)
        {
            return OpenGui(caption, functionID, modal, null, true);
        }

        /// <summary>
        /// Shows the control (null: the DTM's parameters) in a window or dialog the program's environment opens; the
        /// function finishes, with the given success, when it is closed.
        /// </summary>
        private bool OpenGui(string caption, string functionID, bool modal, System.Windows.Forms.Control content, bool success)
        {
            var gui = item.Project.Environment == null ? null : item.Project.Environment.EnvironmentGui;
            if (gui == null) return false;
            lock (openGuis) openGuis.Add(item.DTMID);
            var callback = new GuiCallback(item, functionID, success);
            string title = gui.GetWindowCaption(item.DTMID, item.Tag + " - " + caption, false);
            if (modal)
            {
                var dialog = gui.OpenDialog(item.DTMID, title, false, true, callback);
                if (dialog == null) return Closed(false);
                callback.Window = dialog;
                item.OpenUserInterfaces.Add(callback);
                Attach(dialog, content);
                dialog.ShowModal();
                callback.CloseRequest(false);
            }
            else
            {
                var window = gui.OpenWindow(item.DTMID, title, false, true, callback);
                if (window == null) return Closed(false);
                callback.Window = window;
                item.OpenUserInterfaces.Add(callback);
                Attach(window, content);
            }
            return true;
        }

        private bool Closed(bool ok) { lock (openGuis) openGuis.Remove(item.DTMID); return ok; }

        private void Attach(IEnvironmentWindow window, System.Windows.Forms.Control content)
        {
            var ex = window as IEnvironmentWindowEx;
            if (ex != null) ex.AddControl(content ?? new DtmParameterControl(item));
            else window.AddActiveXControl(item.DTMDeviceTypeInfo.DTMProgID);
        }

        private class GuiCallback : IEnvironmentWindowCallback
        {
            private readonly DTMListItem item;
            private readonly string functionID;
            private readonly bool success;
            private bool closed;
            public GuiCallback(DTMListItem item, string functionID, bool success) { this.item = item; this.functionID = functionID; this.success = success; }
            public IEnvironmentWindow Window { get; set; }

            public void CloseRequest(bool forced)
            {
                if (closed) return;
                closed = true;
                item.OpenUserInterfaces.Remove(this);
                lock (openGuis) openGuis.Remove(item.DTMID);
                if (Window != null) Window.CloseWindow();
                item.RaiseFunctionFinished(functionID, success);
            }
        }

        public ICommChannelProxyList CommChannels
        {
            get { return new CommChannelProxyList(item.IsCommunication ? new ICommChannelProxy[] { new CommChannelProxy(item) } : new ICommChannelProxy[0]); }
        }

        public void SetChildBusAddresses(ChildBusAddress[] childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum showUserInterface)
        {
            if (!item.IsCommunication) throw new DTMException(item.DTMID, "Only a communication DTM gives bus addresses");
            foreach (var a in childBusAddresses)
            {
                var child = DTMList.FindOpen(a.DTMID);
                if (child == null) throw new DTMException(a.DTMID, "No DTM " + a.DTMID);
                child.BusAddress = a.BusAddress;
                child.RaiseParameterChanged();
            }
        }

        public void Dispose() { }
    }

    /// <summary>The DTM object behind a proxy, with the FDT interfaces the program asks for.</summary>
    internal partial class DtmObject : IFdtDTM, IDtmDiagnosis, IDtmImportExport, IDtmDocumentation
    {
        private readonly DTMListItem item;
        private DTMListItem compareWith;
        public DtmObject(DTMListItem item) { this.item = item; }

        public bool InitCompare(string dtmID)
        {
            compareWith = DTMList.FindOpen(dtmID);
            return compareWith != null && compareWith.DTMDeviceTypeInfo.DeviceTypeID == item.DTMDeviceTypeInfo.DeviceTypeID;
        }

        /// <summary>True when every parameter has the same value in both DTMs; otherwise the DTM shows the parameters that differ.</summary>
        public bool Compare()
        {
            if (compareWith == null) return false;
            var differing = item.Parameters.Where(p => !compareWith.Parameters.Any(o => o.Id == p.Id && o.Value == p.Value)).ToList();
            if (differing.Count > 0) ShowDifferences(differing);
            return differing.Count == 0;
        }

        public bool ReleaseCompare() { compareWith = null; return true; }

        /// <summary>FDT documentation XML: the device and every parameter with its value (see DtmExchange.Documentation).</summary>
        public string GetDocumentation(string functionID)
        {
            return DtmExchange.Documentation(item, functionID);
        }
    }

    public interface ICommChannelProxy
    {
        string ChannelID { get; }
        string ProtocolID { get; }
        void Scan(ScanRequest request, DTMScanResultHandler progressHandler, DTMScanResultHandler resultHandler);
        bool CancelScan();
    }

    public interface ICommChannelProxyList : IEnumerable<ICommChannelProxy>
    {
        int Count();
        ICommChannelProxy this[int index] { get; }
    }

    internal class CommChannelProxyList : ICommChannelProxyList
    {
        private readonly ICommChannelProxy[] channels;
        public CommChannelProxyList(ICommChannelProxy[] channels) { this.channels = channels; }
        public int Count() { return channels.Length; }
        public ICommChannelProxy this[int index] { get { return channels[index]; } }
        public IEnumerator<ICommChannelProxy> GetEnumerator() { return ((IEnumerable<ICommChannelProxy>)channels).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>What to scan for: the bus protocol.</summary>
    public class ScanRequest
    {
        public ScanRequest(string protocolID) { ProtocolID = protocolID; }
        public string ProtocolID { get; private set; }
    }

    public class ScanResult
    {
        public enum resultStateEnum { success, fail, cancel }
        public ScanResult(resultStateEnum state, ScanIdentificationInfo[] infos, string message)
        {
            ResultState = state; ScanIdentificationInfos = infos; Message = message;
        }
        public resultStateEnum ResultState { get; private set; }
        public ScanIdentificationInfo[] ScanIdentificationInfos { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>The channel of a communication DTM; Scan lists the simulated devices on its protocol.</summary>
    public partial class CommChannelProxy : ICommChannelProxy
    {
        private readonly DTMListItem owner;
        private volatile bool cancel;
        internal CommChannelProxy(DTMListItem owner) { this.owner = owner; }

        public string ChannelID { get { return owner.DTMID + "/Channel0"; } }
        public string ProtocolID { get { return owner.ProtocolID; } }

        /// <summary>Reports each device found through progressHandler, then the whole list through resultHandler.</summary>
        public void Scan(ScanRequest request, DTMScanResultHandler progressHandler, DTMScanResultHandler resultHandler)
        {
            cancel = false;
            string protocol = request == null || string.IsNullOrEmpty(request.ProtocolID) ? ProtocolID : request.ProtocolID;
            if (!owner.DTMDeviceTypeInfo.SupportedProtocols.Any(p => string.Equals(p.FdtUUID, protocol, StringComparison.OrdinalIgnoreCase)))
            {
                if (resultHandler != null) resultHandler(this, owner.DTMID, new ScanResult(ScanResult.resultStateEnum.fail, null, "Protocol not supported: " + protocol));
                return;
            }
            var found = new List<ScanIdentificationInfo>();
            foreach (var device in SimulatedBus.OnProtocol(protocol).Where(InScanRange))
            {
                if (cancel)
                {
                    if (resultHandler != null) resultHandler(this, owner.DTMID, new ScanResult(ScanResult.resultStateEnum.cancel, found.ToArray(), "Scan cancelled"));
                    return;
                }
                var info = device.ToScanIdentificationInfo();
                found.Add(info);
                if (progressHandler != null) progressHandler(this, owner.DTMID, new ScanResult(ScanResult.resultStateEnum.success, new[] { info }, device.BusAddress));
            }
            if (resultHandler != null) resultHandler(this, owner.DTMID, new ScanResult(ScanResult.resultStateEnum.success, found.ToArray(), found.Count + " devices"));
        }

        public bool CancelScan() { cancel = true; return true; }
    }
}
