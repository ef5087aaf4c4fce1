/*
 * Shows a device scan dialog and passes the device the user picks to other catalog actions, which
 * identify it, connect to it and upload from it, or create an online project. Execute(object)
 * first sets its mode from its argument. When the project has one connection point, it adds the
 * other protocols. It then restores the last scan into the view, shows the view, and branches on
 * the dialog result and on what the view returned. ConfigureTransientProject chooses a default
 * connection point and calls AddConnectionPoint for each missing protocol. Execute(object, object)
 * wraps the first overload and reports matchedDtm and a cancel flag through the event data.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.Modbus.Views;
using MelteRel.ApplicationBase.Common.DataObjects;


using ModbusHelper;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Collections;



using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using OEMXml = OEMFDTContainer.Runtime.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;
using System.Xml;



namespace MelteRel.Modbus.Actions
{
    /// <summary>
    /// Path under which this action is provided, in the same form as the action paths passed to
    /// ActionCatalog.Execute inside Execute.
    /// </summary>
    [ActionProvider("SoMoveLite:\\EditMonoDropConnectionAction")]
    public class EditMonoDropConnectionAction : ActionBase
    {
        /// <summary>
        /// Key for the scan view in WorkItem.SmartParts; the view is removed from WorkItem.Items
        /// under the same key after the dialog closes, so the next run creates a new one.
        /// </summary>
        const string CONFIG_VIEW = "ConfigView";
        private bool clearPersistedDeviceList = false;
        private bool identificationRequestCall = false;
        /// <summary>
        /// Set only in the branch where the view returns a matched device type and no exact-match
        /// scanned device; Execute(object, object) clears it first and hands it back as the event
        /// data.
        /// </summary>
        private DtmInfo matchedDtm;
        /// <summary>
        /// Starts true; a bool argument sets it false, and no code here sets it back to true, so
        /// later runs on the same instance keep that value.
        /// </summary>
        private bool isCalledFromHomePage = true;
        /// <summary>
        /// Lets the IPv6 discovery stop run through BeginInvoke, so Execute does not wait for it.
        /// </summary>
        private delegate void StopServiceAndReport();

        /// <summary>
        /// Any bool argument marks a call from outside the home page; "IdentificationRequestCall"
        /// and "ClearPersistedDevice" select their modes; other values keep the defaults. Returns
        /// true when a scanned device or matched device type was acted on, and also when a
        /// background transfer action is running; otherwise returns false.
        /// </summary>
        public override bool Execute(object args)
        {
            clearPersistedDeviceList = false;
            identificationRequestCall = false;
            if (args != null)
            {
                // The bool's value is not read: true and false both clear isCalledFromHomePage.
                if (args is bool)
                {
                    isCalledFromHomePage = false;
                }
                else if (args is string)
                { 
                    if ((args as string) == "IdentificationRequestCall")
                    {
                        identificationRequestCall = true;
                    }
                    else if ((args as string) == "ClearPersistedDevice")
                    {
                        clearPersistedDeviceList = true;
                    }
                }
            }

            Cursor.Current = Cursors.WaitCursor;

   
            // Starts as OK so that a run where no view is shown still gets a defined result;
            // identificationInfo and deviceTypeInfo then stay null, neither branch runs, and false
            // is returned.
            DialogResult dlgResult = DialogResult.OK;
            IWorkspace modalWindowWorkspace = this.WorkItem.Workspaces["ModalWindows"];
            bool actionExecuted = false;
            ScanIdentificationInfo identificationInfo = null;
            DeviceTypeInfo deviceTypeInfo = null;               
            DtmInfo matchedDtmInfo = null;

            // With only one connection point in the project, the other protocols are added first,
            // so the scan can offer them too.
            if (ProjectService.ActiveProject.ConnectionPoints.Count == 1)
            {
                ConfigureTransientProject();
            }

            if ((WorkItem != null) && (modalWindowWorkspace != null))
            {                
                // Reuses a view already registered under CONFIG_VIEW and creates one only if none
                // exists.
                IConfigurationView_WPF view = WorkItem.SmartParts.Get<ScanDeviceView_WPF>(CONFIG_VIEW)
                    as IConfigurationView_WPF;
                if (view == null)
                {
                    view = WorkItem.SmartParts.AddNew(typeof(ScanDeviceView_WPF), CONFIG_VIEW)
                        as IConfigurationView_WPF;
                }
                if (view != null)
                {
                    ISmartPartInfoProvider infoProv = view as ISmartPartInfoProvider;
                    if ((view != null) && (infoProv != null) && view.Enabled)
                    {
                        // A ClearPersistedDevice call skips this step, so the dialog opens without
                        // the devices from the previous scan.
                        if (!clearPersistedDeviceList)
                         {
                            //First Check for Saved Scan Information and Load it 
                             if (ScanDevicePersistanceUtility.LoadLastScanDeviceInformation())
                            {
                                string deviceName = string.Empty;
                                // Maps the default connection point to the key of its saved scan
                                // entry. Serial uses its communication mode; TCP uses Ethernet
                                // over IPv6 and MBTCP otherwise; CANopen uses Canopen; any other
                                // name leaves the key empty.
                                if (ProjectService.DefaultConnectionPoint.Name == "Modbus Serial Communication DTM")
                                {
                                    deviceName = ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint).ToString();
                                }
                                else if (ProjectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")
                                {
                                    if (ProjectService.DefaultConnectionPoint.IsIPV6)
                                    {

                                        // The result of StartIpv6Discovery is stored in
                                        // IsServiceStarted, so the stop after the dialog runs only
                                        // if discovery really started.
                                        if (!((IServiceProxy)view).IsServiceStarted)
                                        {
                                            ((IServiceProxy)view).IsServiceStarted = ((IServiceProxy)view).StartIpv6Discovery();
                                        }
                                        deviceName = MonoDropType.Ethernet.ToString();                                       
                                        
                                    }
                                    else
                                    {
                                        deviceName = MonoDropType.MBTCP.ToString();
                                    }

                                }
                                else if (ProjectService.DefaultConnectionPoint.Name == "CANopen CommunicationDTM")
                                {
                                    deviceName = MonoDropType.Canopen.ToString();
                                }

                                ScanDevicesPersistantInfo persistantInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(deviceName);
                                if (persistantInfo != null)
                                {
                                    // A saved Ethernet entry switches the view's connection
                                    // settings before the saved devices and the last selection are
                                    // restored into it.
                                    if (persistantInfo.ConnectionPoint == MonoDropType.Ethernet.ToString())
                                    {
                                        view.UpdateConnectionSettings(MonoDropType.Ethernet);
                                    }
                                    view.SetDeviceInfo(persistantInfo.ScanInfos, persistantInfo.LastSelectedDevice);
                                    view.SetDeviceSelection();
                                }
                            }
                        }
                        // The match option must be set before Show, because the view reads it
                        // while the dialog is open.
                        view.AllowMatchDtm = Utility.AllowMatchDtm(ActionCatalog, ProjectService);
                        modalWindowWorkspace.Show(view, infoProv.GetSmartPartInfo(null));
                        // The dialog result and the selections are read from the view once Show
                        // returns.
                        dlgResult = view.DialogResult;
                        // The stop runs on a background thread, and its exceptions are swallowed,
                        // so a failed stop cannot disturb the rest of the action.
                        if (((IServiceProxy)view).IsServiceStarted)
                        {
                            new StopServiceAndReport(() =>
                            {
                                try
                                {
                                    ((IServiceProxy)view).StopIpv6Discovery();
                                }
                                catch (Exception)
                                {

                                }
                            }).BeginInvoke(null, null);
                        }

                        // An exact DTM match with a scanned device selected sends the device to
                        // the connect path. Otherwise a matched device type sends it to the
                        // project-creation path. If neither is set, nothing more is done.
                        matchedDtmInfo = view.LastSelectedDtmInfo;                            
                        if ((matchedDtmInfo != null) && matchedDtmInfo.IsExactMatch && (view.LastSelectedScanDevice != null))
                        {
                            identificationInfo = view.LastSelectedScanDevice;
                        }
                        else if (view.MatchedDeviceTypeInfo != null)
                        {
                            deviceTypeInfo = view.MatchedDeviceTypeInfo;
                        }
                        // Removing the view here makes the next Execute reach AddNew and get a new
                        // view.
                        WorkItem.Items.Remove(WorkItem.Items.Get(CONFIG_VIEW));
                    }

                   
                }
            }

            // Revert the wizard engine callback
            EnvironmentCallBack Env = ProjectService.Environment as EnvironmentCallBack;
            // The callback is reverted on every path, whether or not the dialog was confirmed.
            if (Env != null)
            {
                Env.RevertToDefaultCallback();
            }



            // Needs both OK and a scanned device; a Yes or Cancel result never gets here.
            if ((dlgResult == DialogResult.OK) && (identificationInfo != null))
            {
                ActionEventArgs<ScanIdentificationInfo> actionArgs = new ActionEventArgs<ScanIdentificationInfo>(identificationInfo);

                // In identification mode the scanned device goes only to the identify action;
                // nothing is connected and no start page is shown.
                if (identificationRequestCall)
                {
                    ActionCatalog.Execute("SoMoveLite:\\IdentifyPhysicalDeviceAction", WorkItem, null, actionArgs);
                }
                else
                {
                    //Do Not go connected when ConnectDownloadAction or StoreToDevice is running on background
                    if (ActionCatalog.IsActionRunning("SoMove:\\Common\\ConnectDownloadAction") || 
                        ActionCatalog.IsActionRunning("SoMove::Device::StoreValuesToDevice") || 
                        ActionCatalog.IsActionRunning("SoMoveLite:\\StoreToDeviceFromProjectAction") ||
                        ActionCatalog.IsActionRunning("SoMove:\\Common\\UploadCompareAction") ||
                        ActionCatalog.IsActionRunning("SoMove:\\Common\\DownloadCompareAction"))
                    {
                        // Returns true even though nothing was connected, so a caller sees success
                        // while these actions are running.
                        return true;
                    }
                    // An open project gets a connect and upload. Without one, the start page is
                    // closed first and a new project is created online from the scanned device.
                    if (ProjectService.Project != null)
                    {
                        ActionCatalog.Execute("SoMove:\\Common\\ConnectUploadAction", WorkItem, null, actionArgs);
                    }
                    else
                    {
                        ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", WorkItem);
                        ActionCatalog.Execute("SoMove:\\Common\\CreateProjectOnlineAction", WorkItem, null, actionArgs);
                    }
                    // Cancel is set through actionArgs by the action just executed; the follow-up
                    // actions run only if that action did not cancel.
                    if (!actionArgs.Cancel)
                    {
                        //to eliminate authorization popup during connection
                        System.Windows.Forms.Application.DoEvents();

                        ActionCatalog.Execute("DisplayDefaultFunctionAction", WorkItem);
                        // Switches to connected mode, then fires ProjectActive with global scope
                        // only after the default function is shown.
                        ActionCatalog.Execute("SoMove:\\Common\\SwitchToConnectedModeAction", WorkItem);
                        EventTopic topic = WorkItem.EventTopics["ProjectActive"];
                        if (topic != null)
                        {
                            topic.Fire(this, new ProjectEventArgs(), WorkItem, PublicationScope.Global);
                        }
                    }
                    else
                    {
                        // After a cancel, an online default connection point is disconnected. The
                        // start page comes back only for calls from the home page.
                        if ((ProjectService.DefaultConnectionPoint != null) && ProjectService.DefaultConnectionPoint.IsOnline)
                        {
                            ProjectService.DefaultConnectionPoint.DisConnect(true);
                        }
                        if (isCalledFromHomePage)
                        {
                            ActionCatalog.Execute("SoMoveLite:\\ShowLightStartPageAction", WorkItem);
                        }

                    }
                }
                actionExecuted = true;
            }
            else 
            {
                // The DTM the view chose, not the device type itself, is passed on and kept in
                // matchedDtm, so the two-argument overload can return it.
                if ((dlgResult == DialogResult.OK) && (deviceTypeInfo != null))
                {
                    matchedDtm = matchedDtmInfo;
                    ActionEventArgs<DtmInfo> actionArgs = new ActionEventArgs<DtmInfo>(matchedDtm);
                    if (identificationRequestCall)
                    {
                        ActionCatalog.Execute("SoMoveLite:\\IdentifyPhysicalDeviceAction", WorkItem, null, actionArgs);
                    }
                    else
                    {
                        //Do Not go connected when ConnectDownloadAction or StoreToDevice is running on background
                        if (ActionCatalog.IsActionRunning("SoMove:\\Common\\ConnectDownloadAction") ||
                            ActionCatalog.IsActionRunning("SoMove::Device::StoreValuesToDevice") ||
                            ActionCatalog.IsActionRunning("SoMoveLite:\\StoreToDeviceFromProjectAction") ||
                            ActionCatalog.IsActionRunning("SoMove:\\Common\\UploadCompareAction") ||
                            ActionCatalog.IsActionRunning("SoMove:\\Common\\DownloadCompareAction"))
                        {
                            return true;
                        }
                        // With a project already open, this branch connects nothing; it returns
                        // true and leaves the matched DTM in matchedDtm for the caller.
                        if (ProjectService.Project != null)
                        {
                            return true;
                        }
                        else
                        {
                            ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", WorkItem);
                            ActionCatalog.Execute("SoMove:\\Common\\CreateProjectOnlineAction", WorkItem, null, actionArgs);
                        }
                        if (!actionArgs.Cancel)
                        {
                            //to eliminate authorization popup during connection
                            System.Windows.Forms.Application.DoEvents();

                            ActionCatalog.Execute("DisplayDefaultFunctionAction", WorkItem);
                            ActionCatalog.Execute("SoMove:\\Common\\SwitchToConnectedModeAction", WorkItem);
                            EventTopic topic = WorkItem.EventTopics["ProjectActive"];
                            if (topic != null)
                            {
                                topic.Fire(this, new ProjectEventArgs(), WorkItem, PublicationScope.Global);
                            }
                        }
                        else
                        {
                            if ((ProjectService.DefaultConnectionPoint != null) && ProjectService.DefaultConnectionPoint.IsOnline)
                            {
                                ProjectService.DefaultConnectionPoint.DisConnect(true);
                            }
                            if (isCalledFromHomePage)
                            {
                                ActionCatalog.Execute("SoMoveLite:\\ShowLightStartPageAction", WorkItem);
                            }
                        }
                    }
                    actionExecuted = true;
                }
            }

            // Cancel and Yes both give false; neither branch above can run with these results,
            // since both require OK.
            if ((dlgResult == DialogResult.Cancel || dlgResult == DialogResult.Yes))
            {
                actionExecuted = false;
            }

            return actionExecuted;
        }

         /// <summary>
        /// Adds device from a connection file
        /// </summary>
        /// <param name="connectionSettingFile">connection file name</param>
        private void AddConnectionPoint(string connectionSettingFile)
        {
            // The file is looked up under Utility.ProgramDataDirectory. An existing file that
            // imports correctly adds a non-default connection point. A missing file, or any
            // exception while importing, falls back to a catalog device type for the protocol that
            // matches the file name.
            string connectionXMLPath = Path.Combine(Utility.ProgramDataDirectory, connectionSettingFile);
            IConnectionPoint connectionPoint = null;
            if (File.Exists(connectionXMLPath))
            {
                try
                {
                    Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::Loading Default Connection Configuration from file");
                    string connectionXML = FileHelper.ReadAllText((connectionXMLPath));
                    DTMImportExportData importData = new DTMImportExportData();
                    importData.ImportFromXML(connectionXML);
                    IDTMListItem item = ProjectService.ActiveProject.ProjectInternal.DTMs.ImportDTM(importData);
                    if (item != null)
                    {
                        connectionPoint = ProjectService.ActiveProject.AddConnectionPoint(item);
                        if (connectionPoint != null)
                        {
                            connectionPoint.IsDefault = false;
                        }
                    }
                }
                catch
                {
                    Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::Loading Default Connection Configuration from file");
                    BusProtocolInfo busProtocolInfo = null;
                    // Maps the file name to a protocol: ModbusTCP.xml and Ethernet.xml share one,
                    // and any other name leaves busProtocolInfo null, so nothing is added.
                    switch (connectionSettingFile)
                    {
                        case @"ModbusSerial.xml":
                            busProtocolInfo = new BusProtocolInfo("59629A40-285F-11DB-A98B-0800200C9A66");
                            break;
                        case @"ModbusTCP.xml":
                        case @"Ethernet.xml":
                            busProtocolInfo = new BusProtocolInfo("59629A41-285F-11DB-A98B-0800200C9A66");
                            break;
                        case @"CanOpen.xml":
                            busProtocolInfo = new BusProtocolInfo("5ACF9421-8950-4D76-845D-0DBA019A4944");
                            break;
                    }
                    if (busProtocolInfo != default(BusProtocolInfo))
                    {
                        DeviceTypeInfo[] deviceTypeInfos = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);
                        // Only the first device type returned is used, and only if
                        // Utility.ValidDtmInstance accepts it; an empty or null result adds
                        // nothing.
                        if ((deviceTypeInfos != null) && (deviceTypeInfos.Length >= 1) && (Utility.ValidDtmInstance(deviceTypeInfos[0])))
                        {
                            connectionPoint = ProjectService.ActiveProject.AddConnectionPoint(deviceTypeInfos[0]);
                        }
                    }
                }
            }
            else
            {
                BusProtocolInfo busProtocolInfo = null;
                switch (connectionSettingFile)
                {
                    case @"ModbusSerial.xml":
                        busProtocolInfo = new BusProtocolInfo("59629A40-285F-11DB-A98B-0800200C9A66");
                        break;
                    case @"ModbusTCP.xml":
                    case @"Ethernet.xml":
                        busProtocolInfo = new BusProtocolInfo("59629A41-285F-11DB-A98B-0800200C9A66");
                        break;
                    case @"CanOpen.xml":
                        busProtocolInfo = new BusProtocolInfo("5ACF9421-8950-4D76-845D-0DBA019A4944");
                        break;
                }
                if (busProtocolInfo != default(BusProtocolInfo))
                {
                    DeviceTypeInfo[] deviceTypeInfos = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);
                    if ((deviceTypeInfos != null) && (deviceTypeInfos.Length >= 1) && (Utility.ValidDtmInstance(deviceTypeInfos[0])))
                    {
                        connectionPoint = ProjectService.ActiveProject.AddConnectionPoint(deviceTypeInfos[0]);
                    }
                }
            }
            // The CANopen point reached by either path also gets IsDefault false here.
            if (connectionPoint != null && connectionPoint.Name == "CANopen CommunicationDTM")
            {
                //inorder to initialize DTM_dataSource, it is authomatically initialized on connection, for transient project it should be done always
                connectionPoint.IsDefault = false;
                // The proxy is disposed by the using block after the parameters are read and
                // assigned back unchanged.
                using (IDTMProxy dtmProxy = connectionPoint.DTMListItem.OpenDTM())
                {
                    DTMParameterXml param = dtmProxy.DTMParameters;
                    dtmProxy.DTMParameters = param;
                }               
            }
    
        }

        /// <summary>
        /// Called from Execute when the project has one connection point. With no default set, the
        /// Modbus serial point is marked as default; if there is none, the first point in
        /// enumeration order is, since the loop breaks after one item. Then the two protocols the
        /// default lacks are added. Example: a default named "Modbus TCP Communication DTM" adds
        /// ModbusSerial.xml and CanOpen.xml. A default with any other name adds nothing.
        /// </summary>
        private void ConfigureTransientProject()
        {
            if (ProjectService.DefaultConnectionPoint == null)
             {
                //If Modbus serial communication is available mark it as default
                bool bModbusSerialPresent = false;
                foreach (IConnectionPoint connectionpoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if ("Modbus Serial Communication DTM".Equals(connectionpoint.Name))
                    {
                        connectionpoint.IsDefault = true;
                        bModbusSerialPresent = true;
                        break;
                    }
                }

                //If Modbus serial communication is not not available in the project set first unprotected CP as default
                if (!bModbusSerialPresent)
                {
                    foreach (IConnectionPoint connectionpoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        connectionpoint.IsDefault = true;
                        break;
                    }
                }
            }

            switch (ProjectService.DefaultConnectionPoint.Name)
            {
                case @"Modbus TCP Communication DTM":
                    AddConnectionPoint("ModbusSerial.xml");
                    AddConnectionPoint("CanOpen.xml");
                    break;
                case @"Modbus Serial Communication DTM":
                    AddConnectionPoint("ModbusTCP.xml");
                    AddConnectionPoint("CanOpen.xml");
                    break;
                case @"CANopen CommunicationDTM":
                    AddConnectionPoint("ModbusTCP.xml");
                    AddConnectionPoint("ModbusSerial.xml");
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// The sender is passed on as the mode argument of the one-argument overload, so a bool or
        /// one of its two mode strings given as sender selects the mode; args is read only as the
        /// event data that carries the result back.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            // Cleared first, so a run that does not reach the device-type branch reports null.
            matchedDtm = null;
            CancelEventArgsWithData argData = args as CancelEventArgsWithData;
            bool bReturn = false;

            // Any exception from the dialog flow is swallowed; bReturn stays false, and the caller
            // then sees Cancel set to true.
            try
            {
                bReturn = Execute(sender);
            }
            catch (Exception)
            {
            }

            // Only CancelEventArgsWithData gets the result: Data is the matched DTM or null, and
            // Cancel is true whenever the action reported failure.
            if (argData != null)
            {
                argData.Data = matchedDtm;
                argData.Cancel = !bReturn;
            }
        }
    }
}
