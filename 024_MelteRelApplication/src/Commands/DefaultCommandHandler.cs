#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Modbus;
using MelteRel.Modbus.Ipv6HelperService;
using MelteRelLight.Application.Views;
using ZallanexElectric.Cet.Shell;
using ZallanexElectric.Cet.FrameDtm;
using System.Diagnostics;
using MelteRel.Application.Properties;
#endregion

namespace MelteRel.Application.Commands
{
    public class DefaultCommandHandler : ServiceInjectionBase
    {
        #region Delegates

        /// <summary>
        /// Delegate for UpdateState.
        /// </summary>
        /// <param name="state"></param>
        private delegate void UpdateState(DTMStateEnum state);

        /// <summary>
        /// delegate for updating the DeviceSync State in the Status Bar
        /// </summary>
        /// <param name="state"></param>
        private delegate void UpdateDeviceSyncState(DeviceSyncEventArgs state);

        /// <summary>
        /// Delegate for Open Project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private delegate void OpenProjectDelegate(object sender, MelteRel.Infrastructure.Interface.EventArgs<string> args);
        #endregion

        #region Fields

        /// <summary>
        /// Constant for connect state.
        /// </summary>
        private const string CONST_STAYCONNECTED = "Connect";

        /// <summary>
        /// Constant for disconnect state.
        /// </summary>
        private const string CONST_DISCONNECT = "Disconnect";

        /// <summary>
        /// Constant for No functionality.
        /// </summary>
        private const string CONST_NOFUNCPRESENT = "-1";       
        
        /// <summary>
        /// Status message
        /// </summary>
        private const string DOWNLOAD_AND_CONNECT = "Download and Connect";
        /// <summary>
        /// Status message
        /// </summary>
        private const string UPLOAD_AND_CONNECT = "Upload and Connect";

        /// <summary>
        /// IPropertyService used in FDT framework connect
        /// </summary>
        private IPropertyService propertyService;

        /// <summary>
        /// Instance flag to indicate whether a connection is attempt is in progress
        /// </summary>
        private bool isConnecting;

        /// <summary>
        /// Optional service used to modify states.
        /// </summary>
        [ServiceDependency]
        public IContextService ContextService
        {
            get;
            set;
        }

        /// <summary>
        /// Optional project service used to get the active project
        /// </summary>
        [ServiceDependency]
        public IProjectService ProjectService
        {
            get;
            set;
        }

        /// <summary>
        /// Optional settings service used to get/set setting values
        /// </summary>
        [ServiceDependency(Required = true)]
        public IApplicationSettingsService ApplicationSettingsService
        {
            get;
            set;
        }

        /// <summary>
        /// Optional service used to display message boxes.
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService
        {
            get;
            set;
        }

        /// <summary>
        /// Optional display manager.
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService
        {
            get;
            set;
        }

        /// <summary>
        /// Optional PS3db wrapper service.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService PS3DBService
        {
            get;
            set;
        }

        [ServiceDependency(Required = true, Type = typeof(IDevicePrivatePropertyService))]
        public IDevicePrivatePropertyService DevicePrivatePropertyService
        {
            get;
            set;
        }
        [ServiceDependency]
        public IPropertyService PropertyService
        {
            set { propertyService = value; }
        }
        #endregion

        #region Mehtods

        /// <summary>
        /// Show start page command handler for view menu.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("ShowStartPage")]
        public void ShowStartPageCommandHandler(object sender, EventArgs e)
        {
            // Like the other simple handlers, this only refreshes or forwards to an action in the
            // catalog. Enabling and disabling are driven by UpdateMenuSyncStates.
            ExecuteNullParamAction("SoMoveLite:\\ShowLightStartPageAction");
        }

        /// <summary>
        /// Edit mono point connection.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("EditMonoConnection")]
        public void EditMonoPointConnection(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ExecuteNullParamAction("SoMoveLite:\\EditMonoDropConnectionAction");
        }
        /// <summary>
        /// Open ProjectCommand handler for file menu.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::File::OpenProject")]
        public void OpenProjectCommandHandler(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ExecuteNullParamAction("SoMoveLite:\\OpenProjectLightModeAction");
        }

        /// <summary>
        /// New ProjectCommand handler for file menu.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::File::NewProject")]
        public void NewProjectCommandHandler(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ExecuteNullParamAction("SoMoveLite:\\CreateProjectOfflineAction");
        }

        /// <summary>
        /// Connect to device.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::Device::ConnectToDevice")]
        public void ConnectToDeviceCommandHandler(object sender, EventArgs e)
        {
            CancelEventArgs args = null;
            // This guards against re-entry. The modal dialog and the actions below keep the
            // message loop running, so a second click on connect could otherwise start a second
            // attempt before this one ends.
            if (isConnecting)
            {
                return;
            }
            isConnecting = true;
            RefreshMainClientArea();
            try
            {
                // uplaod download option connect
                if (ProjectService.Project != null)
                {
                    IWorkspace modalWindow = WorkItem.Workspaces["ModalWindows"];
                    object part = null;
                    // Only the first request creates the option screen. If a part with this name
                    // is already registered, part stays null, so nothing is shown and no connect
                    // action runs.
                    if (WorkItem.SmartParts.Get<UploadDownloadOptionScreen>("UploadDownloadOption") == null)
                    {
                        part = WorkItem.SmartParts.AddNew(typeof(UploadDownloadOptionScreen), "UploadDownloadOption");
                    }
                    if (part is ISmartPartInfoProvider)
                    {
                        // Show on the modal workspace blocks until the user closes the screen, so
                        // SelectedOption has been read from a finished dialog by the time it is
                        // checked below.
                        modalWindow.Show(part, ((ISmartPartInfoProvider)part).GetSmartPartInfo(part.GetType()));
                    }
                    // Close is called only when the workspace still holds the part, so that a
                    // screen the user already dismissed is not closed a second time.
                    if (modalWindow.SmartParts.Contains(part))
                    {
                        modalWindow.Close(part);
                    }
                    UploadDownloadOptionScreen uploadDownloadUIForm = part as UploadDownloadOptionScreen;
                    if (uploadDownloadUIForm != null)
                    {
                        string selectedOption = uploadDownloadUIForm.SelectedOption;
                        if (selectedOption == UPLOAD_AND_CONNECT)
                        {
                            SetActiveAction("SoMove::Device::ConnectToDevice");
                            args = new CancelEventArgs();
                            ActionCatalog.Execute("SoMove:\\Common\\ConnectUploadAction", WorkItem, null, args);
                        }
                        else if (selectedOption == DOWNLOAD_AND_CONNECT)
                        {
                            SetActiveAction("SoMove::Device::ConnectToDevice");
                            args = new CancelEventArgs();
                            ActionCatalog.Execute("SoMove:\\Common\\ConnectDownloadAction", WorkItem, null, args);
                        }
                    }
                    // The option screen is removed from the work item after each use, so the next
                    // connect request builds a fresh screen instead of finding the old one and
                    // skipping the dialog.
                    if (WorkItem.Items.Contains("UploadDownloadOption"))
                    {
                        WorkItem.Items.Remove(WorkItem.Items.Get("UploadDownloadOption"));
                        part = null;
                    }

                    // args is set only when the user picked upload or download. A cancelled
                    // connect action drops the link to the default connection point, and the
                    // command ends without switching to connected mode.
                    if (args != null && args.Cancel)
                    {
                        if (ProjectService.DefaultConnectionPoint != null && ProjectService.DefaultConnectionPoint.IsOnline)
                        {
                            ProjectService.DefaultConnectionPoint.DisConnect(true);
                        }
                        return;
                    }

                    // Any other selection, or a dialog closed without a choice, leaves args null.
                    // The node's online state alone then decides whether to switch to connected
                    // mode.
                    if (ProjectService.ActiveNode != null && ((IDeviceBase)ProjectService.ActiveNode).IsOnline)
                    {
                        ExecuteNullParamAction("SoMove:\\Common\\SwitchToConnectedModeAction");
                        return;
                    }
                }
                else //No Project
                {
                    SetActiveAction("SoMove:\\Common\\CreateProjectOnlineAction");

                    ExecuteNullParamAction("SoMove:\\Common\\CreateProjectOnlineAction");

                    // After the project is created online, the default-function view and connected
                    // mode apply only to devices that Utility.IsZallanexDevice recognises. Other
                    // device types stay in the state the create action left them in.
                    if (ProjectService.Project != null && ProjectService.ActiveNode != null && MelteRel.ApplicationBase.Common.Utility.IsZallanexDevice(((MelteRel.ApplicationBase.Interface.ProjectManagement.IDeviceBase)(ProjectService.ActiveNode)).DeviceTypeInformation.XmlDeviceTypeInfo))
                    {
                        ExecuteNullParamAction("DisplayDefaultFunctionAction");

                        if (((MelteRel.ApplicationBase.Interface.ProjectManagement.IDeviceBase)(ProjectService.ActiveNode)).IsOnline)
                        {
                            ExecuteNullParamAction("SoMove:\\Common\\SwitchToConnectedModeAction");
                        }
                    }
                }
            }
            finally
            {
                // The flag is cleared in finally, so an exception or an early return never leaves
                // the connect command locked out for good.
                isConnecting = false;
            }
        }

        /// <summary>
        /// Disconnect from device.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::Device::DisconnectFromDevice")]
        public void DisconnectFromDeviceCommandHandler(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ExecuteNullParamAction("SoMove:\\Common\\DisconnectAction");
        }

        /// <summary>
        /// Show download parameters dialog.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::Device::StoreValuesToDevice")]
        public void DownloadParameters(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            if (ProjectService.Project == null)
            {
                ExecuteNullParamAction("SoMoveLite:\\StoreToDeviceFromProjectAction");
                return;
            }
           
            try
            {
                SetActiveAction("SoMove::Device::StoreValuesToDevice");
                CancelEventArgs args = new CancelEventArgs();
                ActionCatalog.Execute("SoMove:\\Common\\ConnectDownloadAction", WorkItem, null, args);

                // Storing values is a one-shot operation. The DTM is taken offline first and the
                // gateway is disconnected after it, so the device is never left connected. The
                // IDTMProxy is disposed after each use.
                if (ProjectService.ActiveNode != null && ProjectService.ActiveNode.IsOnline)
                {
                    using (IDTMProxy proxy = ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        proxy.GoOffline(true);
                    }
                    // disconnect gateway along with end device
                    ProjectService.DefaultConnectionPoint.DisConnect(true);
                }
            }
            finally
            {
                // ActiveAction is reset in finally so that property providers do not go on
                // reporting the store action after it fails.
                SetActiveAction(string.Empty);
            }
        }

        /// <summary>
        /// Upload parameters.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("SoMove::Device::LoadValuesFromDevice")]
        public void UploadParameters(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            if (ProjectService.Project == null)
            {
                ExecuteNullParamAction("SoMoveLite:\\LoadFromDeviceCreateProjectAction");
                return;
            }
            
            // Uploading overwrites the project configuration. Answering No returns before any
            // connection is made, so nothing needs cleaning up.
            if (MessageService.Show(MelteRel.Application.Properties.Resources.Message_ConfigurationWillbeOverwritten, MelteRel.Application.Properties.Resources.Title_Upload, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }
            try
            {
                SetActiveAction("SoMove::Device::LoadValuesFromDevice");
                CancelEventArgs args = new CancelEventArgs();
                ActionCatalog.Execute("SoMove:\\Common\\ConnectUploadAction", WorkItem, null, args);
                // The success message appears only when the upload action was not cancelled. The
                // disconnect below runs in either case.
                if (args.Cancel == false)
                {
                    MessageService.Show(MelteRel.Application.Properties.Resources.Message_UploadSuccessful, MelteRel.Application.Properties.Resources.Title_Upload,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                if (ProjectService.ActiveNode != null && ProjectService.ActiveNode.IsOnline)
                {
                    using (IDTMProxy proxy = ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        proxy.GoOffline(true);
                    }
                    // disconnect gateway along with end device
                    ProjectService.DefaultConnectionPoint.DisConnect(true);
                }
            }
            finally
            {
                // ActiveAction is cleared in finally, the same as after a store.
                SetActiveAction(string.Empty);
            }
        }

        /// <summary>
        /// Identify physical device command handler.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        [CommandHandler("IdentifyPhysicalDevice")]
        public void IdentifyDeviceAction(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ActionCatalog.Execute("SoMoveLite:\\IdentifyPhysicalDeviceAction", WorkItem, null, null);
        }

        /// <summary>
        /// Import loader file command handler
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="e">Event argument.</param>
        [CommandHandler("SoMove::File::Loader::ImportLoaderFile")]
        public void ImportLoaderFile(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ActionCatalog.Execute("SoMoveLite:\\ImportAction", WorkItem);
        }

        /// <summary>
        /// Export loader file command handler
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="e">Event argument.</param>
        [CommandHandler("SoMove::File::Loader::ExportLoaderFile")]
        public void ExportLoaderFile(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ActionCatalog.Execute("SoMoveLite:\\ExportLoaderOrGraphicalDisplayTerminalFileAction", WorkItem);
        }

        /// <summary>
        /// Register project in PME.
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="e">Event argument.</param>
        [CommandHandler("Register")]
        public void Register(object sender, EventArgs e)
        {
            RefreshMainClientArea();
            ActionCatalog.Execute("SoMoveLite:\\RegisterAction", WorkItem, null, null);
        }

        /// <summary>
        /// Handle the device synch state notification and update the corresponding
        /// Menu items  status
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="e">Event argument.</param>
        [EventSubscription("DeviceSynchronizedChanged", ThreadOption.Background)]
        public void OnDeviceSynchronizedChanged(object sender, DeviceSyncEventArgs e)
        {           
            
            // The event arrives on a background thread, and the menu command states belong to the
            // UI. The update is therefore marshalled to the shell form with BeginInvoke, which
            // does not block the publisher.
            UpdateDeviceSyncState updateSyncField = new UpdateDeviceSyncState(UpdateMenuSyncStates);
            ShellForm shell = ShellService.GetShellHandle();
            if (shell.InvokeRequired)
            {
                shell.BeginInvoke(updateSyncField, new Object[] { e });
            }
            else
                UpdateMenuSyncStates(e);
        }
        /// <summary>
        /// isSync is compared only with "YES" and "NO". Any other value, including a different
        /// case, changes nothing. A null value throws on Equals.
        /// </summary>
        private void UpdateConnectedDevicesIfIPV6(string isSync)
        {
            if (isSync.Equals("YES"))
            {
                IPV6GatewayClient gw = WorkItem.Services.Get<IPV6GatewayClient>();
                if (gw != null && gw.State != CommunicationState.Faulted)
                {
                    // The active node's fieldbus address is registered together with this process
                    // id, so the gateway can tell which instance owns the connected device. A
                    // faulted WCF channel is skipped rather than used.
                    gw.SetConnectedDeviceAddres(ProjectService.ActiveNode.FieldBusAddress, Process.GetCurrentProcess().Id);
                }
            }
            else if (isSync.Equals("NO"))
            {

                IPV6GatewayClient gw = WorkItem.Services.Get<IPV6GatewayClient>();
                if (gw != null && gw.State != CommunicationState.Faulted)
                {
                    // On loss of sync the same address and process id pair is released. This
                    // mirrors the set call above.
                    gw.UnSetConnectedDeviceAddres(ProjectService.ActiveNode.FieldBusAddress, Process.GetCurrentProcess().Id);
                }
            }
        }
        /// <summary>
        /// Event handler Project Closed
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="args">Argument item object</param>
        [EventSubscription("Project.ProjectClosed")]
        public void OnProjectClosed(object sender, MelteRel.ApplicationBase.Interface.ProjectEventArgs args)
        {
            WorkItem.Commands["IdentifyPhysicalDevice"].Status = CommandStatus.Enabled;
        }

        /// <summary>
        /// Handle the project active or open event - disable the identify command
        /// and register the frame callback of each connection point
        /// </summary>
        /// <param name="sender">Object that called the event.</param>
        /// <param name="args">Argument item object</param>
        [EventSubscription("Project.ProjectOpen")]
        [EventSubscription("ProjectActive")]
        public void OnProjectActive(object sender, MelteRel.ApplicationBase.Interface.ProjectEventArgs args)
        {
            WorkItem.Commands["IdentifyPhysicalDevice"].Status = CommandStatus.Disabled;
            // This assumes a project exists when the event fires, and it opens each connection
            // point's DTM in turn. Only DTMs that implement ICetDtmCore are given the frame
            // callback.
            foreach (IConnectionPoint connectionPoint in ProjectService.Project.ConnectionPoints)
            {
                using (IDTMProxy device = connectionPoint.DTMListItem.OpenDTM())
                {
                    ICetDtmCore cetDTM = device.FDTDTM as ICetDtmCore;
                    // The injected property service doubles as the frame callback. If it does not
                    // implement ICetFrame, null is passed.
                    ICetFrame cetFrame = propertyService as ICetFrame;

                    if (cetDTM != null)
                    {
                        // A result of zero only skips to the next connection point. Non-zero
                        // results are not handled either.
                        if (cetDTM.SetFrameCallback(device.DTMID, cetFrame) == 0)
                        {
                            continue;
                        }
                    }
                }
            }
        }

        [EventSubscription("Devices.DeviceErrorOccurred", ThreadOption.Background)]
        public void DTMErrorOccurred(object sender, DeviceProgressEventArgs eventArgs)
        {
            if (ProjectService != null)
            {
                // Errors raised by the default connection point, such as the gateway, are ignored.
                // Only errors from the active device node are shown to the user. This line assumes
                // DefaultConnectionPoint is not null.
                if (ProjectService.DefaultConnectionPoint.Id == eventArgs.DeviceId)
                {
                    return;
                }
                if (ProjectService.ActiveNode != null && ProjectService.ActiveNode.Id == eventArgs.DeviceId)
                {
                    string dtmCaption = ProjectService.ActiveNode.DTMListItem.DTMDeviceTypeInfo.Name;

                    // The subscription runs on a background thread. The message box is shown
                    // through a synchronous Invoke on the shell, so that it is owned by the UI
                    // thread and the handler waits until it is closed.
                    if (ShellService.GetShellHandle().InvokeRequired)
                    {
                        ShellService.GetShellHandle().Invoke(new MethodInvoker(() =>
                        {
                            MessageService.Show(eventArgs.ProgressMessage, dtmCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        ));
                    }
                    else
                    {
                        MessageService.Show(eventArgs.ProgressMessage, dtmCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler for switching project when second instance
        /// </summary>
        /// <param name="sender">Source object</param>
        /// <param name="args">The filename to open</param>
        [EventSubscription("Project.ProjectOpenWithCurrentInstance", ThreadOption.Background)]
        public void OnProjectOpenInstance(object sender, Infrastructure.Interface.EventArgs<string> fileArgs)
        {
            if (ShellService.GetShellHandle().InvokeRequired)
            {
                // The call re-enters this same method on the UI thread through Invoke. The else
                // branch then does the actual work.
                OpenProjectDelegate openProjectDelegate = new OpenProjectDelegate(OnProjectOpenInstance);
                ShellService.GetShellHandle().Invoke(openProjectDelegate, new object[] { sender, fileArgs });
            }
            else
            {
                // This proceeds only when ShellService reports IsCurrentModalForm as true.
                // Otherwise the open request is dropped silently.
                if (ShellService.IsCurrentModalForm == false)
                {
                    return;
                }
                ShellService.GetShellHandle().Refresh();
                if (ProjectService.Project != null)
                {
                    MessageService.Show(MelteRel.Application.Properties.Resources.Message_ProjectAllreadyOpen, MelteRel.Application.Properties.Resources.Title_Dialog_OpenProject,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Only an existing file with a .psx extension, compared without regard to case, is
                // opened. Other paths are ignored without any message.
                if (fileArgs != null && File.Exists(fileArgs.Data) && ".psx".Equals(Path.GetExtension(fileArgs.Data), StringComparison.OrdinalIgnoreCase))
                {
                    ActionCatalog.Execute("SoMoveLite:\\OpenProjectLightModeAction", WorkItem, null, fileArgs.Data);
                }
            }
        }
        /// <summary>
        /// Execute Action whose argument is bool type and true in this scenario
        /// </summary>
        /// <param name="actionName"></param>
        private void ExecuteNullParamAction(string actionName)
        {
            // Every action routed through here receives true as its argument and null as its extra
            // data.
            ActionCatalog.Execute(actionName, WorkItem, true, null);
        }
        /// <summary>
        /// Update the Menu Items based on the Deice Sync state
        /// </summary>
        /// <param name="dtmStateInfo"></param>
        private void UpdateMenuSyncStates(DeviceSyncEventArgs dtmStateInfo)
        {
            try
            {
                // IPv6 gateway bookkeeping is best effort. Any exception, including a null
                // connection point or node, is swallowed so that the menu states below are still
                // updated.
                if (ProjectService.DefaultConnectionPoint.IsIPV6)
                {
                    UpdateConnectedDevicesIfIPV6(dtmStateInfo.IsSync);
                }
            }
            catch (Exception)
            {
                //Do not raise error
            }
            // While synchronised, every command that could replace or close the project, or change
            // the connection, is disabled. Save and SaveAs are left as they were.
            if (dtmStateInfo.IsSync.Equals("YES"))
            {
                WorkItem.Commands["SoMove::File::CloseProject"].Status = CommandStatus.Disabled;
                WorkItem.Commands["SoMove::File::OpenProject"].Status = CommandStatus.Disabled;
                WorkItem.Commands["SoMove::File::NewProject"].Status = CommandStatus.Disabled;
                WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = CommandStatus.Disabled;
                WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = CommandStatus.Disabled;
                
                WorkItem.Commands["ShowStartPage"].Status = CommandStatus.Disabled;
                WorkItem.Commands["EditMonoConnection"].Status = CommandStatus.Disabled;

            }
            else if (dtmStateInfo.IsSync.Equals("NO"))
            {
                WorkItem.Commands["SoMove::File::Save"].Status = CommandStatus.Enabled;
                WorkItem.Commands["SoMove::File::SaveAs"].Status = CommandStatus.Enabled;
                WorkItem.Commands["SoMove::File::CloseProject"].Status = CommandStatus.Enabled;
                WorkItem.Commands["SoMove::File::OpenProject"].Status = CommandStatus.Enabled;
                WorkItem.Commands["SoMove::File::NewProject"].Status = CommandStatus.Enabled;
                WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = CommandStatus.Enabled;
                // Export is enabled only when the database reports loader support, in either form,
                // for the active node's DTM ProgID. With no active node it stays disabled.
                bool exportEnabled = false;
                if (ProjectService.ActiveNode != null)
                {
                    exportEnabled = (PS3DBService.SupportsLoader(ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID)) || (PS3DBService.SupportsLoaderEx(ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID));
                }
                WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = (exportEnabled) ? CommandStatus.Enabled : CommandStatus.Disabled;
                WorkItem.Commands["ShowStartPage"].Status = CommandStatus.Enabled;                
                WorkItem.Commands["EditMonoConnection"].Status = CommandStatus.Enabled;
            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// To set the active action to get the action status through IPropertyProvider.
        /// </summary>
        /// <param name="actionName">action name</param>
        public virtual void SetActiveAction(string actionName)
        {
            // When no FDT context exists, or it has no property provider, the active action is
            // silently not recorded.
            if (ContextService.ContextExists("FDT"))
            {
                IContext context = ContextService.GetContext("FDT");
                if (context != null)
                {
                    IPropertyProvider provider = context.GetPropertyProvider();
                    if (provider != null)
                    {
                        provider.SetProperty("ActiveAction", actionName);
                    }
                }
            }
        }
      


        /// <summary>
        /// Refreshes the mainclient area control
        /// </summary>
        private void RefreshMainClientArea()
        {
            // ShellService is an optional dependency, so the refresh is skipped when it has not
            // been injected.
            if (ShellService != null)
            {
                ShellService.RefreshMainClientArea();
            }
        }
        #endregion
    }
}
