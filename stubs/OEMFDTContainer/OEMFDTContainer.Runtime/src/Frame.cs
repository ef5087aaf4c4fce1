// Stands in for the FDT container runtime frame (OEMFDTContainer.Runtime): RuntimeFrame, frame projects stored through
// the program's IDBAdapter, the DTM list, the topology and their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    public interface IRuntimeFrame
    {
        IFrameProject CreateProject(string projectName, IEnvironment environment, ILogEventListener logListener);
        IFrameProject OpenProject(string projectName, IEnvironment environment, DataAccessModeEnum accessMode, out UserInformation[] competitiveUsers, ILogEventListener logListener);
        IDTMCatalog GetDTMCatalog(DataAccessModeEnum accessMode, ILogEventListener logListener);
        void ForceGarbageCollection();
    }

    /// <summary>The frame: makes projects through the environment's data base and serves the DTM catalogue file.</summary>
    public class RuntimeFrame : IRuntimeFrame
    {
        public const string CatalogFileName = "DtmCatalog.xml";
        private DTMCatalog catalog;

        public RuntimeFrame() : this(Path.Combine(Path.GetDirectoryName(typeof(RuntimeFrame).Assembly.Location), CatalogFileName)) { }

        public RuntimeFrame(string catalogFile)
        {
            CatalogFile = catalogFile;
            SimulatedBus.Load(catalogFile);
        }

        public string CatalogFile { get; private set; }

        public IFrameProject CreateProject(string projectName, IEnvironment environment, ILogEventListener logListener)
        {
            var record = Database(environment).CreateNewProjectRecord(projectName, CurrentUser);
            return record == null ? null : new FrameProject(this, environment, record, logListener, false);
        }

        public IFrameProject OpenProject(string projectName, IEnvironment environment, DataAccessModeEnum accessMode, out UserInformation[] competitiveUsers, ILogEventListener logListener)
        {
            var record = Database(environment).GetProjectRecord(projectName, CurrentUser, accessMode, out competitiveUsers);
            return record == null ? null : new FrameProject(this, environment, record, logListener, true);
        }

        /// <summary>The catalogue; the same one is served until it is disposed.</summary>
        public IDTMCatalog GetDTMCatalog(DataAccessModeEnum accessMode, ILogEventListener logListener)
        {
            if (catalog == null)
            {
                catalog = new DTMCatalog(CatalogFile);
                catalog.Events.Disposed += s => catalog = null;
            }
            return catalog;
        }

        public void ForceGarbageCollection()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        internal DeviceTypeInfo FindDeviceType(string deviceTypeID, string progID)
        {
            var types = ((DTMCatalog)GetDTMCatalog(DataAccessModeEnum.ReadOnly, null)).DeviceTypes;
            return types.FirstOrDefault(t => !string.IsNullOrEmpty(deviceTypeID) && t.Id == deviceTypeID)
                ?? types.FirstOrDefault(t => !string.IsNullOrEmpty(progID) && string.Equals(t.DTM.ProgID, progID, StringComparison.OrdinalIgnoreCase));
        }

        private static UserInformation CurrentUser { get { return new UserInformation(Environment.UserName); } }

        private static IDBAdapter Database(IEnvironment environment)
        {
            if (environment == null || environment.Database == null) throw new RuntimeFrameException("The environment has no project data base");
            return environment.Database;
        }
    }

    public class FrameProjectEvents
    {
        public event SenderEventHandler Disposed;
        public event ProgressEventHandler Progress;
        public event SenderEventHandler DataChanged;
        internal void OnDisposed(object s) { var h = Disposed; if (h != null) h(s); }
        internal void OnProgress(object s, int percent, string message) { var h = Progress; if (h != null) h(s, new ProgressEventArgs(percent, message)); }
        internal void OnDataChanged(object s) { var h = DataChanged; if (h != null) h(s); }
    }

    public interface IFrameProject
    {
        string ProjectID { get; }
        string ProjectName { get; }
        IDTMList DTMs { get; }
        ITopology Topology { get; }
        FrameProjectEvents Events { get; }
        IEnvironment Environment { get; }
        CultureInfo Culture { get; }
        void SaveProject(bool saveAll);
        void DisposeRequest(bool force);
        void ChangeCulture(CultureInfo culture);
    }

    /// <summary>A project of the frame. Its DTMs and topology are written to the project record on SaveProject and read back on open.</summary>
    public class FrameProject : IFrameProject
    {
        private readonly IProjectRecord record;
        private readonly string projectID;
        private readonly DTMList dtms;
        private readonly Topology topology;
        private readonly FrameProjectEvents events = new FrameProjectEvents();
        private bool disposed;

        internal FrameProject(RuntimeFrame frame, IEnvironment environment, IProjectRecord record, ILogEventListener logListener, bool load)
        {
            Frame = frame;
            Environment = environment;
            LogListener = logListener;
            this.record = record;
            projectID = record.ProjectID;
            Culture = CultureInfo.CurrentUICulture;
            dtms = new DTMList(this);
            topology = new Topology(this);
            if (load) Load();
        }

        internal RuntimeFrame Frame { get; private set; }
        internal ILogEventListener LogListener { get; private set; }
        public IEnvironment Environment { get; private set; }
        public CultureInfo Culture { get; private set; }
        public string ProjectID { get { return projectID; } }
        /// <summary>The record's name, so it follows the file the data base saved the project as.</summary>
        public string ProjectName { get { return record.ProjectName; } }
        public IDTMList DTMs { get { return dtms; } }
        public ITopology Topology { get { return topology; } }
        public FrameProjectEvents Events { get { return events; } }

        private void Load()
        {
            IDTMTable table = record.DTMTable;
            int count = table.Count();
            for (int i = 0; i < count; i++)
            {
                IDTMRecord r = table[i];
                string id = r.DTMID;
                byte[] data = r.LoadDTMData(id);
                dtms.Restore(id, data == null ? null : Encoding.UTF8.GetString(data));
                events.OnProgress(this, (i + 1) * 50 / Math.Max(count, 1), id);
            }
            ITopologyTable nodes = record.TopologyTable;
            count = nodes.Count();
            var links = new List<string[]>();
            for (int i = 0; i < count; i++)
            {
                ITopologyRecord r = nodes[i];
                var doc = new XmlDocument();
                doc.LoadXml(r.LoadCustomAttributes(r.NodeID));
                var e = doc.DocumentElement;
                links.Add(new[] { r.NodeID, e.GetAttribute("parent"), e.GetAttribute("channel") });
            }
            topology.Restore(links);
            events.OnProgress(this, 100, ProjectName);
        }

        public void SaveProject(bool saveAll)
        {
            CheckOpen();
            IDTMTable table = record.DTMTable;
            foreach (DTMListItem item in dtms.Items)
            {
                IDTMRecord r = table.Add(item.DTMID);
                r.SaveCustomAttributes(item.DTMID, string.Format("<Dtm deviceTypeId=\"{0}\" progId=\"{1}\"/>",
                    SecurityElementEscape(item.DTMDeviceTypeInfo.DeviceTypeID), SecurityElementEscape(item.DTMDeviceTypeInfo.DTMProgID)));
                r.SaveDTMData(item.DTMID, Encoding.UTF8.GetBytes(item.ToInstanceXml()));
            }
            var stale = new List<string>();
            for (int i = 0; i < table.Count(); i++)
            {
                string id = table[i].DTMID;
                if (dtms.Find(id) == null) stale.Add(id);
            }
            foreach (var id in stale) table.RemoveDTM(id);

            ITopologyTable nodes = record.TopologyTable;
            foreach (TopologyNode node in topology.Nodes)
            {
                ITopologyRecord r = nodes.Add(node.NodeID);
                r.SaveCustomAttributes(node.NodeID, string.Format("<Node parent=\"{0}\" channel=\"{1}\"/>",
                    SecurityElementEscape(node.Parent == null ? string.Empty : node.Parent.NodeID), SecurityElementEscape(node.ChannelID)));
            }
            stale.Clear();
            for (int i = 0; i < nodes.Count(); i++)
            {
                string id = nodes[i].NodeID;
                if (topology.Find(id) == null) stale.Add(id);
            }
            foreach (var id in stale) nodes.Remove(id);
        }

        internal static string SecurityElementEscape(string s) { return System.Security.SecurityElement.Escape(s ?? string.Empty); }

        /// <summary>Closes the DTMs and lets the data base drop the project record.</summary>
        public void DisposeRequest(bool force)
        {
            if (disposed) return;
            dtms.DisposeAllDTMs(force);
            disposed = true;
            record.Dispose();
            events.OnDisposed(this);
        }

        public void ChangeCulture(CultureInfo culture) { Culture = culture; }

        internal void CheckOpen()
        {
            if (disposed) throw new RuntimeFrameException("The project " + projectID + " is closed");
        }

        internal void Changed() { events.OnDataChanged(this); }
    }

    public class DTMEvents
    {
        public event DTMListAddedEventHandler DTMAdded;
        public event DTMErrorEventHandler DTMError;
        public event DTMEventHandler DTMChanged;
        public event DTMFinishedEventHandler DTMDownloadFinished;
        public event DTMFinishedEventHandler DTMUploadFinished;
        public event DTMEventHandler DTMParameterChanged;
        public event DTMProgressEventHandler DTMProgress;
        public event DTMStateChangedEventHandler DTMStateChanged;
        public event DTMPrintEventHandler DTMPrint;
        public event DTMEventHandler DTMNavigation;
        public event DTMFunctionFinishedEventHandler DTMFunctionFinished;
        public event DTMEventHandler DTMFunctionChanged;

        internal void OnAdded(object s, string id) { var h = DTMAdded; if (h != null) h(s, id); }
        internal void OnError(object s, string id, string m) { var h = DTMError; if (h != null) h(s, id, m); }
        internal void OnChanged(object s, string id) { var h = DTMChanged; if (h != null) h(s, id); }
        internal void OnDownloadFinished(object s, string id, bool ok) { var h = DTMDownloadFinished; if (h != null) h(s, id, ok); }
        internal void OnUploadFinished(object s, string id, bool ok) { var h = DTMUploadFinished; if (h != null) h(s, id, ok); }
        internal void OnParameterChanged(object s, string id) { var h = DTMParameterChanged; if (h != null) h(s, id); }
        internal void OnProgress(object s, string id, int p, string m, bool show) { var h = DTMProgress; if (h != null) h(s, id, p, m, show); }
        internal void OnStateChanged(object s, string id, DTMStateEnum st, CommunicationError e) { var h = DTMStateChanged; if (h != null) h(s, id, st, e); }
        internal void OnPrint(object s, string id, string f) { var h = DTMPrint; if (h != null) h(s, id, f); }
        internal void OnFunctionFinished(object s, string id, string f, bool ok) { var h = DTMFunctionFinished; if (h != null) h(s, id, f, ok); }
        internal void OnFunctionChanged(object s, string id) { var h = DTMFunctionChanged; if (h != null) h(s, id); }
    }

    public interface IDTMList : IEnumerable<IDTMListItem>
    {
        int Count();
        IDTMListItem this[string dtmID] { get; }
        DTMEvents Events { get; }
        IDTMListItem AddDTM(DTMDeviceTypeInfo deviceTypeInfo);
        IDTMListItem ImportDTM(DTMImportExportData data);
        IDTMListItem ImportDTMFromOtherDBProject(string dtmID);
        DTMImportExportData ExportDTM(string dtmID);
        DTMImportExportData ExportDTM(string dtmID, ExportType exportType);
        void RemoveDTM(string dtmID, bool force);
        void DisposeDTM(string dtmID, bool force);
        void DisposeAllDTMs(bool force);
    }

    /// <summary>The DTMs of a project.</summary>
    public class DTMList : IDTMList
    {
        private static readonly Dictionary<string, DTMListItem> allOpen = new Dictionary<string, DTMListItem>();
        private readonly FrameProject project;
        private readonly List<DTMListItem> items = new List<DTMListItem>();
        private readonly DTMEvents events = new DTMEvents();

        internal DTMList(FrameProject project) { this.project = project; }

        internal IEnumerable<DTMListItem> Items { get { return items.ToArray(); } }
        public DTMEvents Events { get { return events; } }
        public int Count() { return items.Count; }

        public IDTMListItem this[string dtmID]
        {
            get
            {
                var item = Find(dtmID);
                if (item == null) throw new DTMException(dtmID, "No DTM " + dtmID + " in project " + project.ProjectName);
                return item;
            }
        }

        internal DTMListItem Find(string dtmID) { return items.FirstOrDefault(i => i.DTMID == dtmID); }

        public IEnumerator<IDTMListItem> GetEnumerator() { return items.Cast<IDTMListItem>().ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public IDTMListItem AddDTM(DTMDeviceTypeInfo deviceTypeInfo)
        {
            project.CheckOpen();
            return Add(new DTMListItem(project, this, NewID(), deviceTypeInfo));
        }

        private DTMListItem Add(DTMListItem item)
        {
            items.Add(item);
            lock (allOpen) allOpen[item.DTMID] = item;
            events.OnAdded(this, item.DTMID);
            project.Changed();
            return item;
        }

        private static string NewID() { return Guid.NewGuid().ToString("B").ToUpperInvariant(); }

        /// <summary>Makes a new DTM from exported data; a device type the catalogue lacks gives DTMNotInstalledException.</summary>
        public IDTMListItem ImportDTM(DTMImportExportData data)
        {
            project.CheckOpen();
            if (data == null) throw new ArgumentNullException("data");
            string id = NewID();
            var type = data.DeviceTypeInfo;
            if (type == null)
            {
                var entry = project.Frame.FindDeviceType(data.DeviceTypeID, data.DTMProgID);
                if (entry == null) throw new DTMNotInstalledException(id, data.DTMProgID);
                type = new DTMDeviceTypeInfo(entry);
            }
            var item = new DTMListItem(project, this, id, type);
            if (!string.IsNullOrEmpty(data.DeviceTAG)) item.Tag = data.DeviceTAG;
            item.ApplyData(data.DataText);
            return Add(item);
        }

        /// <summary>Copies a DTM open in another project of the frame into this one, under the same id.</summary>
        public IDTMListItem ImportDTMFromOtherDBProject(string dtmID)
        {
            project.CheckOpen();
            DTMListItem source;
            lock (allOpen) allOpen.TryGetValue(dtmID, out source);
            if (source == null) throw new DTMException(dtmID, "No open DTM " + dtmID);
            var existing = Find(dtmID);
            if (existing != null) return existing;
            var item = new DTMListItem(project, this, dtmID, source.DTMDeviceTypeInfo);
            item.ApplyData(source.ToInstanceXml());
            return Add(item);
        }

        public DTMImportExportData ExportDTM(string dtmID) { return ExportDTM(dtmID, ExportType.XML); }

        public DTMImportExportData ExportDTM(string dtmID, ExportType exportType)
        {
            var item = (DTMListItem)this[dtmID];
            byte[] formatted = DtmExchange.Export(item, exportType);
            if (formatted != null)
                return new DTMImportExportData(item.DTMDeviceTypeInfo, item.Tag, item.DTMDeviceTypeInfo.Name, formatted, DTMImportExportData.DTMExportFormatEnum.Loader);
            string data = exportType == ExportType.Minimal ? item.ParametersXml().FDTXml : item.ToInstanceXml();
            return new DTMImportExportData(item.DTMDeviceTypeInfo, item.Tag, item.DTMDeviceTypeInfo.Name, Encoding.UTF8.GetBytes(data),
                DTMImportExportData.DTMExportFormatEnum.XML);
        }

        /// <summary>Removes the DTM and its topology node; a DTM that is online is refused unless forced.</summary>
        public void RemoveDTM(string dtmID, bool force)
        {
            var item = Find(dtmID);
            if (item == null) return;
            if (item.IsOnline && !force) throw new DTMException(dtmID, "The DTM is online");
            DisposeDTM(dtmID, force);
            items.Remove(item);
            ((Topology)project.Topology).RemoveDTM(dtmID);
            project.Changed();
        }

        public void DisposeDTM(string dtmID, bool force)
        {
            var item = Find(dtmID);
            if (item == null) return;
            item.CloseUserInterfaces();
            if (item.IsOnline) item.SetOffline();
            lock (allOpen) if (allOpen.ContainsKey(dtmID) && allOpen[dtmID] == item) allOpen.Remove(dtmID);
        }

        public void DisposeAllDTMs(bool force)
        {
            foreach (var item in items.ToArray()) DisposeDTM(item.DTMID, force);
        }

        internal void Restore(string dtmID, string instanceXml)
        {
            string deviceTypeID = null, progID = null;
            if (!string.IsNullOrEmpty(instanceXml))
            {
                var doc = new XmlDocument();
                doc.LoadXml(instanceXml);
                deviceTypeID = doc.DocumentElement.GetAttribute("deviceTypeId");
                progID = doc.DocumentElement.GetAttribute("progId");
            }
            var entry = project.Frame.FindDeviceType(deviceTypeID, progID);
            if (entry == null) throw new DTMNotInstalledException(dtmID, progID);
            var item = new DTMListItem(project, this, dtmID, new DTMDeviceTypeInfo(entry));
            item.ApplyData(instanceXml);
            items.Add(item);
            lock (allOpen) allOpen[dtmID] = item;
        }

        internal static DTMListItem FindOpen(string dtmID)
        {
            DTMListItem item;
            lock (allOpen) allOpen.TryGetValue(dtmID, out item);
            return item;
        }
    }

    public class TopologyEvents
    {
        public event NodeEventHandler NodeAdded;
        public event NodeMovedEventHandler NodeMoved;
        public event NodeEventHandler NodeRemoved;
        public event ProgressEventHandler Progress;
        internal void OnAdded(object s, string id, string parent) { var h = NodeAdded; if (h != null) h(s, id, parent); }
        internal void OnMoved(object s, string id, string fromNode, string fromChannel, string toNode, string toChannel) { var h = NodeMoved; if (h != null) h(s, id, fromNode, fromChannel, toNode, toChannel); }
        internal void OnRemoved(object s, string id, string parent) { var h = NodeRemoved; if (h != null) h(s, id, parent); }
    }

    public interface ITopologyNode
    {
        string NodeID { get; }
        string ChannelID { get; }
        ITopologyNode ParentNode { get; }
        ITopologyNodeList ChildNodes { get; }
    }

    public interface ITopologyNodeList : IEnumerable<ITopologyNode>
    {
        int Count();
        ITopologyNode this[int index] { get; }
        ITopologyNode this[string nodeID] { get; }
    }

    public interface ITopology
    {
        ITopologyNodeList AllNodes { get; }
        ITopologyNodeList RootNodes { get; }
        TopologyEvents Events { get; }
        /// <summary>Links a DTM under a parent's channel (null parent: a root node); an existing node is moved.</summary>
        ITopologyNode AddDTM(string dtmID, string parentDtmID, string channelID, bool validate);
        /// <summary>Whether the DTM may be linked under that parent (a communication DTM offering a protocol the DTM needs).</summary>
        bool ValidateAddDTM(string dtmID, string parentDtmID, string channelID);
        ITopologyNode MoveDTM(string dtmID, string fromParentDtmID, string toParentDtmID, string channelID, bool validate);
        void RemoveNode(string nodeID);
    }

    internal class TopologyNode : ITopologyNode
    {
        public TopologyNode(string id) { NodeID = id; }
        public string NodeID { get; private set; }
        public string ChannelID { get; set; }
        public TopologyNode Parent { get; set; }
        public readonly List<TopologyNode> Children = new List<TopologyNode>();
        public ITopologyNode ParentNode { get { return Parent; } }
        public ITopologyNodeList ChildNodes { get { return new NodeList(Children); } }
    }

    internal class NodeList : ITopologyNodeList
    {
        private readonly List<ITopologyNode> nodes;
        public NodeList(IEnumerable<ITopologyNode> nodes) { this.nodes = nodes.ToList(); }
        public int Count() { return nodes.Count; }
        public ITopologyNode this[int index] { get { return nodes[index]; } }
        public ITopologyNode this[string nodeID]
        {
            get
            {
                var n = nodes.FirstOrDefault(x => x.NodeID == nodeID);
                if (n == null) throw new RuntimeFrameException("No topology node " + nodeID);
                return n;
            }
        }
        public IEnumerator<ITopologyNode> GetEnumerator() { return nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The links between a project's DTMs (which DTM is connected under which communication channel).</summary>
    public class Topology : ITopology
    {
        private readonly FrameProject project;
        private readonly List<TopologyNode> nodes = new List<TopologyNode>();
        private readonly TopologyEvents events = new TopologyEvents();

        internal Topology(FrameProject project) { this.project = project; }

        internal IEnumerable<TopologyNode> Nodes { get { return nodes.ToArray(); } }
        public TopologyEvents Events { get { return events; } }
        public ITopologyNodeList AllNodes { get { return new NodeList(nodes); } }
        public ITopologyNodeList RootNodes { get { return new NodeList(nodes.Where(n => n.Parent == null)); } }

        internal TopologyNode Find(string id) { return nodes.FirstOrDefault(n => n.NodeID == id); }

        public ITopologyNode AddDTM(string dtmID, string parentDtmID, string channelID, bool validate)
        {
            project.CheckOpen();
            var item = ((DTMList)project.DTMs).Find(dtmID);
            if (item == null) throw new DTMException(dtmID, "No DTM " + dtmID + " in the project");
            TopologyNode parent = null;
            if (!string.IsNullOrEmpty(parentDtmID))
            {
                parent = Find(parentDtmID) ?? AddNode(parentDtmID, null, null);
                if (validate)
                {
                    var parentItem = ((DTMList)project.DTMs).Find(parentDtmID);
                    if (parentItem == null || !parentItem.CanHost(item))
                        throw new DTMException(dtmID, "The DTM cannot be connected under " + parentDtmID);
                }
            }
            var node = Find(dtmID);
            if (node == null) return AddNode(dtmID, parent, channelID);
            var oldParent = node.Parent;
            string oldChannel = node.ChannelID;
            if (oldParent != null) oldParent.Children.Remove(node);
            node.Parent = parent; node.ChannelID = channelID;
            if (parent != null) parent.Children.Add(node);
            events.OnMoved(this, dtmID, oldParent == null ? null : oldParent.NodeID, oldChannel, parentDtmID, channelID);
            project.Changed();
            return node;
        }

        public bool ValidateAddDTM(string dtmID, string parentDtmID, string channelID)
        {
            var list = (DTMList)project.DTMs;
            var item = list.Find(dtmID);
            var parent = string.IsNullOrEmpty(parentDtmID) ? null : list.Find(parentDtmID);
            return item != null && (string.IsNullOrEmpty(parentDtmID) || (parent != null && parent.CanHost(item)));
        }

        public ITopologyNode MoveDTM(string dtmID, string fromParentDtmID, string toParentDtmID, string channelID, bool validate)
        {
            var node = Find(dtmID);
            string current = node == null || node.Parent == null ? null : node.Parent.NodeID;
            if (!string.IsNullOrEmpty(fromParentDtmID) && current != fromParentDtmID)
                throw new DTMException(dtmID, "The DTM is not connected under " + fromParentDtmID);
            return AddDTM(dtmID, toParentDtmID, channelID, validate);
        }

        private TopologyNode AddNode(string id, TopologyNode parent, string channelID)
        {
            var node = new TopologyNode(id) { Parent = parent, ChannelID = channelID };
            nodes.Add(node);
            if (parent != null) parent.Children.Add(node);
            events.OnAdded(this, id, parent == null ? null : parent.NodeID);
            project.Changed();
            return node;
        }

        public void RemoveNode(string nodeID) { RemoveDTM(nodeID); }

        internal void RemoveDTM(string dtmID)
        {
            var node = Find(dtmID);
            if (node == null) return;
            foreach (var child in node.Children.ToArray()) { child.Parent = null; child.ChannelID = null; }
            if (node.Parent != null) node.Parent.Children.Remove(node);
            nodes.Remove(node);
            events.OnRemoved(this, dtmID, node.Parent == null ? null : node.Parent.NodeID);
            project.Changed();
        }

        internal void Restore(List<string[]> links)
        {
            foreach (var l in links) if (Find(l[0]) == null) nodes.Add(new TopologyNode(l[0]) { ChannelID = string.IsNullOrEmpty(l[2]) ? null : l[2] });
            foreach (var l in links)
            {
                if (string.IsNullOrEmpty(l[1])) continue;
                var node = Find(l[0]);
                var parent = Find(l[1]);
                if (parent == null) { parent = new TopologyNode(l[1]); nodes.Add(parent); }
                node.Parent = parent;
                parent.Children.Add(node);
            }
        }

        internal DTMListItem ParentOf(string dtmID)
        {
            var node = Find(dtmID);
            return node == null || node.Parent == null ? null : ((DTMList)project.DTMs).Find(node.Parent.NodeID);
        }

        internal IEnumerable<DTMListItem> ChildrenOf(string dtmID)
        {
            var node = Find(dtmID);
            if (node == null) return new DTMListItem[0];
            return node.Children.Select(c => ((DTMList)project.DTMs).Find(c.NodeID)).Where(i => i != null).ToArray();
        }
    }
}
