/*
 * Drives a connection-configuration view for a device project: it picks which bus connection point
 * (Modbus serial, Modbus TCP over IPv4 or IPv6, or CANopen) is the project default, runs a device
 * scan over that point's single communication channel, and pushes results and status to the view.
 * OnViewSet works out which protocols the catalog and the active node support and derives the
 * active drop type from the default connection point. TestConnection marks the matching connection
 * point as default and starts the scan through SetScanDeviceInformation. It then polls until
 * ScanResultHandler or CancelTest clears the shared scanInProgress flag. The class also answers
 * environment GUI callbacks from DTMs while registered through OnViewSet or SetEnvoirnment, until
 * Close or ResetEnvoirnment reverts them. It can also launch an elevated helper to start the IPv6
 * Windows service and save connection settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Interface.Services;
using MelteRel.Modbus.ExtensionTypes;
using MelteRel.Modbus.Properties;
using ServiceController;
using HelpNavigator = System.Windows.Forms.HelpNavigator;
using DialogResult = System.Windows.Forms.DialogResult;
using MelteRel.ApplicationBase.Common;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Modbus.ExtensionTypes;
using MelteRel.Modbus.Properties;
using ServiceController;
using ZallanexElectric.Cet.FrameDtm;
using AppBase = MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Acts as presenter for the configuration view and as the environment GUI callback for DTMs.
    /// Calls are expected on the UI thread, because the waits in TestConnection and CancelTest pump
    /// messages with Application.DoEvents while polling the shared scanInProgress flag.
    /// </summary>
    public class ConfigurationViewPresenter_WPF 
        : Presenter<IConfigurationView_WPF>, IEnvironmentGui
    {
        /// <summary>
        /// Event raised with the state of the running scan.
        /// </summary>
        [EventPublication("SoMoveLite:\\ScanProgress", PublicationScope.Global)]
        public event EventHandler<MelteRel.Infrastructure.Interface.EventArgs<string>> ScanProgress = delegate { };


        /// <summary>
        /// Holds the default connection point as it was when OnViewSet ran. Callers can replace it
        /// through the setter.
        /// </summary>
        public IConnectionPoint InitialConnectionPoint
        {
            get
            {
                return this.initialConnectionPoint;
            }
            set
            {
                this.initialConnectionPoint = value;
            }
        }

        /// <summary>
        /// Parameters read from a shadow copy of the IPv4 Modbus TCP DTM by
        /// SetConnectionSettingsXML.
        /// </summary>
        public DTMParameterXml ModbusTCPSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Parameters read from a shadow copy of the IPv6 Modbus TCP DTM by
        /// SetConnectionSettingsXML.
        /// </summary>
        public DTMParameterXml EthernetSettings
        {
            get;
            set;
        }

        /// <summary>
        /// When true, Events_DTMProgress rewrites the first dash-separated part of each progress
        /// message before showing it.
        /// </summary>
        public bool IsIPV6Selected
        {
            get;
            set;
        }

        /// <summary>
        /// Current drop type, starting at None. OnViewSet and the ActiveConnection setter update
        /// it, and TestConnection and EditSettings branch on it to choose a connection point and a
        /// DTM function.
        /// </summary>
        MonoDropType activeMonoDropType = MonoDropType.None;
        /// <summary>
        /// informs UI is scan is in progress.
        /// </summary>
        bool scanInProgress = false;
        /// <summary>
        /// Scan outcome, written by ScanResultHandler and CancelTest and reset to ConnectionNOK at
        /// the start of each TestConnection. Its value is pushed to the view once the wait loop
        /// ends.
        /// </summary>
        ConnectionStatus status = ConnectionStatus.ConnectionNOK;
        /// <summary>
        /// Channel used by the scan in progress. SetScanDeviceInformation sets it, CancelTest calls
        /// CancelScan on it, and TestConnection sets it back to null after the scan ends.
        /// </summary>
        ICommChannelProxy channel = null;
        IConnectionPoint initialConnectionPoint = null;
        private ApplicationBase.Interface.Services.ICatalogService catalogService;
        /// <summary>
        /// Reset to false by each TestConnection and set by ScanProgressHandler when an
        /// intermediate result succeeds. ScanResultHandler uses it to skip a second SetDeviceInfo
        /// call for non-CANopen points.
        /// </summary>
        private bool isMultiPointConnection;

        private const string IPV6ServiceName = "IPV6HelperHost";
        private const string SoMoveIPV6ServiceExecutor = "SoMoveIPV6ServiceExecutor.exe";
        /// <summary>
        /// Used twice in CheckAndStartService: passed to the helper process as its second argument
        /// and used as the wait in milliseconds (10000 ms, so 10 s) before the helper is killed.
        /// </summary>
        private const int ServiceStartTimeout = 10000;
        private const int ERROR_CANCELLED = 1223; // The operation was canceled by the user.
        /// <summary>
        /// Stays false until CheckAndStartService finds the service running or the helper exits
        /// with code 0. Any exception sets it back to false.
        /// </summary>
        private bool isServiceStarted = false;
        /// <summary>
        /// Starts the IPv6 helper service if it is installed but not running, by launching the
        /// helper executable with the "runas" verb so Windows asks for elevation. The helper
        /// receives the service name and timeout as arguments. If the service is not installed,
        /// neither flag changes except IsElevationSuccess, which is reset to true at the start.
        /// </summary>
        internal void CheckAndStartService()
        {
            // Assumes elevation succeeds until a Win32Exception says otherwise, so a stale false
            // from an earlier call does not survive.
            IsElevationSuccess = true;
            var ipv6WinService = new ServiceController.ServiceController(IPV6ServiceName);
            try
            {
                if (ipv6WinService.IsServiceAvailable())
                {
                    if (!ipv6WinService.IsServiceRunning())
                    {
                        // A relative executable name is resolved against the application base
                        // directory, not the current working directory.
                        string ipv6ServiceAssembly = GetAbsolutePath(SoMoveIPV6ServiceExecutor);
                        if (File.Exists(ipv6ServiceAssembly))
                        {
                            // For example, the arguments become "IPV6HelperHost 10000". The window
                            // settings keep the helper hidden while it runs.
                            var startInfo = new System.Diagnostics.ProcessStartInfo(ipv6ServiceAssembly, string.Format("{0} {1}", IPV6ServiceName, ServiceStartTimeout))
                            {
                                Verb = "runas"
                                ,
                                CreateNoWindow = true
                                ,
                                WindowStyle = ProcessWindowStyle.Hidden
                            };
                            var startService = Process.Start(startInfo);
                            // The helper gets at most ServiceStartTimeout milliseconds. If it is
                            // still running after that, it is killed, so it cannot report success.
                            if (!startService.WaitForExit(ServiceStartTimeout))
                            {
                                startService.Kill();
                            }

                            // Only a helper that has exited with code 0 marks the service as
                            // started. A non-zero exit code leaves isServiceStarted unchanged.
                            if (startService.HasExited)
                            {
                                if (startService.ExitCode == 0)
                                {
                                    isServiceStarted = true;
                                }
                            }
                        }
                        else
                        {
                            MessageService.Show(Resources.Message_ServiceNotFound
                                , Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            isServiceStarted = true;
                        }
                    }
                    else
                    {
                        // The service is already running, so no helper is launched.
                        isServiceStarted = true;
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                // Process.Start raises Win32Exception when elevation fails to launch the process.
                // Both flags are cleared so callers can tell an elevation failure from other
                // errors.
                isServiceStarted = false;
                IsElevationSuccess = false;
                if (win32Exception.NativeErrorCode == ERROR_CANCELLED)
                {
                    MessageService.Show(Resources.Message_ElevationUnsuccessful, Resources.Title_ElevationUnsuccessful, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    DisplayHandledExceptionDetails(win32Exception);
                }
            }
            catch (Exception ex)
            {
                isServiceStarted = false;
                DisplayHandledExceptionDetails(ex);
            }
            finally
            {
                // Releases the ServiceController handle on every path, including after an
                // exception.
                ipv6WinService.Dispose();
            }
        }

        /// <summary>
        /// Rooted paths are returned unchanged. Relative ones are prefixed with the AppDomain base
        /// directory, for example "tool.exe" becomes "&lt;base directory&gt;\tool.exe".
        /// </summary>
        private string GetAbsolutePath(string assemblyFile)
        {
            if (!Path.IsPathRooted(assemblyFile))
            {
                assemblyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile);
            }
            return assemblyFile;
        }

        /// <summary>
        /// Shows the exception's stack trace as the message body and its message as the title. A
        /// second box follows for the inner exception, and only one level of nesting is shown.
        /// </summary>
        private void DisplayHandledExceptionDetails(Exception ex)
        {
            MessageService.Show(ex.StackTrace, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);

            if (ex.InnerException != null)
            {
                MessageService.Show(ex.InnerException.StackTrace, ex.InnerException.Message);
            }
        }

        /// <summary>
        /// Help Service
        /// </summary>
        [ServiceDependency]
        public IHelpService HelpService
        {
            get;
            set;
        }

        #region IEnvironmentGui Members

        /// <summary>
        /// Returns the caption of a DTM window.
        /// </summary>
        /// <param name="dtmID">The guid of the DTM calling this callback</param>
        /// <param name="defaultCaption">The default caption</param>
        /// <param name="defaultCaptionIsApplicationID">If true then the
        /// defaultCaption argument contains the application defined string ID otherwise
        /// the defaultCaption contains the caption to be used as it is if it is suitable.</param>
        /// <returns></returns>
        public string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            // Returns the DTM id as the caption and ignores both the default caption and its flag.
            return dtmID;
        }

        /// <summary>
        /// Creates a FDT Dialog/Window
        /// <param name="dtmId"/>
        /// <param name="caption">the caption of the window</param>
        /// <param name="captionIsApplicationID">flag to indicate
        /// whether or not the caption is application info (e.g. name) or an ID.</param>        
        /// </summary>
        /// <param name="sizable">True - Sizing gabs and borders (if provided)is activated. False - the window is not resizable </param>
        /// <param name="callback">Used to handle OnActivate and OnClose events</param>
        /// <returns>DTMWindow</returns>
        public IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Each call adds a new DeviceView2 smart part under a unique id and hooks its
            // ViewClosed event, so closing the view tears down the shared settings host.
            DeviceView2 frmDeviceView = WorkItem.SmartParts.AddNew<DeviceView2>("DeviceView" + Helper.GenerateUniqueId("W"));
            frmDeviceView.Presenter.ViewClosed += new EventHandler(Presenter_ViewClosed);

            frmDeviceView.Presenter.CloseCallBack = callback;

            // One SettingsHost is shared across OpenDialog and OpenWindow, created lazily with the
            // shell window as owner. A call made while it exists reuses it and replaces its
            // presenter.
            if (settingsHost == null)
            {
                settingsHost = new SettingsHost((IWin32Window)ShellService.GetShellHandle());
            }
            // A fresh SettingsHostPresenter is wired to the host and the device view on each call
            // before the control is displayed.
            SettingsHostPresenter settingsHostPresenter = new SettingsHostPresenter();
            settingsHost.Presenter = settingsHostPresenter;
            settingsHostPresenter.ChildPresenter = frmDeviceView.Presenter;
            settingsHostPresenter.View = (ISettingsHost)settingsHost;
            settingsHostPresenter.DisplayControl(frmDeviceView);
            // The dialog path returns the host presenter, while OpenWindow returns the device
            // view's presenter.
            return settingsHostPresenter;
        }

        /// <summary>
        /// Open a window and nested dialogs possible
        /// </summary>
        /// <param name="dtmID">the guid of the DTm calling this</param>
        /// <param name="caption">the window caption to apply</param>
        /// <param name="captionIsApplicationID">flag to indicate whether or not the caption is application info (e.g. name) or an ID.</param>
        /// <param name="sizable">if true dimension changes are possible</param>
        /// <param name="callback">Used to handle OnActivate and OnClose events</param>
        /// <returns>IEnvironmentWindow</returns>
        public IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            DeviceView2 frmDeviceView = WorkItem.SmartParts.AddNew<DeviceView2>("DeviceView" + Helper.GenerateUniqueId("W"));
            frmDeviceView.Presenter.ViewClosed += new EventHandler(Presenter_ViewClosed);

            frmDeviceView.Presenter.CloseCallBack = callback;

            if (settingsHost == null)
            {
                settingsHost = new SettingsHost((IWin32Window)ShellService.GetShellHandle());
            }
            SettingsHostPresenter settingsHostPresenter = new SettingsHostPresenter();
            settingsHost.Presenter = settingsHostPresenter;
            settingsHostPresenter.ChildPresenter = frmDeviceView.Presenter;
            settingsHostPresenter.View = (ISettingsHost)settingsHost;
            settingsHostPresenter.DisplayControl(frmDeviceView);
            // Same setup as OpenDialog, but the device view's presenter is returned as the
            // IEnvironmentWindow.
            return frmDeviceView.Presenter;
        }

        public ResultMessageEnum ShowDialog(string dtmID, string text, string caption, MessageButtonsEnum buttons
                                                , MessageTypeEnum icon, DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext)
        {
            // Shows nothing. It answers at once: RMCancel when the buttons include Cancel,
            // otherwise RMNo.
            switch (buttons)
            {
                case MessageButtonsEnum.MBOKCancel:
                case MessageButtonsEnum.MBYesNoCancel:
                    return ResultMessageEnum.RMCancel;

                default:
                    return ResultMessageEnum.RMNo;
            }
        }

        /// <summary>
        /// Dispose the window Presenter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Presenter_ViewClosed(object sender, EventArgs e)
        {
            // Closes the shared settings host and clears the field, so the next OpenDialog or
            // OpenWindow creates a fresh host.
            if (settingsHost != null)
            {
                settingsHost.Close();
                settingsHost = null;
            }
        }
        #endregion

        /// <summary>
        /// Message Service.
        /// </summary>
        [ServiceDependency(Required = true)]
        public IMessageBoxService MessageService { get; set; }

        /// <summary>
        /// Project Service.
        /// </summary>
        [ServiceDependency(Required = true)]
        public IProjectService ProjectService { get; set; }

        [ServiceDependency(Required = true)]
        public IConnectionSettingsPersistanceService ConnSettingsPersistanceService { get; set; }

        /// <summary>
        /// A fresh project service injected for this presenter, used only to host the shadow
        /// project in SetConnectionSettingsXML.
        /// </summary>
        [CreateNew]
        public ProjectService TempProjectService { get; set; }

        /// <summary>
        /// Lazily created host shared by the DTM windows and dialogs. It is null whenever no host
        /// is open.
        /// </summary>
        private SettingsHost settingsHost;

        /// <summary>
        /// Set only through the write-only PropertyService property. AssignContext passes it to
        /// DTMs as their frame callback.
        /// </summary>
        private AppBase.Services.IPropertyService propertyService;
        /// <summary>
        /// Property Service. 
        /// </summary>
        [ServiceDependency]
        public AppBase.Services.IPropertyService PropertyService
        {
            set
            {
                propertyService = value;
            }
        }

        /// <summary>
        /// Shell Service
        /// </summary>
        [ServiceDependency(Required = true)]
        public IShellUIService ShellService { get; set; }

        /// <summary>
        /// Catalog Service
        /// </summary>
        [ServiceDependency]
        public ApplicationBase.Interface.Services.ICatalogService CatalogService
        {
            get
            {
                return catalogService;
            }
            set
            {
                catalogService = value;
            }
        }

        /// <summary>
        /// True if CAN is supported in the project.
        /// </summary>
        public bool SupportCAN
        {
            get;
            private set;
        }

        /// <summary>
        /// True if TCP is supported in the project.
        /// </summary>
        public bool SupportTCP
        {
            get;
            private set;
        }

        /// <summary>
        /// True if serial Modbus is supported in the project.
        /// </summary>
        public bool SupportModbusSerial
        {
            get;
            private set;
        }

        /// <summary>
        /// Protocol id for the next scan. TestConnection sets it by drop type, and
        /// SetScanDeviceInformation builds the ScanRequest from it.
        /// </summary>
        private string activeGuid;
        public string ActiveGuid
        {
            get
            {
                return activeGuid;
            }
            set
            {
                activeGuid = value;
            }
        }

        /// <summary>
        /// Get the collection of Devices found in the scan.
        /// </summary>
        public ScanIdentificationInfo[] ScanIdentificationInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Test the Connection according to the chane in the View.
        /// </summary>        
        public bool TestConnection()
        {
            #region localDeclarations
            // This local only feeds ActiveGuid. It is never read after the branch that sets it.
            string activeguid = string.Empty;
            // Resets the per-test state so a result from an earlier test cannot leak into this
            // one.
            isMultiPointConnection = false;
            status = ConnectionStatus.ConnectionNOK;
            #endregion

            #region declarations
            // Throws a ProjectException if the project has no default connection point before the
            // flags below are rewritten.
            GuardNotNull(ProjectService.DefaultConnectionPoint);

            // Lets pending UI work, such as the view's repaint, run before the blocking work
            // starts.
            Application.DoEvents();
            IConnectionPoint connPoint = null;
            #endregion

            // Bluetooth, None and RemoteGateway all scan over the serial DTM. Every connection
            // point named as the serial DTM becomes default and every other point is cleared. A
            // drop type with no branch leaves the flags and ActiveGuid unchanged.
            if(activeMonoDropType == MonoDropType.Bluetooth || activeMonoDropType == MonoDropType.None || activeMonoDropType == MonoDropType.RemoteGateway)
            {
                activeguid = "59629A40-285F-11DB-A98B-0800200C9A66";
                ActiveGuid = activeguid; 
                foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if (connectionPoint.Name == "Modbus Serial Communication DTM")
                        connectionPoint.IsDefault = true;
                    else
                        connectionPoint.IsDefault = false;
                }
            }
            else if (activeMonoDropType == MonoDropType.MBTCP)
            {
                // IPv4 Modbus TCP: only the TCP point with IsIPV6 false becomes default.
                activeguid = "59629A41-285F-11DB-A98B-0800200C9A66";
                ActiveGuid = activeguid;
                foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if ((connectionPoint.Name == "Modbus TCP Communication DTM") && (!connectionPoint.IsIPV6))
                      
                        connectionPoint.IsDefault = true;
                    else
                        connectionPoint.IsDefault = false;
                }
            }
            else if (activeMonoDropType == MonoDropType.Ethernet)
            {
                // Ethernet uses the same protocol id as MBTCP but selects the TCP point with
                // IsIPV6 true.
                activeguid = "59629A41-285F-11DB-A98B-0800200C9A66";
                ActiveGuid = activeguid;
                foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if ((connectionPoint.Name == "Modbus TCP Communication DTM") && (connectionPoint.IsIPV6))
                        connectionPoint.IsDefault = true;
                    else
                        connectionPoint.IsDefault = false;
                }
            }
            else if (activeMonoDropType == MonoDropType.Canopen)
            {
                // Uses the id that OnViewSet checks for CAN support and selects the CANopen point.
                activeguid = "5ACF9421-8950-4D76-845D-0DBA019A4944";
                ActiveGuid = activeguid;
                foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if (connectionPoint.Name == "CANopen CommunicationDTM")
                        connectionPoint.IsDefault = true;
                    else
                        connectionPoint.IsDefault = false;
                }
            }
            // Read only after the IsDefault flags above are rewritten.
            connPoint = ProjectService.DefaultConnectionPoint;
            // SetScanDeviceInformation sets scanInProgress before starting Scan and clears it
            // when Scan throws, so a failed start skips the wait loop below.
            bool scanStarted = SetScanDeviceInformation();

            // Enables UI operations in the view only when the selected point is the IPv6 one.
            View.UIOperationEnabled = connPoint.IsIPV6;
            
            #region Wait for scan to complete
            // Polls every 100 ms and pumps messages until ScanResultHandler or CancelTest clears
            // the flag. There is no timeout here.
            while (scanInProgress)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }
            #endregion

            // The point is disconnected after every test, whether or not the scan started.
            connPoint.DisConnect(true);
            View.UpdateConnectivityStatus(status);
            channel = null;
            // Reports whether the scan started, not whether devices were found. The found devices
            // and status reach the view through the handlers and the call above.
            return scanStarted;
        }

        /// <summary>
        /// Looks at the first connection point named as the serial DTM and returns true only when
        /// its device parameter "218" is exactly "-1". Every other value, an empty or missing
        /// value, or no serial point gives false. The loop stops at the first serial point either
        /// way.
        /// </summary>
        public bool IsAutoAdaptationChecked()
        {
            bool isAutoAdaptationChecked = false;
            foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
            {
                if (connectionPoint.Name == "Modbus Serial Communication DTM")
                {
                    string deviceParameter = ModbusHelper.GetDeviceParameter(connectionPoint, "218");
                    if (!string.IsNullOrEmpty(deviceParameter))
                    {
                        if (deviceParameter == "-1")
                        {
                            isAutoAdaptationChecked = true;
                            break;
                        }
                        else
                        {
                            isAutoAdaptationChecked = false;
                            break;
                        }
                    }
                    else
                    {
                        isAutoAdaptationChecked = false;
                        break;
                    }
                }
            }

            return isAutoAdaptationChecked;
        }

        /// <summary>
        /// Asks with a Yes/No warning box and returns true only for Yes.
        /// </summary>
        public bool ShowMessageOnAutoAdaptationChecked()
        {
            if (MessageService.Show(Resources.Message_ScanWithAutoAdaptaion, Resources.Title_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get updated Device Information from DTM and Update the view.
        /// </summary>
        public bool SetScanDeviceInformation()
        {
            // Clears the previous results, checks that the default point has exactly one
            // communication channel, and starts an asynchronous scan on it. Progress and final
            // results arrive through ScanProgressHandler and ScanResultHandler. Returns false,
            // after showing an error or updating the view, when no scan could be started.
            IConnectionPoint currConnectionPoint = ProjectService.DefaultConnectionPoint;
            // Cleared first so a failed or cancelled scan cannot leave an earlier scan's devices
            // in place.
            ScanIdentificationInfos = null;

            // A point without channels cannot be scanned. The error box is shown and
            // scanInProgress is left untouched.
            if (!(currConnectionPoint.HasChannels))
            {
                MessageService.Show(Resources.Message_NoChannels, Resources.Title_Communication, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            ICommChannelProxyList channelList = currConnectionPoint.GetCommunicationChannels();
            // More than one channel is refused because the scan needs one unambiguous channel to
            // use.
            if (channelList.Count() > 1)
            {
                MessageService.Show(Resources.Message_MultipleChannels, Resources.Title_Communication, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            // Kept in the field so CancelTest can cancel this scan later.
            channel = channelList[0];

            ScanRequest scanRequest = new ScanRequest(activeGuid);
            // The wait cursor is set for the Scan call and restored in the finally block, even
            // when Scan throws.
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            // Set before Scan starts, so a result callback raised before Scan returns clears it
            // for good.
            scanInProgress = true;
            try
            {
                // Passes two handlers: ScanProgressHandler for intermediate results and
                // ScanResultHandler for the final one. Only the final handler clears
                // scanInProgress.
                channel.Scan(scanRequest, new DTMScanResultHandler(ScanProgressHandler), new DTMScanResultHandler(ScanResultHandler));
            }
            catch (DTMOnlineRequestException)
            {
                //is in online mode or runmode
                HelpService.DisplayMessageBoxWithHelp(Resources.Message_Scan_Unsuccessful, Resources.Title_Scan_Unsuccessful, MessageBoxButtons.OK,
                                                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, HelpNavigator.TopicId, "3042");
                // Help topic "3042" is opened from the error box. Clearing the flag and marking
                // the connection NOK matches the generic failure path below.
                scanInProgress = false;
                View.UpdateConnectivityStatus(ConnectionStatus.ConnectionNOK);
                return false;
            }
            catch (Exception)
            {
                scanInProgress = false;
                View.UpdateConnectivityStatus(ConnectionStatus.ConnectionNOK);
                return false;
            }
            finally
            {
                Cursor.Current = currentCursor;
                Application.DoEvents();
            }
            // Only means the request was accepted. The outcome is decided later by
            // ScanResultHandler.
            return true;
        }
        /// <summary>
        /// Raises the global ScanProgress publication with the result state text for every non-null
        /// intermediate result. On success it shows the devices found so far and records that the
        /// view already has them, through isMultiPointConnection.
        /// </summary>
        private void ScanProgressHandler(Object sender, string dtmID, ScanResult result)
        {
            if (result != null)
            {
                // The event is initialised with an empty delegate, so raising it needs no null
                // check.
                ScanProgress(this, new EventArgs<string>(result.ResultState.ToString()));
                if (result.ResultState == ScanResult.resultStateEnum.success)
                {
                    ScanIdentificationInfos = result.ScanIdentificationInfos;
                    View.SetDeviceInfo(ScanIdentificationInfos, null);
                    isMultiPointConnection = true;
                }
            }
        }

        /// <summary>
        /// With no active node, the last connection point named as the TCP DTM is used, because the
        /// loop does not stop at the first match. It is null if none exists. With an active node,
        /// the project's default point is used.
        /// </summary>
        public DialogResult ShowCommSettingsDailog()
        {
            IConnectionPoint currentConnectionPoint = null;
            if (ProjectService.ActiveNode == null)
            {
                foreach (MelteRel.ApplicationBase.Interface.ProjectManagement.IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if (connectionPoint.Name == "Modbus TCP Communication DTM")
                        currentConnectionPoint = connectionPoint;
                }
            }
            else
            {
                currentConnectionPoint = ProjectService.DefaultConnectionPoint;
            }
            return View.ShowCommSettingsDialog(currentConnectionPoint);
        }

        /// <summary>
        /// Starts IPv6 discovery through the view, cast to IServiceProxy, at most once. The started
        /// flag is stored on the view, so later calls only return it. The cast throws
        /// InvalidCastException if the view does not implement IServiceProxy.
        /// </summary>
        public bool StartIpv6Discovery()
        {
            Stopwatch stopWatch = Stopwatch.StartNew();

            if (!((IServiceProxy)View).IsServiceStarted)
            {
                ((IServiceProxy)View).IsServiceStarted = ((IServiceProxy)View).StartIpv6Discovery();
            }

            stopWatch.Stop();

            return ((IServiceProxy)View).IsServiceStarted;
        }

        /// <summary>
        /// Final scan callback. Fail and cancel mark the connection NOK. Success marks it OK only
        /// when at least one device was identified. The view's status is updated only on the
        /// success path, and any result, including null, clears scanInProgress to end the wait in
        /// TestConnection.
        /// </summary>
        private void ScanResultHandler(Object sender, string dtmID, ScanResult result)
        {
            if (result != null)
            {
                switch (result.ResultState)
                {
                    case ScanResult.resultStateEnum.fail:
                        {
                            status = ConnectionStatus.ConnectionNOK;
                            break;
                        }
                    case ScanResult.resultStateEnum.cancel:
                        {
                            status = ConnectionStatus.ConnectionNOK;
                            break;
                        }
                    case ScanResult.resultStateEnum.success:
                        {
                            if (result.ScanIdentificationInfos != null &&
                                result.ScanIdentificationInfos.Length != 0)
                            {
                                ScanIdentificationInfos = result.ScanIdentificationInfos;
                                if (ProjectService.DefaultConnectionPoint != null)
                                {
                                    // Devices are pushed again unless ScanProgressHandler already
                                    // showed them. CANopen points always get the final list.
                                    if (!isMultiPointConnection
                                        || ProjectService.DefaultConnectionPoint.DeviceTypeInformation.Name ==
                                           "CANopen CommunicationDTM")
                                    {
                                        View.SetDeviceInfo(ScanIdentificationInfos, null);
                                    }
                                }
                                // Runs whenever the success result carries devices, even if
                                // SetDeviceInfo was skipped above.
                                View.SetDeviceSelection();
                                status = ConnectionStatus.ConnectionOK;
                            }
                            else
                            {
                                status = ConnectionStatus.ConnectionNOK;
                            }
                            View.UpdateConnectivityStatus(status);
                            break;
                        }
                }
            }
            // Runs last for every result, so the polling loops in TestConnection and CancelTest
            // stop only after status is final.
            scanInProgress = false;
        }

        /// <summary>
        /// Sets up the view once it is attached. It hooks closing of modal windows to cancel scans,
        /// and it disables the view and stops early when the active node is online. Otherwise it
        /// computes protocol support, makes sure a default connection point exists and derives the
        /// drop type from it. Last, it subscribes to DTM progress and registers this presenter as
        /// the environment GUI callback.
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();

            // A scan still running when a modal smart part closes is cancelled by
            // ws_SmartPartClosing.
            var managedWindow = WorkItem.Workspaces["ModalWindows"];
            if (managedWindow != null)
            {
                managedWindow.SmartPartClosing += ws_SmartPartClosing;
            }

            // For an online node the method returns before the support checks, the progress
            // subscription and the callback registration, so none of them happen.
            if (ProjectService.ActiveNode != null)
                if (ProjectService.ActiveNode.IsOnline)
                {
                    View.Enabled = false;
                    return;
                }
            View.Enabled = true;
            #region CheckSupport

            //check if CAN is supported
            BusProtocolInfo busProtocolInfo = new BusProtocolInfo("5ACF9421-8950-4D76-845D-0DBA019A4944", null);
            // Each of the three protocol checks follows the same rule. Support is false if the
            // catalog has no device type for the protocol id. It is true in the transient project
            // or when there is no active node. Otherwise it is true only if the node's required
            // protocols contain the id, compared case-insensitively.
            DeviceTypeInfo[] devices = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);

            if (devices == null || devices.Length == 0)
                SupportCAN = false;
            else if (ProjectService.ActiveProject != ProjectService.TransientProject)
            {
                if (ProjectService.ActiveNode != null)
                {
                    // For example, a node whose required protocols list only the serial id gets
                    // SupportCAN false here and SupportModbusSerial true below.
                    SupportCAN = Array.Exists(ProjectService.ActiveNode.DeviceTypeInformation.RequiredProtocols, protoInfo => (string.Compare(protoInfo.FdtUUID, "5ACF9421-8950-4D76-845D-0DBA019A4944", true) == 0));
                }
                else
                {
                    SupportCAN = true;
                }
            }
            else
                SupportCAN = true;

            //check if TCP is supported
            busProtocolInfo = new BusProtocolInfo("59629A41-285F-11DB-A98B-0800200C9A66", null);
            devices = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);
            if (devices == null || devices.Length == 0)
                SupportTCP = false;
            else if (ProjectService.ActiveProject != ProjectService.TransientProject)
            {
                if (ProjectService.ActiveNode != null)
                {
                    SupportTCP = Array.Exists(ProjectService.ActiveNode.DeviceTypeInformation.RequiredProtocols, protoInfo => (string.Compare(protoInfo.FdtUUID, "59629A41-285F-11DB-A98B-0800200C9A66", true) == 0));
                }
                else
                {
                    SupportTCP = true;
                }
            }
            else
                SupportTCP = true;

            //check if Serial modbus is supported
            busProtocolInfo = new BusProtocolInfo("59629A40-285F-11DB-A98B-0800200C9A66", null);
            devices = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);
            if (devices == null || devices.Length == 0)
                SupportModbusSerial = false;
            else if (ProjectService.ActiveProject != ProjectService.TransientProject)
            {
                if (ProjectService.ActiveNode != null)
                {
                    SupportModbusSerial = Array.Exists(ProjectService.ActiveNode.DeviceTypeInformation.RequiredProtocols, protoInfo => (string.Compare(protoInfo.FdtUUID, "59629A40-285F-11DB-A98B-0800200C9A66", true) == 0));
                }
                else
                {
                    SupportModbusSerial = true;
                }
            }
            else
                SupportModbusSerial = true;
            #endregion



            // With no default yet, every point named as the serial DTM is marked default so the
            // checks below have a point to read.
            if (ProjectService.DefaultConnectionPoint == null)
            {
                foreach (IConnectionPoint connPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    if (connPoint.Name == "Modbus Serial Communication DTM")
                        connPoint.IsDefault = true;
                }
            }

            // The mode is read from the point's device type name here, while TestConnection and
            // ActiveConnection match on the connection point's own Name.
            if (ProjectService.DefaultConnectionPoint != null)
            {
                if (ProjectService.DefaultConnectionPoint.DeviceTypeInformation.Name == "Modbus TCP Communication DTM")
                {
                    if (!ProjectService.DefaultConnectionPoint.IsIPV6)
                    {
                        activeMonoDropType = MonoDropType.MBTCP;
                    }
                    else
                    {
                        activeMonoDropType = MonoDropType.Ethernet;
                    }
                }
                else if (ProjectService.DefaultConnectionPoint.DeviceTypeInformation.Name == "CANopen CommunicationDTM")
                    activeMonoDropType = MonoDropType.Canopen;
                else
                {
                    // For the serial DTM, the mode is read from the point's stored settings rather
                    // than from its type.
                    activeMonoDropType = ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint);
                }
                // Captures the default point as it was when the view opened.
                initialConnectionPoint = ProjectService.DefaultConnectionPoint;
            }

            #region CommonForAllFunctions
            // Close removes this same handler, so the subscription lasts as long as the view.
            if (ProjectService != null && ProjectService.ActiveProject != null)
                ProjectService.ActiveProject.ProjectInternal.DTMs.Events.DTMProgress += new DTMProgressEventHandler(Events_DTMProgress);
            // GuardNotNull throws a ProjectException if the environment is not an
            // EnvironmentCallBack. Otherwise this presenter receives the DTM GUI callbacks until
            // Close reverts them.
            EnvironmentCallBack environCallBack = ProjectService.Environment as EnvironmentCallBack;
            GuardNotNull(environCallBack);
            if (environCallBack != null)
                environCallBack.SetEnviromentGUICallback((IEnvironmentGui)this);

            #endregion
        }

        /// <summary>
        /// Cancel any running scan on closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ws_SmartPartClosing(object sender, WorkspaceCancelEventArgs e)
        {
            // Cancels the scan only while one is running. The close itself is never vetoed.
            if (scanInProgress)
            {
                CancelTest();
            }
        }

        /// <summary>
        /// Shows DTM progress as a percentage and a message, so progress 40 displays as "40%".
        /// </summary>
        void Events_DTMProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            string parsedMessage = string.Empty;
            if (IsIPV6Selected)
            {
                if (message.Contains("-"))
                {
                    // For example, "A-B-C" splits into three parts and displays as the discovery
                    // text followed by " - B". Parts after the second are dropped. A message
                    // without a dash is shown unchanged.
                    var splitMessage = message.Split(new char[] { '-' });
                    splitMessage[0] = Resources.Message_DeviceDiscovery; //change the TCP message to Device discovery....IPv6.
                    parsedMessage = string.Format("{0} - {1}", splitMessage[0], splitMessage[1]);
                }
                else parsedMessage = message;
                View.ShowScanProgress(progress + "%", parsedMessage);
            }
            else View.ShowScanProgress(progress + "%", message);
        }

        /// <summary>
        /// Persists the default, protocol-specific and additional connection settings through the
        /// persistence service, then refreshes the TCP settings properties. This only happens when
        /// the default point's DTM is in the created-but-not-shown state. Other states do nothing.
        /// </summary>
        public void SaveEditConnectionSettings()
        {
            try
            {
                if (ProjectService.DefaultConnectionPoint != null)
                {
                    if (ProjectService.DefaultConnectionPoint.DTMListItem.DTMState == OEMFDTContainer.Runtime.DTMStateEnum.DTMStateCreatedButNotShown)
                    {
                        ConnSettingsPersistanceService.PersistDefaultConnectionSettings();
                        ConnSettingsPersistanceService.PersistProtocolSepcificSettings();
                        ConnSettingsPersistanceService.PersistAdditionalConnectionSettings();

                        SetConnectionSettingsXML();
                    }
                }
            }
            catch (DTMException exDTM)
            {
                // Only DTMException is logged and swallowed. Any other exception reaches the
                // caller.
                Utility.LogException("EditMonoDropConnectionAction", exDTM);
            }
        }

        /// <summary>
        /// Exports the default point's DTM with project-specific data and imports the copy into a
        /// shadow project. It then reads the copy's parameters into EthernetSettings or
        /// ModbusTCPSettings depending on IsIPV6. For a non-TCP point neither property changes.
        /// </summary>
        private void SetConnectionSettingsXML()
        {
            IConnectionPoint connectionPointUnderTest = ProjectService.DefaultConnectionPoint;
            DTMImportExportData dtmImportExportData = ProjectService.ActiveProject.ProjectInternal.DTMs.ExportDTM(connectionPointUnderTest.DTMListItem.DTMID, ExportType.projectSpecific);
            // The shadow project must exist before ImportDTM on
            // TempProjectService.TransientProject is called.
            TempProjectService.CreateShadowProject();
            // The imported DTM proxy is disposed when the using block ends, before the shadow
            // project is closed.
            using (IDTMProxy dtmProxy = TempProjectService.TransientProject.ProjectInternal.DTMs.ImportDTM(dtmImportExportData).OpenDTM())
            {
                if (connectionPointUnderTest.Name == "Modbus TCP Communication DTM")
                {
                    if (connectionPointUnderTest.IsIPV6)
                    {
                        EthernetSettings = dtmProxy.DTMParameters;
                    }
                    else
                    {
                        ModbusTCPSettings = dtmProxy.DTMParameters;
                    }
                }
            }

            TempProjectService.CloseShadowProject();
        }

        /// <summary>
        /// Serialize and save in a file once the OK/Cancel button is closed for Modbus and CAN protocols.
        /// </summary>
        private void PersistProtocolSepcificSettings()
        {
            // Writes the exported DTM XML to a file named after the connection point:
            // ModbusSerial.xml for serial, Ethernet.xml or ModbusTCP.xml for TCP depending on
            // IsIPV6, and CanOpen.xml for CANopen. Each name is combined with the program data
            // folder.
            string commonAppdataFolderPath = Utility.ProgramDataDirectory;
            string writeIntoFileName = string.Empty;
            IConnectionPoint connectionPointUnderTest = ProjectService.DefaultConnectionPoint;
            DTMImportExportData dtmImportExportData = ProjectService.ActiveProject.ProjectInternal.DTMs.ExportDTM(connectionPointUnderTest.DTMListItem.DTMID, ExportType.projectSpecific);

            if (connectionPointUnderTest.Name == "Modbus Serial Communication DTM" && string.IsNullOrEmpty(commonAppdataFolderPath) == false)
            {
                writeIntoFileName = Path.Combine(commonAppdataFolderPath, "ModbusSerial.xml");
            }

            if (connectionPointUnderTest.Name == "Modbus TCP Communication DTM" && string.IsNullOrEmpty(commonAppdataFolderPath) == false)
            {
                if (connectionPointUnderTest.IsIPV6)
                {
                    writeIntoFileName = Path.Combine(commonAppdataFolderPath, "Ethernet.xml");
                }
                else
                {
                    writeIntoFileName = Path.Combine(commonAppdataFolderPath, "ModbusTCP.xml");
                }
            }

            if (connectionPointUnderTest.Name == "CANopen CommunicationDTM" && string.IsNullOrEmpty(commonAppdataFolderPath) == false)
            {
                writeIntoFileName = Path.Combine(commonAppdataFolderPath, "CanOpen.xml");
            }
            // File.WriteAllText replaces any existing file with the same name.
            File.WriteAllText(writeIntoFileName, dtmImportExportData.ExportToXML());
        }

        /// <summary>
        /// Serialize and save in a file once the OK/Cancel button is closed for Additional Connection Settings.
        /// </summary>
        private void PersistAdditionalConnectionSettings()
        {
            // Records whether the default TCP point uses IPv6. For non-TCP points IsIpv6 keeps the
            // value the new ExtDtmImportExportData starts with.
            string commonAppdataFolderPath = Utility.ProgramDataDirectory;
            ExtDtmImportExportData dtmImportExportData = new ExtDtmImportExportData();

            if (string.IsNullOrEmpty(commonAppdataFolderPath) == false)
            {
                if (ProjectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")
                {
                    if (ProjectService.DefaultConnectionPoint.IsIPV6)
                    {
                        dtmImportExportData.IsIpv6 = true;
                    }
                    else
                    {
                        dtmImportExportData.IsIpv6 = false;
                    }
                }

                // FileMode.Create overwrites the previous file. Its content is BinaryFormatter
                // output despite the .xml name, so it has to be read back with BinaryFormatter.
                using (Stream openFile = System.IO.File.Open(Path.Combine(commonAppdataFolderPath, "AdditionalConnectionSettings.xml"), FileMode.Create))
                {
                    BinaryFormatter objSerializeBinary = new BinaryFormatter();
                    objSerializeBinary.Serialize(openFile, dtmImportExportData);
                }
            }
        }

        /// <summary>
        /// Serialize and save in a file once the OK/Cancel button is closed for Bus Communication DTMs
        /// </summary>
        private void PersistDefaultConnectionSettings()
        {
            // The DTM export runs even when the program data folder is empty. In that case nothing
            // is written.
            string commonAppdataFolderPath = Utility.ProgramDataDirectory;
            DTMImportExportData dtmImportExportData = ProjectService.ActiveProject.ProjectInternal.DTMs.ExportDTM(ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, ExportType.projectSpecific);
            if (string.IsNullOrEmpty(commonAppdataFolderPath) == false)
            {
                File.WriteAllText(Path.Combine(commonAppdataFolderPath, "DefaultConnectSettings.xml"), dtmImportExportData.ExportToXML());
            }
        }

        /// <summary>
        /// Opens the settings editor by running a DTM function chosen by drop type. Without an
        /// active node, the function runs on every connection point of the matching name. With a
        /// node, it runs only on the default point. Ethernet and any other drop type without a
        /// branch do nothing.
        /// </summary>
        public void EditSettings()
        {
            // None, RemoteGateway and MBTCP all run function "10001". Bluetooth and CANopen use
            // their own module constants.
            if (activeMonoDropType == MonoDropType.None)
            {
                if (ProjectService.ActiveNode == null)
                {
                    foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connectionPoint.Name == "Modbus Serial Communication DTM")
                            connectionPoint.ExecuteFunction("10001", true);
                    }
                }
                else
                {
                    ProjectService.DefaultConnectionPoint.ExecuteFunction("10001", true);
                }

            }
            else if (activeMonoDropType == MonoDropType.Bluetooth)
            {
                // Bluetooth uses the serial DTM with the custom Bluetooth function instead of
                // "10001".
                if (ProjectService.ActiveNode == null)
                {
                    foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connectionPoint.Name == "Modbus Serial Communication DTM")
                            connectionPoint.ExecuteFunction(ModuleConstants.CUSTOM_MODBUS_FUNC_BLUETOOTH, true);
                    }
                }
                else
                {
                    ProjectService.DefaultConnectionPoint.ExecuteFunction(ModuleConstants.CUSTOM_MODBUS_FUNC_BLUETOOTH, true);
                }

            }
            else if (activeMonoDropType == MonoDropType.RemoteGateway)
            {
                if (ProjectService.ActiveNode == null)
                {
                    foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connectionPoint.Name == "Modbus Serial Communication DTM")
                            connectionPoint.ExecuteFunction("10001", true);
                    }
                }
                else
                {
                    ProjectService.DefaultConnectionPoint.ExecuteFunction("10001", true);
                }

            }
            else if (activeMonoDropType == MonoDropType.MBTCP)
            {
                if (ProjectService.ActiveNode == null)
                {
                    foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connectionPoint.Name == "Modbus TCP Communication DTM")
                            connectionPoint.ExecuteFunction("10001", true);
                    }
                }
                else
                {
                    ProjectService.DefaultConnectionPoint.ExecuteFunction("10001", true);
                }

            }
            else if (activeMonoDropType == MonoDropType.Canopen)
            {
                if (ProjectService.ActiveNode == null)
                {
                    foreach (IConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connectionPoint.Name == "CANopen CommunicationDTM")
                            connectionPoint.ExecuteFunction(ModuleConstants.CUSTOM_CANOPEN_FUNC, true);
                    }
                }
                else
                {
                    ProjectService.DefaultConnectionPoint.ExecuteFunction(ModuleConstants.CUSTOM_CANOPEN_FUNC, true);
                }
            }
        }
        /// <summary>
        /// Cancel for the UI.
        /// </summary>
        public void CancelTest()
        {
            // Asks the channel to cancel and waits up to 3 s, polling every 100 ms, for
            // ScanResultHandler to clear scanInProgress. Afterwards the flag is cleared and status
            // becomes Cancelled whatever happened.
            try
            {
                // Set first so the state is already Cancelling while the cancel request is in
                // flight.
                status = ConnectionStatus.Cancelling;
                channel.CancelScan();

                DateTime startTime = DateTime.Now;

                // The loop also ends early once the final callback arrives.
                while (scanInProgress)
                {
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();

                    //No response within 3 seconds in cancelling the operation
                    if (DateTime.Now - startTime > new TimeSpan(0, 0, 3))
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Forced here so TestConnection's unbounded wait ends even if no final callback came
            // within 3 s or CancelScan threw. When channel is null, the call throws and the empty
            // catch absorbs it.
            scanInProgress = false;
            status = ConnectionStatus.Cancelled;
        }

        /// <summary>
        /// The getter returns the cached drop type. The setter applies a new one to the default
        /// connection point and saves the resulting drop type through ModbusHelper.
        /// </summary>
        public MonoDropType ActiveConnection
        {
            get
            {
                return activeMonoDropType;
            }
            set
            {
                // As in OnViewSet, a missing default is replaced by marking every serial-named
                // point as default.
                if (ProjectService != null && ProjectService.DefaultConnectionPoint == null)
                {
                    foreach (IConnectionPoint connPoint in ProjectService.ActiveProject.ConnectionPoints)
                    {
                        if (connPoint.Name == "Modbus Serial Communication DTM")
                            connPoint.IsDefault = true;
                    }
                }
                if (ProjectService != null && ProjectService.DefaultConnectionPoint != null)
                {
                    if (ProjectService.DefaultConnectionPoint.Name == "Modbus Serial Communication DTM")
                    {
                        //Hack.. Looks like DTMInternal cannot be re-used.. Hence Guard Against Multiple Instantiations.
                        if (!ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint).Equals(value))
                        {
                            // If the serial point rejects the new mode, the setter returns before
                            // updating the field or saving.
                            if (!ModbusHelper.SetCommunicationMode(ProjectService.DefaultConnectionPoint, value))
                                return;
                        }
                        activeMonoDropType = value;
                    }
                    else if (ProjectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")
                    {
                        // For TCP and CANopen points the value passed in is ignored, and the drop
                        // type follows the point's IsIPV6 flag or its type.
                        if (!ProjectService.DefaultConnectionPoint.IsIPV6)
                        {
                            activeMonoDropType = MonoDropType.MBTCP;
                        }
                        else
                        {
                            activeMonoDropType = MonoDropType.Ethernet;
                        }
                    }
                    else if (ProjectService.DefaultConnectionPoint.Name == "CANopen CommunicationDTM")
                        activeMonoDropType = MonoDropType.Canopen;
                }
                // Saves whichever drop type is now cached, even when ProjectService is null and
                // nothing above ran.
                ModbusHelper.SaveActiveMonoDropType(activeMonoDropType);
            }
        }
        /// <summary>
        /// Result of the last CheckAndStartService call. It is read-only outside this class.
        /// </summary>
        public bool IsServiceStarted
        {
            get
            {
                return isServiceStarted;
            }
        }

        /// <summary>
        /// False only after CheckAndStartService caught a Win32Exception. Each call resets it to
        /// true first.
        /// </summary>
        public bool IsElevationSuccess
        {
            get;
            private set;
        }

        /// <summary>
        /// Undoes OnViewSet. It removes the progress handler (delegate equality lets a new delegate
        /// to the same method unsubscribe), clears and closes the view, then reverts the
        /// environment callback.
        /// </summary>
        public void Close()
        {
            if (ProjectService.ActiveProject != null)
                ProjectService.ActiveProject.ProjectInternal.DTMs.Events.DTMProgress -= new DTMProgressEventHandler(Events_DTMProgress);
            View.ClearControls();
            CloseView();
            // Throws a ProjectException if the environment is not an EnvironmentCallBack, which
            // happens after the view has already been closed.
            EnvironmentCallBack environCallBack = ProjectService.Environment as EnvironmentCallBack;
            GuardNotNull(environCallBack);
            if (environCallBack != null)
                environCallBack.RevertToDefaultCallback();
        }

        /// <summary>
        /// If the Object is null then log an application exception.
        /// </summary>
        /// <param name="obj">the object to be test for null against</param>       
        public void GuardNotNull(object obj)
        {
            // Throws a ProjectException for null. Nothing is logged here.
            if (obj == null)
                throw new ProjectException("Object cannot be Null");
        }

        /// <summary>
        /// Annotating the Frame
        /// </summary>
        /// <param name="connectionPoint">Connection Point to be annotated.</param>
        public void AssignContext(IConnectionPoint connectionPoint)
        {
            // Opens the point's DTM and, when it implements ICetDtmCore, gives it the property
            // service as its frame callback. A null point or DTM list item, or another DTM type,
            // does nothing. The proxy is disposed afterwards.
            if (connectionPoint != null)
            {
                if (connectionPoint.DTMListItem != null)
                {
                    using (IDTMProxy dtmProxy = connectionPoint.DTMListItem.OpenDTM())
                    {
                        var cetDtmCore = dtmProxy.FDTDTM as ICetDtmCore;
                        // A property service that is not an ICetFrame gives null here, and that
                        // null is passed on.
                        var frame = propertyService as ICetFrame;
                        if (cetDtmCore != null)
                        {
                            cetDtmCore.SetFrameCallback(dtmProxy.DTMID, frame);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers this presenter as the DTM environment GUI callback, as OnViewSet does. It
        /// throws if the environment is not an EnvironmentCallBack.
        /// </summary>
        public void SetEnvoirnment()
        {
            EnvironmentCallBack environCallBack = ProjectService.Environment as EnvironmentCallBack;
            GuardNotNull(environCallBack);
            if (environCallBack != null)
                environCallBack.SetEnviromentGUICallback((IEnvironmentGui)this);
        }

        /// <summary>
        /// Reverts the environment to its default callback, as Close does, but leaves the view
        /// open.
        /// </summary>
        public void ResetEnvoirnment()
        {
            EnvironmentCallBack environCallBack = ProjectService.Environment as EnvironmentCallBack;
            GuardNotNull(environCallBack);
            if (environCallBack != null)
                environCallBack.RevertToDefaultCallback();
        }

        /// <summary>
        /// Show the DTM choose if no catalog device matches provided one.
        /// </summary>
        /// <returns></returns>
        internal DeviceTypeInfo MatchDeviceToDtm()
        {
            #region LocalDeclarations

            // Stays null when the list is already present, when the ModalWindows workspace is
            // missing, or when no DTM is selected.
            DeviceTypeInfo dsPlusDTM = null;

            #endregion

            #region Declarations

            var workspace = WorkItem.Workspaces["ModalWindows"];
            var installedDtmList = WorkItem.SmartParts.Get<InstalledDtmList>("InstalledDtmList");
            // A new list is created and shown only when none is registered under
            // "InstalledDtmList". If one already exists, the method returns null without showing
            // anything.
            if (installedDtmList == null)
            {
                installedDtmList = WorkItem.SmartParts.AddNew(typeof(InstalledDtmList), "InstalledDtmList") as InstalledDtmList;

                if (installedDtmList != null && workspace != null)
                {
                    workspace.Show(installedDtmList, ((ISmartPartInfoProvider)installedDtmList).GetSmartPartInfo(typeof(InstalledDtmList)));
                    // SelectedDtm is read right after Show returns, and the list is then closed.
                    dsPlusDTM = installedDtmList.SelectedDtm;
                    if (workspace.SmartParts.Contains(installedDtmList))
                    {
                        workspace.Close(installedDtmList);
                    }

                    //Dereference
                    if (WorkItem.Items.Contains("InstalledDtmList"))
                    {
                        // Removing the item from the WorkItem lets the next call create a fresh
                        // list instead of reaching the null-return path above.
                        WorkItem.Items.Remove(WorkItem.Items.Get("InstalledDtmList"));
                    }
                }
            }

            #endregion
            return dsPlusDTM;
        }

        public void ShowHelp(HelpNavigator helpNavigator, string topic)
        {
            // HelpService is an optional dependency, so help is skipped when no service was
            // injected.
            if (HelpService != null)
                HelpService.DisplayHelp(helpNavigator, topic);
        }
    }
}
