// Stands in for the FDT container runtime's (OEMFDTContainer.Runtime) enums, delegates and small value types.
using System;
using System.Globalization;

namespace OEMFDTContainer.Runtime
{
    /// <summary>Kind of a DTM. Communication covers the connection points (communication and gateway DTMs).</summary>
    public enum DTMType { Unknown, Device, Communication }

    public enum DTMStateEnum
    {
        DTMStateNone, DTMStateCreatedButNotShown, DTMStateOffline, DTMStateOnline,
        DTMStateOnlineAlarm, DTMStateOnlineDisabled, DTMStateOnlineError, DTMStateUploaded
    }

    public enum DataAccessModeEnum { ReadOnly, ReadWrite, DisconnectedMode }

    public enum ExportType { XML, Minimal, projectSpecific }

    public enum DTMDeviceState { AlwaysAvailable, DTMDeviceStatePlugged }

    public enum ResultRatingEnum { ExactMatch, CompatibleMatch, NoMatch }

    public enum DTMApplicationID { OfflineParameterize, OnlineParameterize, Monitor, Diagnosis }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
    public delegate void DTMProgressEventHandler(object sender, string dtmID, int progress, string message, bool show);
    public delegate void DTMListAddedEventHandler(object sender, string dtmID);
    public delegate void DTMEventHandler(object sender, string dtmID);
    public delegate void DTMErrorEventHandler(object sender, string dtmID, string message);
    public delegate void DTMFinishedEventHandler(object sender, string dtmID, bool success);
    public delegate void DTMStateChangedEventHandler(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error);
    public delegate void DTMPrintEventHandler(object sender, string dtmID, string functionID);
    public delegate void DTMFunctionFinishedEventHandler(object sender, string dtmID, string functionID, bool success);
    public delegate void SenderEventHandler(object sender);
    public delegate void NodeEventHandler(object sender, string nodeID, string parentNodeID);
    public delegate void NodeMovedEventHandler(object sender, string nodeID, string fromTopologyNodeID, string fromChannelID, string toTopologyNodeID, string toChannelID);
    public delegate void DTMScanResultHandler(object sender, string dtmID, ScanResult result);
    public delegate void CatalogUpdatedEventHandler(object sender, string resultMessage);

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress, string message) { Progress = progress; Message = message; }
        public int Progress { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>Communication error reported with a DTM state change.</summary>
    public class CommunicationError
    {
        public CommunicationError(string message) { Message = message; }
        public string Message { get; private set; }
    }

    /// <summary>A fieldbus protocol, named by its FDT protocol id.</summary>
    public class BusProtocolInfo
    {
        public BusProtocolInfo(string protocolID, string physicalLayer = null)
        {
            FdtUUID = protocolID; PhysicalLayer = physicalLayer;
        }
        public string FdtUUID { get; private set; }
        public string PhysicalLayer { get; private set; }
        public override bool Equals(object obj)
        {
            var other = obj as BusProtocolInfo;
            return other != null && string.Equals(other.FdtUUID, FdtUUID, StringComparison.OrdinalIgnoreCase);
        }
        public override int GetHashCode() { return (FdtUUID ?? string.Empty).ToUpperInvariant().GetHashCode(); }
        public override string ToString() { return FdtUUID; }
    }

    /// <summary>Bus address a communication DTM gives one of its child DTMs.</summary>
    public class ChildBusAddress
    {
        public enum ShowUserInterfaceEnum { NoUserInterface, ShowScanProgress }
        public ChildBusAddress(string busAddress, string dtmID) { BusAddress = busAddress; DTMID = dtmID; }
        public string BusAddress { get; private set; }
        public string DTMID { get; private set; }
    }
}
