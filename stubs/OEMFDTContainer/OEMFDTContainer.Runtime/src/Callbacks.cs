// Stands in for the FDT container runtime's callback interfaces (OEMFDTContainer.Runtime.Callbacks):
// the environment the program hands to the frame, its GUI callbacks and the database adapter with its record tables.
using System;

namespace OEMFDTContainer.Runtime.Callbacks
{
    public interface IEnvironment
    {
        IDBAdapter Database { get; }
        IEnvironmentGui EnvironmentGui { get; }
        IEnvironmentCommChannels EnvironmentCommChannels { get; }
        IMultiUserEnvironment MultiUserEnvironment { get; }
        IDTMCallbackInterceptor CallbackInterceptor { get; }
    }

    public interface IEnvironmentGui
    {
        string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID);
        IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);
        IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);
        DTMDialog.ResultMessageEnum ShowDialog(string dtmID, string text, string caption, DTMDialog.MessageButtonsEnum buttons,
            DTMDialog.MessageTypeEnum icon, DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext);
    }

    /// <summary>A window the program opens for a DTM user interface.</summary>
    public interface IEnvironmentWindow
    {
        object AddActiveXControl(string progID);
        void CloseWindow();
        void Resize(int height, int width);
        bool Sizable { get; set; }
    }

    /// <summary>A window that also takes a plain .NET control (the stand-in's DTM user interfaces are WinForms controls).</summary>
    public interface IEnvironmentWindowEx : IEnvironmentWindow
    {
        void AddControl(object control);
    }

    /// <summary>A modal dialog for a DTM user interface.</summary>
    public interface IEnvironmentDialog : IEnvironmentWindow
    {
        /// <summary>Shows the dialog and returns when it is closed.</summary>
        void ShowModal();
    }

    /// <summary>Told by the program when the user closes a DTM window.</summary>
    public interface IEnvironmentWindowCallback
    {
        void CloseRequest(bool forced);
    }

    public interface IEnvironmentCommChannels { }
    public interface IMultiUserEnvironment { }
    public interface IDTMStatemachineManipulator { }

    public interface IDTMCallbackInterceptor
    {
        void SetStatemachine(IDTMStatemachineManipulator stateMachineManipulator);
        Jigfdt.Fdt100.IFdtContainer GetEnvironment(string dtmID, Jigfdt.Fdt100.IFdtContainer container);
    }

    public interface ILogEventListener
    {
        void LogEvent(LogEventTypeEnum eventType, string eventSource, string message);
        void LogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters);
    }

    public enum LogEventTypeEnum { Information, Warning, Error }

    /// <summary>A user of the project data base (multi-user access is not used here).</summary>
    public class UserInformation
    {
        public UserInformation(string userName) { UserName = userName; }
        public string UserName { get; private set; }
    }

    /// <summary>Events of a data base record (the stand-in raises none).</summary>
    public class DBRecordEvents { }

    /// <summary>The project data base the program implements; the frame stores projects only through it.</summary>
    public interface IDBAdapter
    {
        IDTMCatalogRecord GetDTMCatalogRecord();
        IProjectRecord CreateNewProjectRecord(string projectName, UserInformation userInformation);
        IProjectRecord GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser);
    }

    public interface IDBRecord
    {
        bool Lock(UserInformation userInformation, out UserInformation lockedByUser);
        void Unlock();
        void TriggerDataChangedEvent(string changedData, string changeInfo);
        bool IsLocked { get; }
        DBRecordEvents Events { get; }
    }

    public interface IDTMCatalogRecord : IDBRecord
    {
        byte[] LoadCatalog();
        void SaveCatalog(byte[] catalog);
    }

    public interface IProjectRecord : IDBRecord, IDisposable
    {
        void SaveEngineeringData(string projectID, byte[] projectData);
        byte[] LoadEngineeringData(string projectID);
        void SaveCustomAttributes(string projectID, string xmlCustomAttributes);
        string LoadCustomAttributes(string projectID);
        void DeleteProjectRecord(string projectID);
        string ProjectName { get; }
        string ProjectID { get; }
        IDTMTable DTMTable { get; }
        ITopologyTable TopologyTable { get; }
    }

    public interface IDTMTable
    {
        IDTMRecord Add(string dtmID);
        void RemoveDTM(string dtmID);
        int Count();
        IDTMRecord this[string dtmID] { get; }
        IDTMRecord this[int index] { get; }
    }

    public interface IDTMRecord : IDBRecord
    {
        void SaveEngineeringData(string dtmID, byte[] engineeringData);
        byte[] LoadEngineeringData(string dtmID);
        void SaveDTMData(string dtmID, byte[] configData);
        byte[] LoadDTMData(string dtmID);
        void SaveCustomAttributes(string dtmID, string xmlCustomAttributes);
        string LoadCustomAttributes(string dtmID);
        string DTMID { get; }
    }

    public interface ITopologyTable
    {
        ITopologyRecord Add(string nodeID);
        void Remove(string nodeID);
        int Count();
        ITopologyRecord this[string nodeID] { get; }
        ITopologyRecord this[int index] { get; }
    }

    public interface ITopologyRecord : IDBRecord
    {
        void SaveEngineeringData(string nodeID, byte[] engineeringData);
        byte[] LoadEngineeringData(string nodeID);
        void SaveCustomAttributes(string nodeID, string xmlCustomAttributes);
        string LoadCustomAttributes(string nodeID);
        string NodeID { get; }
    }
}

namespace OEMFDTContainer.Runtime.Callbacks.DTMDialog
{
    public enum ResultMessageEnum { RMNone, RMOK, RMCancel, RMAbort, RMRetry, RMIgnore, RMYes, RMNo }
    public enum MessageButtonsEnum { MBOK, MBOKCancel, MBAbortRetryIgnore, MBYesNoCancel, MBYesNo, MBRetryCancel }
    public enum MessageTypeEnum { IMGInfo, IMGWarning, IMGError, IMGQuestion }
    public enum DefaultMessageButtonsEnum { DMfirst, DMsecond, DMthird, DMbutton1, DMbutton2, DMbutton3, DMbutton4 }
}
