/*
 * Hosts a WPF scan panel inside a WinForms user control. It turns scan results into device
 * thumbnails, matched against a device catalog, and users pick, connect to, locate or configure
 * devices from them. SetDeviceInfo records each scanned address in ScannedDevicesList, asks
 * CatalogService for matching device types, and builds either a catalog thumbnail or a placeholder
 * one. In IPv6 mode it also registers each thumbnail with IPV6UIScanManager. StartIpv6Discovery
 * opens a duplex service client whose device-found callback fills dtmInfoCollection, which
 * SetDeviceInfo and UpdateDtmInfo read, and starts a timer. On each tick the timer fetches
 * per-address status on a pool thread and pushes availability back to the thumbnails through their
 * dispatchers. Click, double-click and context-menu handlers on the thumbnails select devices,
 * open dialogs, start the identify action or launch a new process for the chosen device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.WPFControls;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using MelteRel.Modbus;
using MelteRel.Modbus.Ipv6HelperService;
using MelteRel.Modbus.Properties;
using MelteRel.Modbus.src.Devices;
using MelteRel.Modbus.src.Views.IPV6;
using Forms = System.Windows.Forms;

namespace MelteRel.Modbus.Views
{
    public class ScanDeviceView_WPF : Forms.UserControl, ISmartPartInfoProvider, IConfigurationView_WPF, IServiceProxy, IIPV6GatewayCallback
    {
        /// <summary>
        /// Discovery results keyed by the MappedIP the service reported, filled only by
        /// OnDeviceFoundCallback. Lookups use the scan entry's BusAddress, so an entry is found
        /// only when that bus address equals the mapped IP.
        /// </summary>
        private readonly Dictionary<string, DtmInfo> dtmInfoCollection = new Dictionary<string, DtmInfo>();
        /// <summary>
        /// Duplex client created by StartIpv6Discovery and null before that; most callers check it
        /// or its State before sending anything.
        /// </summary>
        private IPV6GatewayClient ipv6helperService;
        private bool hasDiscovered;
        /// <summary>
        /// Set at the end of the Load handler. Until then timer ticks skip polling and the
        /// thumbnail builders skip their blocking DtmInfo update.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Value returned by StartIpv6Discovery: set true once the client is registered, false
        /// after a CommunicationException. Otherwise it keeps its previous value, so an elevation
        /// failure returns whatever the last call left.
        /// </summary>
        private bool started;

        /// <summary>
        /// Starts as Cancel and changes only through the DialogResult property.
        /// </summary>
        private Forms.DialogResult dialogResult = Forms.DialogResult.Cancel;
        /// <summary>
        /// Starts as Cancelled and is replaced by each UpdateConnectivityStatus call.
        /// </summary>
        private ConnectionStatus activeStatus = ConnectionStatus.Cancelled;
        /// <summary>
        /// The scanned devices list
        /// </summary>
        private Dictionary<string, ScanIdentificationInfo> _scannedDevicesList = new Dictionary<string, ScanIdentificationInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanDeviceView_WPF"/> class.
        /// </summary>
        public ScanDeviceView_WPF()
        {
            // Creates scanDevice_WPF_UC1, the host and the timer. The ConfigurationPresenter
            // setter dereferences the WPF control, so this must run before the builder injects the
            // presenter.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the IPV6 UI scan manager.
        /// </summary>
        /// <value>The IPV6 UI scan manager.</value>
        [ServiceDependency(Required = true, Type = typeof(IIPV6UIScanManager))]
        public IIPV6UIScanManager IPV6UIScanManager { private get; set; }

        /// <summary>
        /// Gets or sets the active configuration presenter.
        /// </summary>
        /// <value>The configuration presenter.</value>
        [CreateNew]
        public ConfigurationViewPresenter_WPF ConfigurationPresenter
        {
            get
            {
                return this.configurationPresenter;
            }
            set
            {
                // The setter wires both directions: the presenter's View points back to this
                // control, and the embedded WPF control gets the same presenter. A null value
                // throws at the View assignment. Each assignment adds one more subscription of the
                // quick IP handler to the Ethernet info click.
                this.configurationPresenter = value;
                this.configurationPresenter.View = this;
                this.scanDevice_WPF_UC1.presenter = this.ConfigurationPresenter;
                this.scanDevice_WPF_UC1.deviceInfoPnl.CommunicationInfoEth.Click += Btn_QuickIpSet_Click;
            }
        }

        /// <summary>
        /// Gets or sets the catalog service.
        /// </summary>
        /// <value>The catalog service.</value>
        [ServiceDependency()]
        public ICatalogService CatalogService { get; set; }

        /// <summary>
        /// Gets or sets the action catalog.
        /// </summary>
        /// <value>The action catalog.</value>
        [ServiceDependency(Required = true, Type = typeof(Infrastructure.Interface.Services.IActionCatalogService))]
        public Infrastructure.Interface.Services.IActionCatalogService ActionCatalog { private get; set; }

        /// <summary>
        /// Gets or sets the work item.
        /// </summary>
        /// <value>The work item.</value>
        [ServiceDependency()]
        public WorkItem WorkItem { private get; set; }

        /// <summary>
        /// Gets or sets the message service.
        /// </summary>
        [ServiceDependency()]
        public IMessageBoxService MessageService { private get; set; }

        /// <summary>
        /// Gets or sets the last selected scan device.
        /// </summary>
        /// <value>The last selected scan device.</value>
        public ScanIdentificationInfo LastSelectedScanDevice { get; set; }

        /// <summary>
        /// Gets or sets the DialogResult.
        /// </summary>
        /// <value>The DialogResult.</value>
        public Forms.DialogResult DialogResult
        {
            get
            {
                return this.dialogResult;
            }
            set
            {
                this.dialogResult = value;
            }
        }

        /// <summary>
        /// Gets the last selected DTM.
        /// </summary>
        /// <value>The last selected DTM.</value>
        public DtmInfo LastSelectedDtmInfo
        {
            get
            {
                // Forwards to the WPF control's selection and returns null when that control does
                // not exist.
                DtmInfo dtmInfo = null;
                if (this.scanDevice_WPF_UC1 != null)
                {
                    dtmInfo = this.scanDevice_WPF_UC1.LastSelecteDtmInfo;
                }
                return dtmInfo;
            }
        }

        /// <summary>
        /// Gets the matched device type info.
        /// </summary>
        /// <value>The matched device type info.</value>
        public DeviceTypeInfo MatchedDeviceTypeInfo
        {
            get
            {
                // Same forwarding as LastSelectedDtmInfo, returning null without the WPF control.
                DeviceTypeInfo dtInfo = null;
                if (this.scanDevice_WPF_UC1 != null)
                {
                    dtInfo = this.scanDevice_WPF_UC1.MatchedDeviceTypeInfo;
                }
                return dtInfo;
            }
        }

        /// <summary>
        /// Gets or sets the UI operation will be enabled in IPV6Tumbnail Update in  timer.
        /// </summary>
        /// <value><c>true</c> if [UI operation enabled]; otherwise, <c>false</c>.</value>
        public bool UIOperationEnabled { get; set; }

        /// <summary>
        /// Starts the IPV6 discovery.
        /// </summary>
        /// <returns>Status of discovery service started</returns>
        public bool StartIpv6Discovery()
        {
            // Returns whether discovery is running. Only communication errors (a missing endpoint,
            // or a fault when the service cannot start discovery) are caught here; other exceptions
            // reach the caller.
            try
            {
                // Without a presenter nothing is attempted and the current value of started is
                // returned.
                if (this.configurationPresenter != null)
                {
                    // Thumbnails from an earlier discovery are dropped before a new client starts,
                    // so old addresses are not polled or updated.
                    IPV6UIScanManager.ClearAllThumbNails();

                    // The two presenter flags checked next decide the path. A failed elevation
                    // returns silently; a service that did not start shows an error and leaves
                    // started unchanged.
                    this.configurationPresenter.CheckAndStartService();
                    if (this.configurationPresenter.IsElevationSuccess)
                    {
                        if (this.configurationPresenter.IsServiceStarted)
                        {
                            // In WCF duplex, the InstanceContext wraps this view, so the service's
                            // callbacks such as OnDeviceFoundCallback are delivered to this
                            // instance.
                            InstanceContext context = new InstanceContext(this);
                            // Any client left in the WorkItem by an earlier start is aborted and
                            // unregistered first, so the WorkItem holds at most the one client
                            // created below.
                            if (this.WorkItem.Services.Contains<IPV6GatewayClient>())
                            {
                                IPV6GatewayClient client = this.WorkItem.Services.Get<IPV6GatewayClient>();
                                if (client != null)
                                {
                                    client.Abort();
                                    client = null;
                                }
                                this.WorkItem.Services.Remove<IPV6GatewayClient>();
                            }
                            // Binding and address come from the client endpoint of this name in
                            // the application configuration.
                            this.ipv6helperService = new IPV6GatewayClient(context, "NetTcpBinding_IIPV6Gateway");
                            // Open is called only when the new channel is not already open.
                            if (this.ipv6helperService.State != CommunicationState.Opened)
                            {
                                this.ipv6helperService.Open();
                            }
                            // The current process id is the key by which the service tells this
                            // client apart. The same id is passed later to StopDiscovery and
                            // SetConnectedDeviceAddres.
                            Process currentProcess = Process.GetCurrentProcess();
                            this.ipv6helperService.RegisterOperationContext(currentProcess.Id);
                            // Registering the client in the WorkItem is what lets the next start
                            // find it and abort it.
                            this.WorkItem.Services.Add<IPV6GatewayClient>(this.ipv6helperService);
                            this.started = true;
                            // Polling begins now; the tick interval is 5000 ms, set in
                            // InitializeComponent.
                            timer_IPV6TumbnailUpdate.Start();
                        }
                        else
                        {
                           // The service did not start even though elevation succeeded, so an
                           // error box is shown and no client is created.
                           MessageBox.Show(
                                Modbus.Properties.Resources.Message_ServiceNotFound,
                                Modbus.Properties.Resources.Title__DiscoveryServiceNotStarted,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                }
            }
            catch (CommunicationException)
            {
                // Reached on a communication failure anywhere in the start sequence, including
                // Open and RegisterOperationContext.
                MessageBox.Show(
                                Modbus.Properties.Resources.Message_DiscoveryServiceNotStarted,
                                Modbus.Properties.Resources.Title__DiscoveryServiceNotStarted,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                this.started = false;
            }

            return this.started;
        }

        /// <summary>
        /// Stops the IPV6 discovery.
        /// </summary>
        public void StopIpv6Discovery()
        {
            // Every exception is swallowed, including one from a client that was never created,
            // and the finally block still clears all thumbnails.
            try
            {
                this.timer_IPV6TumbnailUpdate.Stop();
                // StopDiscovery is skipped on a faulted channel, because calls on a faulted WCF
                // channel throw.
                if (this.ipv6helperService.State != CommunicationState.Faulted)
                {
                    this.ipv6helperService.StopDiscovery(Process.GetCurrentProcess().Id);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                IPV6UIScanManager.ClearAllThumbNails();
            }
        }

        /// <summary>
        /// Updates the device status in Thumbnail.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void IPV6TumbnailUpdate_Execute(object sender, System.EventArgs e)
        {
            // Runs on the UI thread through the WinForms timer. Ticks are skipped while
            // UIOperationEnabled is true or before Load has finished.
            if (!this.UIOperationEnabled && isLoaded)
            {
                IPV6DeviceStatusTracker trackerDelegate = new IPV6DeviceStatusTracker(IIPV6DeviceStatusTracker_Execute_Async);
                // The keys are copied on the UI thread, so the worker never enumerates the live
                // dictionary while SetDeviceInfo adds to it. BeginInvoke runs the poll on a
                // thread-pool thread, and the delegate is passed as state. A poll slower than 5 s
                // overlaps with the next one.
                trackerDelegate.BeginInvoke(new List<string>(this.ScannedDevicesList.Keys), new AsyncCallback(IPV6TumbnailUpdateDispatcher), trackerDelegate);
            }
        }

        /// <summary>
        /// Gets and Executes the IPV6 device IIPV6DeviceStatusTracker_Execute_Async.
        /// </summary>
        /// <param name="loopBackAddresses">The loopBackAddresses.</param>
        /// <returns>
        /// The IIPV6DeviceStatusTracker_Execute_Async.
        /// </returns>
        private delegate IList<IPV6DeviceStatus> IPV6DeviceStatusTracker(IList<string> loopBackAddresses);

        /// <summary>
        /// Gets the device Status via Send Message.
        /// </summary>
        /// <param name="loopBackAddresses">The collection of loumback Addresses.</param>
        /// <returns>list of IPV6DeviceStatus with device address and device status</returns>
        private IList<IPV6DeviceStatus> IIPV6DeviceStatusTracker_Execute_Async(IList<string> loopBackAddresses)
        {
            try
            {
                // Returns null when IPv6 is not selected, the service is not started, there is no
                // client or the list is null. A missing presenter throws here, is caught below and
                // also yields null. The callback ignores a null result.
                if (this.configurationPresenter.IsIPV6Selected && this.configurationPresenter.IsServiceStarted && this.ipv6helperService != null && loopBackAddresses != null)
                {
                    IList<IPV6DeviceStatus> ipv6DeviceStatuses = new List<IPV6DeviceStatus>();
                    foreach (string loopBackAddress in loopBackAddresses)
                    {
                        try
                        {
                            // On a channel that is not open, each address is reported DISCONNECTED
                            // without contacting the service.
                            if (this.ipv6helperService.State != CommunicationState.Opened)
                            {
                                ipv6DeviceStatuses.Add(IPV6DeviceStatus.SetStatus(loopBackAddress, SoMoveIPV6Service.EStatus.DISCONNECTED));
                            }
                            else
                            {
                                // One synchronous service call per address, made one after
                                // another. Ten devices mean ten round trips per tick.
                                SoMoveIPV6Service.EStatus state = this.ipv6helperService.GetDeviceStatus(loopBackAddress);
                                ipv6DeviceStatuses.Add(IPV6DeviceStatus.SetStatus(loopBackAddress, state));
                            }
                        }
                        catch (Exception)
                        {
                            // A failure for one address marks only that address DISCONNECTED, and
                            // the loop goes on with the rest.
                            ipv6DeviceStatuses.Add(IPV6DeviceStatus.SetStatus(loopBackAddress, SoMoveIPV6Service.EStatus.DISCONNECTED));
                        }
                    }
                    //Return List of device status
                    return ipv6DeviceStatuses;
                }
            }
            catch (Exception) //Generic exception
            {
            }
            return null;
        }

        /// <summary>
        /// Reverts the status back to Thumbnail via Dispatcher.
        /// </summary>
        /// <param name="asyncResult">The async result.</param>
        private void IPV6TumbnailUpdateDispatcher(IAsyncResult asyncResult)
        {
            // The framework's AsyncResult carries the original delegate, which is needed to call
            // the matching EndInvoke.
            System.Runtime.Remoting.Messaging.AsyncResult result = asyncResult as System.Runtime.Remoting.Messaging.AsyncResult;

            if (null != result)
            {
                // Invoking the delegate's EndInvoke method, to propagate back the result
                IList<IPV6DeviceStatus> statusList = ((IPV6DeviceStatusTracker)result.AsyncDelegate).EndInvoke(asyncResult);
                if (statusList != null)
                {
                    foreach (IPV6DeviceStatus deviceStatus in statusList)
                    {
                        // Locate the thumbnail for each status sent by servicehost

                        WPFThumbNail thumbnail = this.IPV6UIScanManager.GetThumbNail(deviceStatus.Address);
                        // Addresses whose thumbnail is gone, for example after StopIpv6Discovery
                        // cleared them, are skipped.
                        if (thumbnail != null)
                        {
                            // Dispatcher.Invoke runs the update on the thumbnail's UI thread and
                            // blocks this pool thread until it finishes. Only READY shows as
                            // available; every other status shows as unavailable.
                            thumbnail.Dispatcher.Invoke(new Action(() =>
                            {
                                thumbnail.SetDeviceAvailabilityState(deviceStatus.Status ==
                                                               SoMoveIPV6Service.EStatus.READY);
                            }), null);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Method to update List of found eth devices
        /// </summary>
        /// <param name="device"></param>
        /// <returns>Result of Operation</returns>
        public bool OnDeviceFoundCallback(SoMoveIPV6Service.DeviceInfo device)
        {
            // Called by the discovery service through the callback interface and by UpdateDtmInfo.
            // Returns false and stores nothing unless IPv6 is selected and UIOperationEnabled is
            // false.
            bool result = false;
            if (scanDevice_WPF_UC1.IsIPV6Selected && !this.UIOperationEnabled)
            {
                // DeviceName falls back to FriendlyName when it is null or empty. DeviceReference
                // falls back to ModelNumber only when it is null, so an empty reference stays
                // empty. DeviceStatus keeps the enum name, for example "READY".
                DtmInfo dtmInfo = new DtmInfo()
                {
                    Address = device.MappedIP,
                    DeviceFwVersion = device.FirmwareVersion,
                    DeviceName = String.IsNullOrEmpty(device.DeviceName) ? device.FriendlyName : device.DeviceName,
                    DeviceReference = device.DeviceReference == null ? device.ModelNumber : device.DeviceReference,
                    DeviceStatus = device.Status.ToString(),
                    EmbAddress = device.Emb_IP,
                    IsOptPresent = device.OptPresent,
                    OptAddress = device.Opt_IP
                };
                // A device reported again replaces its earlier entry, so the latest status and
                // addresses win.
                if (dtmInfoCollection.ContainsKey(device.MappedIP))//if DTM Info already exists, override it
                {
                    dtmInfoCollection[device.MappedIP] = dtmInfo;
                }
                else
                {
                    dtmInfoCollection.Add(device.MappedIP, dtmInfo);
                }
                // The device info has to be in dtmInfoCollection before SetDeviceInfo runs,
                // because the IPv6 branch there skips any entry whose bus address is missing
                // from the collection.
                this.SetDeviceInfo(IPV6UIScanManager.PrepareScanIdentificationInfo(device), LastSelectedScanDevice);
                // True means the device was stored and handed to SetDeviceInfo.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gets the smart part info.
        /// </summary>
        /// <param name="smartPartInfoType">Type of the smart part info.</param>
        /// <returns>The smart part information</returns>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // The argument is ignored. The result describes a fixed 960 x 525 modal window,
            // centred on its parent, not resizable, with no icon, no taskbar entry and no minimize
            // or maximize buttons.
            FormSmartPartInfo info = new FormSmartPartInfo()
            {
                Width = 960,
                Height = 525,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowModal = true,
                ShowInTaskBar = false,
                FormStartPostion = System.Windows.Forms.FormStartPosition.CenterParent,
                AllowResize = false
            };
            info.Title = Properties.Resources.Title_Scan_Window;
            info.ShowIcon = false;
            return info;
        }

        /// <summary>
        /// Updates the connectivity status.
        /// </summary>
        /// <param name="connectionStatus">The connection status.</param>
        public void UpdateConnectivityStatus(ConnectionStatus connectionStatus)
        {
            // Clearing UIOperationEnabled lets timer polling and discovery callbacks resume. The
            // status is stored and pushed to the WPF control, which is also told there is no scan
            // result.
            this.UIOperationEnabled = false;
            activeStatus = connectionStatus;
            scanDevice_WPF_UC1.UpdateConnectionStatus(activeStatus);
            scanDevice_WPF_UC1.UpdateUiWithScanResultState(false);
        }

        /// <summary>
        /// Gets or sets the state of the expander.
        /// </summary>
        /// <value>The state of the expander.</value>
        public bool ExpanderState
        {
            get
            {
                return this.expanderState;
            }
            set
            {
                this.expanderState = value;
            }
        }

        /// <summary>
        /// Clears the controls.
        /// </summary>
        public void ClearControls()
        {
            // Polling stops first. Controls.Clear removes the ElementHost from this control but
            // does not dispose it.
            if ((timer_IPV6TumbnailUpdate != null) && timer_IPV6TumbnailUpdate.Enabled)
            {
                timer_IPV6TumbnailUpdate.Stop();
            }
            Controls.Clear();
        }

        /// <summary>
        /// Shows the scan progress.
        /// </summary>
        /// <param name="scannedPercentage">The scanned percentage.</param>
        /// <param name="scanProgress">The scan progress.</param>
        public void ShowScanProgress(string scannedPercentage, string scanProgress)
        {
            // The strings go straight into WPF labels, which have thread affinity, so this must be
            // called on the UI thread.
            this.scanDevice_WPF_UC1.lblConnectionStatus.Content = scanProgress;
            this.scanDevice_WPF_UC1.lblScanPercentage.Content = scannedPercentage;
        }
        /// <summary>
        /// Allows for changing the device selection if the device I/F is still present
        /// </summary>
        public void SetDeviceSelection()
        {
            // Forwards to the thumbnail host panel, which owns the selection.
            this.scanDevice_WPF_UC1.deviceHostPnl.SetDeviceSelection();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow match DTM].
        /// </summary>
        /// <value><c>true</c> if [allow match DTM]; otherwise, <c>false</c>.</value>
        public bool AllowMatchDtm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is service stared.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is service started; otherwise, <c>false</c>.
        /// </value>
        public bool IsServiceStarted { get; set; }

        ///<summary>
        /// check if IP is set by default or not
        ///</summary>
        public bool IsDefaultConnectionSet { get; private set; }

        /// <summary>
        /// handle Click event on IP quickset button
        /// open Quickipsetting dialog box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_QuickIpSet_Click(object sender, RoutedEventArgs e)
        {
            // The resolver object is disposed when the handler leaves, also when an exception
            // escapes.
            using (new IPV6ScanUIQueryResolver(this))
            {
                IWorkspace coWorkspace = null;
                ISmartPartInfoProvider wrSmartPartinfo = null;
                // The same id is used to look the dialog up, create it and remove it again in the
                // finally block.
                string strOperationName = "QuickIpSettingsDialog";
                bool QuickIPSetOperationStatus = false;
                try
                {
                    coWorkspace = this.WorkItem.Workspaces["ModalWindows"];
                    Cursor = Forms.Cursors.WaitCursor;
                    if (this.WorkItem != null && coWorkspace != null)
                    {
                        // Only a newly created dialog is initialised. When one already exists
                        // under this id, the status stays false and that dialog is not shown.
                        IQuickIpSettingsDialog quickIpSettingDialog = this.WorkItem.SmartParts.Get<QuickIpSettingsDialog>(strOperationName);

                        if (quickIpSettingDialog == null)
                        {
                            quickIpSettingDialog = this.WorkItem.SmartParts.AddNew(typeof(QuickIpSettingsDialog), strOperationName) as IQuickIpSettingsDialog;
                            if (quickIpSettingDialog != null)
                            {
                                quickIpSettingDialog.InitializeDeviceInfoFields(this.LastSelectedDtmInfo);
                                // The second argument is true only when the sender's string form
                                // is exactly "Option". The dialog is shown only if
                                // InitializeIpFields returns true.
                                QuickIPSetOperationStatus = quickIpSettingDialog.InitializeIpFields(LastSelectedDtmInfo.Address, (sender.ToString() == "Option"));
                            }
                        }
                        wrSmartPartinfo = quickIpSettingDialog as ISmartPartInfoProvider;

                        if ((quickIpSettingDialog != null) && (wrSmartPartinfo != null) && QuickIPSetOperationStatus)
                        {
                            coWorkspace.Show(quickIpSettingDialog, wrSmartPartinfo.GetSmartPartInfo(null));
                            Forms.DialogResult result = quickIpSettingDialog.DialogResult;
                        }
                    }
                }
                catch (Exception err)
                {
                    // The error message becomes the box text and the stack trace its caption.
                    MessageService.Show(err.Message, err.StackTrace, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                }
                finally
                {
                    // Cleanup runs whatever happened above. The dialog is closed if still shown,
                    // then removed from the WorkItem, so the next click builds a new one. The
                    // checks go by id but the removals by object.
                    if ((coWorkspace != null) && (coWorkspace.SmartParts != null))
                    {
                        if (coWorkspace.SmartParts.Contains(wrSmartPartinfo))
                        {
                            coWorkspace.Close(wrSmartPartinfo);
                        }

                        if (this.WorkItem.SmartParts.Contains(strOperationName))
                        {
                            this.WorkItem.SmartParts.Remove(wrSmartPartinfo);
                            wrSmartPartinfo = null;
                        }
                    }
                    if (this.WorkItem.Items.Contains(strOperationName))
                    {
                        this.WorkItem.Items.Remove(wrSmartPartinfo);
                        wrSmartPartinfo = null;
                    }

                    // The wait cursor set before the lookup is restored even after an error.
                    Cursor = Forms.Cursors.Default;
                }

            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HelpRequested"/> event.
        /// </summary>
        /// <param name="hevent">A <see cref="T:System.Windows.Forms.HelpEventArgs"/> that contains the event data.</param>
        protected override void OnHelpRequested(Forms.HelpEventArgs hevent)
        {
            using (new IPV6ScanUIQueryResolver(this))
            {
                if (this.ConfigurationPresenter != null)
                {
                    // Opens the help topic with this fixed id through the presenter before the
                    // base class raises HelpRequested.
                    this.ConfigurationPresenter.ShowHelp(Forms.HelpNavigator.TopicId, "3041");
                }
                base.OnHelpRequested(hevent);
            }
        }
        /// <summary>
        /// Show CommSettings Dialog.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <returns> DialogResult</returns>
        public Forms.DialogResult ShowCommSettingsDialog(IConnectionPoint connectionPoint)
        {
            using (new IPV6ScanUIQueryResolver(this))
            {
                // Stays None when no dialog could be shown or an exception was caught.
                Forms.DialogResult result = Forms.DialogResult.None;
                IWorkspace coWorkspace = null;
                ISmartPartInfoProvider wrSmartPartinfo = null;
                Type commSettingsType = null;
                ICommSettingsDialog commSettingsDialog = null;
                string commSettingsOperationName = string.Empty;
                try
                {
                    coWorkspace = this.WorkItem.Workspaces["ModalWindows"];

                    if (this.WorkItem != null && coWorkspace != null)
                    {
                        // The IPv6 and IPv4 modes each have their own dialog type and SmartPart
                        // id. The id picked here also drives the cleanup below.
                        if (scanDevice_WPF_UC1.IsIPV6Selected)
                        {
                            commSettingsOperationName = "IPV6CommSettingsDialog";
                            commSettingsType = typeof(ModbusIpv6CommSettingsDialog);
                            commSettingsDialog = this.WorkItem.SmartParts.Get<ModbusIpv6CommSettingsDialog>(commSettingsOperationName);
                        }
                        else
                        {
                            commSettingsOperationName = "IPV4CommSettingsDialog";
                            commSettingsType = typeof(MbTCPCommSettingsDialog);
                            commSettingsDialog = this.WorkItem.SmartParts.Get<MbTCPCommSettingsDialog>(commSettingsOperationName);
                        }

                        // Unlike the quick IP dialog, a dialog already registered under the id is
                        // reused and shown.
                        if (commSettingsDialog == null)
                        {
                            commSettingsDialog = this.WorkItem.SmartParts.AddNew(commSettingsType, commSettingsOperationName) as ICommSettingsDialog;
                        }

                        wrSmartPartinfo = commSettingsDialog as ISmartPartInfoProvider;

                        if (commSettingsDialog != null && wrSmartPartinfo != null)
                        {
                            // The connection point is assigned before every show, so a reused
                            // dialog edits the caller's point.
                            commSettingsDialog.ConnectionPoint = connectionPoint;
                            coWorkspace.Show(commSettingsDialog, wrSmartPartinfo.GetSmartPartInfo(null));
                            // Read after the modal workspace returns, so it reflects how the user
                            // closed the dialog.
                            result = commSettingsDialog.DialogResult;
                        }
                    }
                }
                catch (Exception err)
                {
                    MessageService.Show(err.Message, err.StackTrace, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                }
                finally
                {
                    // The same cleanup as the quick IP dialog: close, then unregister, so each
                    // call ends with no dialog left under the id.
                    if ((coWorkspace != null) && (coWorkspace.SmartParts != null))
                    {
                        if (coWorkspace.SmartParts.Contains(wrSmartPartinfo))
                        {
                            coWorkspace.Close(wrSmartPartinfo);
                        }

                        if (this.WorkItem.SmartParts.Contains(commSettingsOperationName))
                        {
                            this.WorkItem.SmartParts.Remove(wrSmartPartinfo);
                            wrSmartPartinfo = null;
                        }
                    }
                    if (this.WorkItem.Items.Contains(commSettingsOperationName))
                    {
                        this.WorkItem.Items.Remove(wrSmartPartinfo);
                        wrSmartPartinfo = null;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is device selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is device selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceSelected
        {
            get
            {
                return this._isDeviceSelected;
            }
            set
            {
                // Besides storing the flag, the setter enables or disables the OK/connect button
                // to match.
                this._isDeviceSelected = value;
                this.scanDevice_WPF_UC1.UpdateOkConnecteButtonState(this._isDeviceSelected);
            }
        }

        /// <summary>
        /// Reset to false at the start of SetDeviceInfo and set true once any exact catalog match
        /// produced a thumbnail during that call.
        /// </summary>
        public bool ShowScanDeviceView;

        /// <summary>
        /// Gets a value indicating whether this instance has descovered.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has descovered; otherwise, <c>false</c>.
        /// </value>
        public bool HasDiscovered
        {
            get { return this.hasDiscovered; }
        }

        /// <summary>
        /// Gets or sets the scanned devices list.
        /// </summary>
        /// <value>The scanned devices list.</value>
        public Dictionary<string, ScanIdentificationInfo> ScannedDevicesList
        {
            // Keys are IdAddress.ToString(). The setter swaps the whole dictionary, and the timer
            // copies the keys of whichever instance is current at each tick.
            get { return _scannedDevicesList; }
            set { _scannedDevicesList = value; }
        }

        /// <summary>
        /// Sets the device info.
        /// </summary>
        /// <param name="scanInfos">The scan infos.</param>
        /// <param name="lastSelectedDevice">The last selected device.</param>
        public void SetDeviceInfo(
            ScanIdentificationInfo[] scanInfos,
            ScanIdentificationInfo lastSelectedDevice)
        {
            // The flag is recomputed for this batch only.
            this.ShowScanDeviceView = false;

            // The presenter receives the whole batch, even a null one, before any filtering.
            this.ConfigurationPresenter.ScanIdentificationInfos = scanInfos;
            if (scanInfos != null)
            {
                foreach (ScanIdentificationInfo scanInfo in scanInfos)
                {
                    // Outside IPv6 mode, an address already in the list is skipped, so repeated
                    // scans build no new thumbnail for it. In IPv6 mode every entry is
                    // reprocessed.
                    if (!this.ScannedDevicesList.ContainsKey(scanInfo.IdAddress.ToString())
                        || this.scanDevice_WPF_UC1.IsIPV6Selected)
                    {
                        //This will fix the issue faced in Eth, USB MT migration scenario
                        if (this.scanDevice_WPF_UC1.IsIPV6Selected)
                        {
                            //only add the device if the deviceInfo for the device is present
                            if (!dtmInfoCollection.ContainsKey(scanInfo.BusAddress))
                            {
                                // IPv6 entries the discovery service has not reported yet are
                                // dropped from this pass entirely.
                                continue;
                            }
                            // New addresses are added. A known address whose IdType changed is
                            // replaced. A known, unchanged address with a thumbnail gets its
                            // DtmInfo refreshed or its control updated. In every case a new
                            // thumbnail is still built below.
                            if (!this.ScannedDevicesList.ContainsKey(scanInfo.IdAddress.ToString()))
                            {
                                this.ScannedDevicesList.Add(Convert.ToString(scanInfo.IdAddress), scanInfo);
                            }
                            else if (!this.ScannedDevicesList[scanInfo.IdAddress.ToString()].IdType.Value.Equals(scanInfo.IdType.Value))
                            {
                                this.ScannedDevicesList[scanInfo.IdAddress.ToString()] = scanInfo;
                            }
                            else if (this.IPV6UIScanManager.HasThumbNail(scanInfo.IdAddress.ToString()))
                            {
                                WPFThumbNail thumbnail = this.IPV6UIScanManager.GetThumbNail(scanInfo.IdAddress.ToString());
                                if (!IPV6UIScanManager.IsValid(thumbnail.DtmInfo))
                                {
                                    //This call does not work if executed asynchronously.
                                    BeginUpdateDtmInfo updateDtmInfo = new BeginUpdateDtmInfo(UpdateDtmInfo);
                                    // The UI thread waits here. Unless the update is already
                                    // finished at the first check, the wait lasts at least one
                                    // full second.
                                    IAsyncResult updateResult = updateDtmInfo.BeginInvoke(
                                        thumbnail.DtmInfo as DtmInfo, scanInfo, null, null);
                                    while (!updateResult.IsCompleted)
                                    {
                                        Thread.Sleep(1000);
                                    }
                                    // UpdateDtmInfo returns the object it was given, so the
                                    // thumbnail gets back its own DtmInfo with the discovery
                                    // fields filled in.
                                    thumbnail.DtmInfo = updateDtmInfo.EndInvoke(updateResult);
                                }
                                else
                                    this.scanDevice_WPF_UC1.deviceHostPnl.UpdateControl(thumbnail);
                            }
                        }
                        else
                        { (
                              this.ScannedDevicesList).Add(scanInfo.IdAddress.ToString(), scanInfo); }

                        // Catalog matching runs once per processed scan entry, and each result may
                        // yield a thumbnail.
                        MatchingDeviceResult[] matchResults = CatalogService.GetMatchingDeviceTypes(scanInfo);

                        // A first pass only notes whether any exact match exists. With results
                        // [Exact, Partial], the exact one gets a catalog thumbnail and the partial
                        // one is ignored. With [Partial, Partial], each gets a placeholder
                        // thumbnail.
                        bool foundExactMatch = false;
                        foreach (MatchingDeviceResult result in matchResults)
                        {
                            foundExactMatch |= result.ResultRating == ResultRatingEnum.ExactMatch;
                        }

                        WPFThumbNail resultThumbNail = new WPFThumbNail();
                        foreach (MatchingDeviceResult matchResult in matchResults)
                        {
                            // Reset for every result, so a result that produces no thumbnail is
                            // neither registered nor given TeSys menus.
                            resultThumbNail = null;
                            CatalogDeviceIdentificationInfo result = null;
                            result = matchResult.IdentificationFromCatalog;

                            // An exact match with catalog data builds a real thumbnail. Since an
                            // exact match exists, its Match DTM menu is disabled.
                            if (matchResult.ResultRating == ResultRatingEnum.ExactMatch && result != null)
                            {
                                WPFThumbNail deviceThumbNail = this.GetDeviceThumbNail(lastSelectedDevice, result, scanInfo);

                                deviceThumbNail.SetLocateDeviceMenuState(CanLocateDevice(scanInfo.IdType));
                                deviceThumbNail.SetMatchDTMMenuState(!foundExactMatch);
                                this.scanDevice_WPF_UC1.deviceHostPnl.UpdateControl(deviceThumbNail);
                                resultThumbNail = deviceThumbNail;
                                // At least one thumbnail in this batch is backed by a catalog
                                // device.
                                this.ShowScanDeviceView = true;
                            }
                            else if (!foundExactMatch || result == null)
                            {
                                WPFThumbNail deviceThumbNail = this.GetDummyThumbNail(scanInfo);
                                deviceThumbNail.SetLocateDeviceMenuState(CanLocateDevice(scanInfo.IdType));
                                deviceThumbNail.SetMatchDTMMenuState(!foundExactMatch);
                                this.scanDevice_WPF_UC1.deviceHostPnl.UpdateControl(deviceThumbNail);
                                resultThumbNail = deviceThumbNail;
                            }
                            // IPv6 thumbnails are registered under their address so the timer
                            // callback can find them. The TeSys menu setup applies only outside
                            // IPv6 mode.
                            if (this.scanDevice_WPF_UC1.IsIPV6Selected && resultThumbNail != null)
                            {
                                this.IPV6UIScanManager.AddDeviceThumbNail(scanInfo.IdAddress.ToString(), resultThumbNail);
                            }
                            else if (resultThumbNail != null && IsTeSysDevice(scanInfo.IdType))
                            {
                                resultThumbNail.SetMenuStateForTeSysDevice();
                            }
                        }
                    }
                }
            }
        }

        private bool CanLocateDevice(SimpleIdentAttribute deviceType)
        {
            // && binds tighter than ||. In IPv6 mode every device can be located; otherwise only
            // types whose value contains "TPRBC" can.
            return scanDevice_WPF_UC1.IsIPV6Selected || deviceType != null && deviceType.Value.Contains("TPRBC");
        }

        private bool IsTeSysDevice(SimpleIdentAttribute deviceType)
        {
            // The same substring test as CanLocateDevice, without the IPv6 shortcut.
            return deviceType != null && deviceType.Value.Contains("TPRBC");
        }

        /// <summary>
        /// Locate device based on scaninfo.
        /// </summary>
        /// <param name="dtmInfo">The scaninfo.</param>
        private void LocateDevice(DtmInfo dtmInfo)
        {
            // In IPv6 mode the service is asked to locate the device only when the channel is
            // open, and nothing happens otherwise. Outside IPv6 a device object is created for the
            // IP address, LocalizeProduct is called on it and the object is disposed. The menu
            // handler swallows any exception.
            if (scanDevice_WPF_UC1.IsIPV6Selected)
            {
                if (this.ipv6helperService.State == CommunicationState.Opened)
                    this.ipv6helperService.LocateDevice(dtmInfo.Address);
            }
            else
            {
                using (SoMoveIPV6Service.Device device = DeviceTypeResolver<TeSysDevice>.Create(dtmInfo.IpAddress))
                {
                    if (device != null)
                        device.LocalizeProduct();
                }
            }

        }

        /// <summary>
        /// Gets the dummy thumb nail.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <returns></returns>
        private WPFThumbNail GetDummyThumbNail(ScanIdentificationInfo deviceInfo)
        {
            // The tooltip is a blank line, the two "new device, no DTM" labels, another blank
            // line, then the reference and the address.
            StringBuilder tooltip = new StringBuilder();
            tooltip.AppendLine(string.Empty);
            tooltip.AppendLine(Resources.Lbl_Found_New_Device);
            tooltip.AppendLine(Resources.Lbl_Device_Dtm_Does_Not_Exist);
            tooltip.AppendLine(string.Empty);
            tooltip.AppendLine(Resources.Lbl_Reference + ProtocolHelper.GetProductReference(deviceInfo));
            tooltip.AppendLine(Resources.Lbl_Address + Convert.ToString(deviceInfo.IdAddress));

            DtmInfo dtmInfo = new DtmInfo
            {
                Address = Convert.ToString(deviceInfo.IdAddress),
                ScanIdentificationInfo = deviceInfo,
                IsExactMatch = false,
                DeviceReference = ProtocolHelper.GetProductReference(deviceInfo)

            };
            // Longer references give a short name from their first six characters with positions 4
            // and 5 replaced: "ABCDEF123" becomes "ABCDEF" and then "ABCDxx". References of six
            // characters or fewer leave DeviceName unset.
            if (dtmInfo.DeviceReference.Length > 6)
            {
                dtmInfo.DeviceName = dtmInfo.DeviceReference.Substring(0, 6);
                dtmInfo.DeviceName = dtmInfo.DeviceName.Remove(4, 2).Insert(4, "xx");
            }

            // Outside IPv6 mode, or before loading, updatedDtmInfo stays null, so the dummy thumbnail
            // carries no DtmInfo and clicks on it select nothing.
            DtmInfo updatedDtmInfo = null;
            // Only after loading in IPv6 mode is the placeholder enriched from discovery data,
            // with the progress image shown while the UI thread waits.
            if (scanDevice_WPF_UC1.IsIPV6Selected && isLoaded)
            {
                //This call does not work if executed asynchronously.
                BeginUpdateDtmInfo updateDtmInfo = new BeginUpdateDtmInfo(UpdateDtmInfo);
                IAsyncResult updateResult = updateDtmInfo.BeginInvoke(
                    dtmInfo, deviceInfo, null, null);
                while (!updateResult.IsCompleted)
                {
                    scanDevice_WPF_UC1.ScanProgressImage.Visibility = Visibility.Visible;
                    Thread.Sleep(1000);
                }
                updatedDtmInfo = updateDtmInfo.EndInvoke(updateResult);
                scanDevice_WPF_UC1.ScanProgressImage.Visibility = Visibility.Hidden;
            }

            // Placeholders always show the not-found image.
            WPFThumbNail dummythumbNail = new WPFThumbNail
            {
                Image = Resources.DTM_NotFound,
                ToolTip = tooltip.ToString(),
                DtmInfo = updatedDtmInfo,
                DataContext = updatedDtmInfo
            };
            if (scanDevice_WPF_UC1.IsIPV6Selected)
            {
                // This reads the local dtmInfo, which UpdateDtmInfo may have filled in place. Any
                // non-null status counts as available here, while GetDeviceThumbNail requires
                // exactly "READY".
                dummythumbNail.SetDeviceAvailabilityState(dtmInfo.DeviceStatus != null);
                // Tell thumbnail to display device connection status
                dummythumbNail.ShowConnectionStatus(true);
            }
            else
                // Tell thumbnail to not display connection status because it's not relevant
                dummythumbNail.ShowConnectionStatus(false);
            // Placeholders get the same click and double-click handlers as catalog thumbnails.
            dummythumbNail.Click += device_Click;
            dummythumbNail.MouseDoubleClick += device_MouseDoubleClick;
            return dummythumbNail;
        }

        /// <summary>
        /// Gets the device thumb nail.
        /// </summary>
        /// <param name="lastSelectedDevice">The last selected device.</param>
        /// <param name="catalogDeviceIdentificationInfo">The catalog device identification info.</param>
        /// <param name="deviceInfo">The device info.</param>
        /// <returns></returns>
        private WPFThumbNail GetDeviceThumbNail(
            ScanIdentificationInfo lastSelectedDevice,
            CatalogDeviceIdentificationInfo catalogDeviceIdentificationInfo,
            ScanIdentificationInfo deviceInfo)
        {
            // The tooltip lists the catalog device name, the product reference, the address and
            // the DTM version.
            StringBuilder tooltip = new StringBuilder();
            tooltip.AppendLine(string.Empty);
            tooltip.AppendLine(Resources.Lbl_Device + " " + catalogDeviceIdentificationInfo.DeviceTypes.Name);
            tooltip.AppendLine(Resources.Lbl_Reference + " " + ProtocolHelper.GetProductReference(deviceInfo));
            tooltip.AppendLine(Resources.Lbl_Address + " " + Convert.ToString(deviceInfo.IdAddress));
            tooltip.AppendLine(Resources.Lbl_SoftwareVersion + " " + catalogDeviceIdentificationInfo.DeviceTypes.DTM.Version);
            // The DTM ProgID from the catalog is stored as DeviceType, and IsExactMatch is true so
            // a click selects this device.
            DtmInfo dtmInfo = new DtmInfo()
            {
                IsExactMatch = true,
                ScanIdentificationInfo = deviceInfo,
                DtmVersion = catalogDeviceIdentificationInfo.DeviceTypes.DTM.Version,
                Address = Convert.ToString(deviceInfo.IdAddress),
                DeviceReference = ProtocolHelper.GetProductReference(deviceInfo),
                DeviceType = catalogDeviceIdentificationInfo.DeviceTypes.DTM.ProgID,
                DeviceName = catalogDeviceIdentificationInfo.DeviceTypes.Name
            };

            // Addresses are compared by their Value, so a rescanned device at the address chosen
            // last time comes back marked as last selected.
            if (lastSelectedDevice != null &&
                deviceInfo.IdAddress.Value == lastSelectedDevice.IdAddress.Value)
            {
                dtmInfo.IsLastSelectedDevice = true;
            }
            dtmInfo.DtmImage = catalogDeviceIdentificationInfo.DeviceTypes.DeviceIcon;

            // The same blocking discovery update as in the IPv6 branch of SetDeviceInfo, with the
            // progress image shown while the UI thread waits.
            if (scanDevice_WPF_UC1.IsIPV6Selected && isLoaded)
            {
                //This call does not work if executed asynchronously.
                BeginUpdateDtmInfo updateDtmInfo = new BeginUpdateDtmInfo(UpdateDtmInfo);
                IAsyncResult updateResult = updateDtmInfo.BeginInvoke(
                    dtmInfo, deviceInfo, null, null);
                while (!updateResult.IsCompleted)
                {
                    scanDevice_WPF_UC1.ScanProgressImage.Visibility = Visibility.Visible;
                    Thread.Sleep(1000);
                }
                dtmInfo = updateDtmInfo.EndInvoke(updateResult);
                scanDevice_WPF_UC1.ScanProgressImage.Visibility = Visibility.Hidden;
            }
            WPFThumbNail deviceThumbNail = new WPFThumbNail();
            if (scanDevice_WPF_UC1.IsIPV6Selected)
            {
                // Only the exact status text "READY", the enum name stored by
                // OnDeviceFoundCallback, counts as available.
                deviceThumbNail.SetDeviceAvailabilityState(dtmInfo.DeviceStatus == "READY");
                // Tell thumbnail to display device connection status
                deviceThumbNail.ShowConnectionStatus(true);
            }
            else
                // Tell thumbnail to not display connection status because it's not relevant
                deviceThumbNail.ShowConnectionStatus(false);

            // Data binding and the click handlers both use this one DtmInfo object.
            deviceThumbNail.DataContext = dtmInfo;
            deviceThumbNail.DtmInfo = dtmInfo;

            // The catalog icon is used only when its path is non-empty and the file exists;
            // otherwise the not-found image is shown.
            if (!string.IsNullOrEmpty(catalogDeviceIdentificationInfo.DeviceTypes.DeviceIcon) && File.Exists(catalogDeviceIdentificationInfo.DeviceTypes.DeviceIcon))
            {
                deviceThumbNail.DtmImage = catalogDeviceIdentificationInfo.DeviceTypes.DeviceIcon;
            }
            else
            {
                deviceThumbNail.Image = Resources.DTM_NotFound;
            }

            deviceThumbNail.Click += device_Click;
            deviceThumbNail.MouseDoubleClick += device_MouseDoubleClick;
            return deviceThumbNail;
        }

        /// <summary>
        /// Gets DTM info using scanIdentificationInfo
        /// </summary>
        /// <param name="dtmInfo">DTM Info fetched from CBTM Ethernet CD</param>
        /// <param name="scanInfo">ScanInfo found by EHS COM</param>
        /// <returns>Modefied DTM info</returns>
        private DtmInfo UpdateDtmInfo(DtmInfo dtmInfo, ScanIdentificationInfo scanInfo)
        {
            string deviceAddress = string.Empty;
            string deviceFwVersion = string.Empty;
            try
            {
                // With no discovery results at all, nothing is fetched or copied, and the DtmInfo
                // is returned unchanged.
                if (dtmInfoCollection != null && dtmInfoCollection.Count > 0)
                {

                    // A bus address the service has not reported yet is fetched on demand. The
                    // device is stored only if OnDeviceFoundCallback accepts it, that is in IPv6
                    // mode with UIOperationEnabled false.
                    if (!dtmInfoCollection.ContainsKey(scanInfo.BusAddress))
                    {
                        //if device is not found (could be installed after discovery)
                        //Request to get add device's deviceinfo
                        SoMoveIPV6Service.DeviceInfo device = this.ipv6helperService.GetDeviceInfo(scanInfo.BusAddress);
                        //if device got found, trigger callback to add device in sysdisc
                        this.OnDeviceFoundCallback(device);
                    }
                    // Discovered fields overwrite the local ones, but name and reference keep
                    // their current values when the discovered one is null or empty. OptAddress is
                    // cleared when the device has no option.
                    if (dtmInfoCollection.ContainsKey(scanInfo.BusAddress))
                    {
                        //Find that device in sysDisc results.
                        DtmInfo result = dtmInfoCollection[scanInfo.BusAddress];
                        dtmInfo.Address = scanInfo.BusAddress;
                        dtmInfo.DeviceFwVersion = result.DeviceFwVersion;
                        dtmInfo.DeviceReference = String.IsNullOrEmpty(result.DeviceReference) ? dtmInfo.DeviceReference : result.DeviceReference;
                        dtmInfo.DeviceStatus = result.DeviceStatus;
                        dtmInfo.DeviceName = string.IsNullOrEmpty(result.DeviceName) ? dtmInfo.DeviceName : result.DeviceName;
                        dtmInfo.EmbAddress = result.EmbAddress;
                        dtmInfo.IsOptPresent = result.IsOptPresent;
                        if (result.IsOptPresent)
                        {
                            dtmInfo.OptAddress = result.OptAddress;
                        }
                        else
                        {
                            dtmInfo.OptAddress = string.Empty;
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
            // Every exception is swallowed, and the same object that came in is returned, possibly
            // only partly updated.
            return dtmInfo;
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the device control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void device_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            using (new IPV6ScanUIQueryResolver(this))
            {
                // Only thumbnails are handled, and the double-click is ignored when the thumbnail
                // has no DtmInfo.
                WPFThumbNail selectedThumbNail = sender as WPFThumbNail;
                if (selectedThumbNail != null)
                {
                    DtmInfo dtmInfo = selectedThumbNail.DtmInfo as DtmInfo;
                    if (dtmInfo != null)
                    {
                        // Only exact matches, or devices already matched to a DTM, trigger a
                        // connection.
                        if (dtmInfo.IsExactMatch || dtmInfo.MatchedDeviceDtm != null)
                        {
                            if (this.ipv6helperService != null && this.ipv6helperService.State == CommunicationState.Opened)
                            {
                                // The address sent to the service comes from the WPF control's
                                // last selection, not from the double-clicked thumbnail.
                                this.ipv6helperService.SetConnectedDeviceAddres(this.LastSelectedDtmInfo.Address, Process.GetCurrentProcess().Id);
                            }
                            scanDevice_WPF_UC1.ConnectToDevice();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the device control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void device_Click(object source, RoutedEventArgs e)
        {
            using (new IPV6ScanUIQueryResolver(this))
            {
                // The previous selection is cleared first, so at most one thumbnail is selected
                // after a click.
                scanDevice_WPF_UC1.deviceHostPnl.ClearDeviceSelection();
                WPFThumbNail thumbNail = (source as WPFThumbNail);

                if (thumbNail != null)
                {
                    DtmInfo dtmInfo = thumbNail.DtmInfo as DtmInfo;
                    // For an exact match the device is selected, its button becomes the default
                    // and the match button is disabled. It is also saved as the last connected
                    // device, keyed by the active connection, and marked as last selected.
                    if (dtmInfo != null && dtmInfo.IsExactMatch)
                    {
                        IsDeviceSelected = true;
                        thumbNail.btnThumbNail.IsDefault = true;
                        scanDevice_WPF_UC1.UpdateMatchButtonState(false);
                        this.scanDevice_WPF_UC1.UpdateDeviceInformation(dtmInfo);
                        this.LastSelectedScanDevice = dtmInfo.ScanIdentificationInfo;
                        ScanDevicePersistanceUtility.SetLastConnectedDeviceInformation(configurationPresenter.ActiveConnection.ToString(), LastSelectedScanDevice);
                        dtmInfo.IsLastSelectedDevice = true;
                    }
                    else if (dtmInfo != null && dtmInfo.MatchedDeviceDtm != null)
                    {
                        // A device matched to a DTM is shown under a label that carries the
                        // matched DTM's name. It is selectable, and the match button follows
                        // AllowMatchDtm.
                        dtmInfo.DeviceName = string.Format(Resources.Label_Match_With_Dtm, dtmInfo.MatchedDeviceDtm.Name);
                        scanDevice_WPF_UC1.UpdateMatchButtonState(AllowMatchDtm);
                        LastSelectedScanDevice = dtmInfo.ScanIdentificationInfo;
                        scanDevice_WPF_UC1.UpdateDeviceInformation(dtmInfo);
                        IsDeviceSelected = true;
                        thumbNail.btnThumbNail.IsDefault = true;
                    }
                    else
                    {
                        // Any other thumbnail only shows its details, possibly from a null
                        // DtmInfo, and the connect button is disabled.
                        scanDevice_WPF_UC1.UpdateDeviceInformation(dtmInfo);
                        scanDevice_WPF_UC1.UpdateMatchButtonState(AllowMatchDtm);
                        scanDevice_WPF_UC1.UpdateOkConnecteButtonState(false);
                    }
                    // The click came from a context-menu item, and the item's Name picks the
                    // action after the selection logic above has run.
                    if (e.Source is MenuItem)
                    {
                        MenuItem menuItem = e.Source as MenuItem;
                        if (menuItem != null && dtmInfo != null)
                        {
                            switch (menuItem.Name)
                            {
                                case "Locate_Device":
                                    {
                                        try
                                        {
                                            // Any failure while locating is swallowed, so the menu
                                            // item does nothing visible on error.
                                            LocateDevice(dtmInfo);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    break;
                                case "Identify_Device":
                                    {
                                        // The identify action runs between the presenter's reset
                                        // and set calls, so the presenter's setup is restored
                                        // after the action.
                                        configurationPresenter.ResetEnvoirnment();
                                        ActionEventArgs<ScanIdentificationInfo> eventArgs =
                                            new ActionEventArgs<ScanIdentificationInfo>(
                                            dtmInfo.ScanIdentificationInfo);
                                        // The action is looked up by this catalog path and
                                        // receives the device's scan info as its argument.
                                        ActionCatalog.Execute("SoMoveLite:\\IdentifyPhysicalDeviceAction", WorkItem, null, eventArgs);
                                        configurationPresenter.SetEnvoirnment();
                                    }
                                    break;
                                case "Match_DTM":
                                    scanDevice_WPF_UC1.MatchDevice();
                                    break;
                                // The chosen device and the default connection point name are
                                // written to a new GUID-named .dat file in the user's local
                                // application data folder. A new process of the same executable is
                                // then started with the quoted file path as its argument.
                                case "Open_New":
                                    {
                                        Stream stream = null;
                                        try
                                        {
                                            string dataFolder = Forms.Application.LocalUserAppDataPath;
                                            string storedFileName = Guid.NewGuid() + ".dat";
                                            string fullFilename = Path.Combine(dataFolder, storedFileName);

                                            ScanDevicesPersistantInfo scanDevicesPersistantInfo = new ScanDevicesPersistantInfo();
                                            if (dtmInfo != null && dtmInfo.ScanIdentificationInfo!=null)
                                            {
                                                scanDevicesPersistantInfo.LastSelectedDevice = dtmInfo.ScanIdentificationInfo;
                                                scanDevicesPersistantInfo.ConnectionPoint = configurationPresenter.ProjectService.DefaultConnectionPoint.Name;

                                                stream = File.Open(fullFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                                                BinaryFormatter bformatter = new BinaryFormatter();
                                                // BinaryFormatter needs ScanDevicesPersistantInfo
                                                // and everything it references to be serializable,
                                                // or Serialize throws and the exception is swallowed
                                                // below.
                                                bformatter.Serialize(stream, scanDevicesPersistantInfo);
                                                stream.Close();

                                                // Start MelteRel.
                                                string fileName = Forms.Application.ExecutablePath;
                                                ProcessStartInfo processStartInfo = new ProcessStartInfo()
                                                {
                                                    FileName = Path.GetFileName(fileName),
                                                    WorkingDirectory = Path.GetDirectoryName(fileName),
                                                    Arguments = string.Format("\"{0}\"", fullFilename)
                                                };
                                                Process.Start(processStartInfo);

                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            // Close on a stream that is already closed does
                                            // nothing, so this only matters when an exception
                                            // interrupted the write.
                                            if (stream != null)
                                            {
                                                stream.Close();
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// handle the load event of ZallanexProtocolView IP address is saved in preferences, it get loaded when view is loaded 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScanDeviceView_WPF_Load(object sender, EventArgs e)
        {
            // Default settings are applied only when UpdateConnectionSettings has not already set
            // the connection, so that call must come before Load to take effect.
            if (!IsDefaultConnectionSet)
            {
                this.scanDevice_WPF_UC1.SetDefaultConnectionSettings();
            }

            // When the user connects, the service is told which device is in use.
            this.scanDevice_WPF_UC1.OnConncetClicked += MarkConnectedDeviceInService;

            this.Cursor = Forms.Cursors.Default;
            // Set last, so polling and the blocking DtmInfo updates start only after the rest of
            // the setup.
            isLoaded = true;
        }

        /// <summary>
        /// marks the selected (connected) device in the service to show only that device in thumbnail. Even in App restart if IP service is wastebinned.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkConnectedDeviceInService(object sender, EventArgs e)
        {
            // Skipped without an open client. The address comes from the WPF control's last
            // selection.
            if (this.ipv6helperService != null && this.ipv6helperService.State == CommunicationState.Opened)
            {
                this.ipv6helperService.SetConnectedDeviceAddres(this.LastSelectedDtmInfo.Address, Process.GetCurrentProcess().Id);
            }
        }

        /// <summary>
        /// Updates the connection settings.
        /// </summary>
        /// <param name="monoDropType">Type of the mono drop.</param>
        public void UpdateConnectionSettings(MonoDropType monoDropType)
        {
            // The flag is set first, so a Load that has not run yet will not overwrite these
            // settings with defaults.
            this.IsDefaultConnectionSet = true;
            this.scanDevice_WPF_UC1.UpdateConnectionSettings(monoDropType);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped and released before the container, which owns it, is disposed.
            // Nothing here runs when components is null.
            if (disposing && (this.components != null))
            {
                if (this.timer_IPV6TumbnailUpdate != null)
                {
                    timer_IPV6TumbnailUpdate.Stop();
                    this.timer_IPV6TumbnailUpdate = null;

                }
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds an ElementHost that fills this control and hosts the WPF scan control. The 5000
        /// ms polling timer is owned by components, so Dispose releases it, and the Load handler is
        /// wired last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.scanDevice_WPF_UC1 = new ScanDevice_WPF_UC();

            this.timer_IPV6TumbnailUpdate = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();

            this.elementHost2.Dock = Forms.DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(0, 0);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(761, 441);
            this.elementHost2.TabIndex = 1;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.scanDevice_WPF_UC1;

            this.timer_IPV6TumbnailUpdate.Interval = 5000;
            this.timer_IPV6TumbnailUpdate.Tick += new System.EventHandler(this.IPV6TumbnailUpdate_Execute);

            this.AutoScaleMode = Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.elementHost2);
            this.Name = "ScanDeviceView_WPF";
            this.Size = new System.Drawing.Size(761, 441);
            this.Load += new System.EventHandler(this.ScanDeviceView_WPF_Load);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// The interface's Enabled maps directly onto the WinForms control's Enabled.
        /// </summary>
        bool IConfigurationView_WPF.Enabled
        {
            get
            {
                return this.Enabled;
            }
            set
            {
                this.Enabled = value;
            }
        }

        /// <summary>
        /// Container that owns the timer and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        /// <summary>
        /// The configuration presenter
        /// </summary>
        private ConfigurationViewPresenter_WPF configurationPresenter;
        /// <summary>
        /// The expander state
        /// </summary>
        private bool expanderState;

        /// <summary>
        /// flag to indicate if device selected
        /// </summary>
        private bool _isDeviceSelected = false;

        /// <summary>
        /// WPF control holding the thumbnail panel, labels and buttons; almost all UI updates in
        /// this class go through it.
        /// </summary>
        private ScanDevice_WPF_UC scanDevice_WPF_UC1;
        /// <summary>
        /// tumbnail Update timer built-in control.
        /// </summary>
        private Forms.Timer timer_IPV6TumbnailUpdate;
    }
}
