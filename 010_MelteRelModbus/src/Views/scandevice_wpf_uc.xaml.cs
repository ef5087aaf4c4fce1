/*
 * Drives a WPF dialog page for choosing a connection protocol, scanning for devices over it, and
 * then connecting to or applying the chosen device. The owning presenter must be assigned to the
 * presenter field before the setup methods and handlers run. It supplies the active connection
 * type, the project's default connection point and the scan and matching services, and it closes
 * the dialog. Choosing a protocol builds a per-protocol UI updater that the device host panel
 * draws with, rebuilds the protocol summary from device parameters and restores any stored scan
 * results for that protocol. A scan toggles between running and stopped states that disable or
 * re-enable the rest of the page. The connect, apply and cancel buttons save settings and stored
 * scan results as needed, then set the dialog result and close.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic for ScanDevice_WPF_UC.xaml
    /// </summary>
    public partial class ScanDevice_WPF_UC : UserControl
    {
        #region Members
        /// <summary>
        /// Raised by ConnectToDevice with a null sender and null arguments just before settings are
        /// saved and the dialog closes; as a public field rather than an event, outside code can
        /// also invoke or replace it.
        /// </summary>
        public EventHandler OnConncetClicked;
        private DTMParameterXml tcpParameters;
        private DTMParameterXml ethParameters;
        /// <summary>
        /// True when Ethernet is the chosen protocol; btnReScan_Click then requires the discovery
        /// service, and ManageVisibilityForIPV6SpecificMessages shows the extra info rows.
        /// btnProtocol_Click and the Ethernet branch of UpdateProtocolSelectionView keep
        /// presenter.IsIPV6Selected in step with it.
        /// </summary>
        private Boolean isIPV6Selected;
        private bool isServiceStarted;
        /// <summary>
        /// Device chosen in the host panel, set through UpdateDeviceInformation; null means nothing
        /// is selected, and then connecting and matching do nothing.
        /// </summary>
        private DtmInfo dtmInfo;
        /// <summary>
        /// Created on first use by UpdateProtocolInformation and reused afterwards, so the info
        /// panel receives the same instance with refreshed fields.
        /// </summary>
        private ProtocolInformation protocol;
        /// <summary>
        /// True while a scan runs; btnReScan_Click uses it to choose between starting and
        /// cancelling, and UpdateUiWithScanResultState rewrites it.
        /// </summary>
        private bool isScannedStarted;
        /// <summary>
        /// Assigned from outside this class; apart from the null-checked methods, every handler and
        /// update method uses it directly, so it must be set before the page is used.
        /// </summary>
        internal ConfigurationViewPresenter_WPF presenter;
        /// <summary>
        /// Per-protocol strategy built by UpdateProtocolSelectionView and shared with
        /// deviceHostPnl; its MonoDrop records the protocol whose stored scan results are shown and
        /// saved.
        /// </summary>
        private IProtocolUiUpdater uiUpdater;

        /// <summary>
        ///To force software rendering in Remote desktop scenarios
        /// </summary>
        private bool ForceSoftwareRendering
        {
            // RenderCapability.Tier keeps the rendering tier in its high word, so shifting right
            // by 16 yields the tier; tier 0 means no hardware acceleration, as in remote desktop
            // sessions.
            get { return (RenderCapability.Tier >> 16) <= 0; }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanDevice_WPF_UC()
        {
            // The XAML controls exist only after InitializeComponent, so every control access here
            // follows it. Scan progress stays hidden until a scan starts, and the Bluetooth button
            // starts disabled; UpdateProtocolSelectionView never changes its enabled state.
            InitializeComponent();
            ScanProgressImage.Visibility = Visibility.Hidden;
            lblScanPercentage.Visibility = Visibility.Hidden;
            btn_Blutooth.IsEnabled = false;
            deviceInfoPnl.CommunicationInfoEth.Click += new CommunicationInfoEth.EditIPAddressClickEvent(Btn_QuickIpSet_Click);
            this.Loaded += new RoutedEventHandler(ScanDevice_WPF_UC_Loaded);
        }

        /// <summary>
        /// To force Software Rendering
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScanDevice_WPF_UC_Loaded(object sender, RoutedEventArgs e)
        {
            //Remote desktop can't make use of the hardware
            //So an attempt will be made to force software rendering
            if (ForceSoftwareRendering)
            {
                // PresentationSource.FromVisual returns a source only once the control is attached
                // to a window, so this runs on Loaded rather than in the constructor; if there is
                // no HwndSource, the render mode is left alone.
                HwndSource hwnd = PresentationSource.FromVisual(this) as HwndSource;
                if (hwnd != null)
                {
                    // Switches the whole window's composition target to software rendering, not
                    // just this control.
                    hwnd.CompositionTarget.RenderMode =
                       RenderMode.SoftwareOnly;
                }
            }
        }

        /// <summary>
        /// Handles when 'Quick Ip Settings' button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_QuickIpSet_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Read-only view of the local flag; the presenter's own IsIPV6Selected is set separately.
        /// </summary>
        public Boolean IsIPV6Selected
        {
            get { return isIPV6Selected; }
        }
        #endregion Constructor

        #region UI Helper methods

        /// <summary>
        /// Shows the presenter's current connection type with its protocol summary and last scan
        /// time, and clears any earlier match; it does nothing until the presenter is assigned.
        /// Unlike UpdateConnectionSettings, it leaves isIPV6Selected unchanged, so the Ethernet
        /// info rows follow whatever value the field already holds.
        /// </summary>
        public void SetDefaultConnectionSettings()
        {
            if (presenter != null)
            {
                UpdateProtocolSelectionView(presenter.ActiveConnection);
                UpdateProtocolInformation();
                UpdateLastScanDateTime();
                MatchedDeviceTypeInfo = null;
            }
        }

        public void UpdateConnectionSettings(MonoDropType monoDropType)
        {
            // Only Ethernet counts as the isIPV6Selected case. The field is set before
            // UpdateProtocolSelectionView because the info-row visibility there reads it.
            if (monoDropType == MonoDropType.Ethernet)
            {
                isIPV6Selected = true;
            }
            else
            {
                isIPV6Selected = false;
            }

            UpdateProtocolSelectionView(monoDropType);
            UpdateProtocolInformation();
            UpdateLastScanDateTime();
            MatchedDeviceTypeInfo = null;
        }

        /// <summary>
        /// Reloads stored scan data and updates the label only when the load reports success and an
        /// entry exists for the active connection's name; otherwise the label keeps its previous
        /// text. A null date is formatted as an empty string.
        /// </summary>
        private void UpdateLastScanDateTime()
        {
            if (ScanDevicePersistanceUtility.LoadLastScanDeviceInformation())
            {
                ScanDevicesPersistantInfo scanDevicesPersistantInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(presenter.ActiveConnection.ToString());
                if (scanDevicesPersistantInfo != null)
                {
                    lastScan.Content = String.Format(Properties.Resources.Label_Last_Scan_DateTime, scanDevicesPersistantInfo.LastScanDateTime ?? string.Empty);
                }
            }
        }


        /// <summary>
        /// Update display information for Connection type.
        /// </summary>
        private void UpdateProtocolInformation()
        {
            // Every branch below overwrites all four protocol fields, so no value from the
            // previously shown protocol survives.
            if (protocol == null)
            {
                protocol = new ProtocolInformation();
            }
            if (isIPV6Selected)
            {
                protocol.isEthernetSelected = true;
            }
            else
            {
                protocol.isEthernetSelected = false;
            }
            // The enum name is mapped to a localized label; a type missing from
            // GetTranslatedString shows as an empty string.
            protocol.SelectedProtocol = GetTranslatedString(presenter.ActiveConnection.ToString());
            // The network branches read the IP text from a parameter of the default connection
            // point and leave the port empty.
            if (presenter.ActiveConnection == MonoDropType.RemoteGateway)
            {
                protocol.CommunicationIp = ModbusHelper.GetDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "207");
                protocol.CommunicationPort = string.Empty;

            }
            else if (presenter.ActiveConnection == MonoDropType.MBTCP)
            {
                protocol.CommunicationIp = ModbusHelper.GetDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "213");
                protocol.CommunicationPort = string.Empty;
            }
            else if (presenter.ActiveConnection == MonoDropType.Ethernet)
            {
                // For Ethernet, a fixed local value is first written into the same parameter the
                // TCP branch reads and then read back, so the summary shows exactly what was
                // stored.
                ModbusHelper.WriteDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "213", "127.0.0.1");
                protocol.CommunicationIp = ModbusHelper.GetDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "213");
                protocol.CommunicationPort = string.Empty;
            }
            else if ((presenter.ActiveConnection == MonoDropType.ModbusSerial
                        || (presenter.ActiveConnection == MonoDropType.Bluetooth)))
            {
                // Serial and Bluetooth read a flag parameter. Only the exact string "1" selects
                // the proxy path, where the IP comes from another parameter; any other value shows
                // a fixed label instead.
                string useProxy = ModbusHelper.GetDeviceParameter(presenter.ProjectService.DefaultConnectionPoint, "229");
                if ("1".Equals(useProxy))
                {
                    protocol.CommunicationIp = ModbusHelper.GetDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "230");
                }
                else
                {
                    protocol.CommunicationIp = "Monopoint";
                }
                // The port comes from the same parameter in both the proxy and the fixed-label
                // case.
                protocol.CommunicationPort = ModbusHelper.GetDeviceParameter2(presenter.ProjectService.DefaultConnectionPoint, "200"); ;
            }
            else
            {
                protocol.CommunicationIp = string.Empty;
                protocol.CommunicationPort = string.Empty;
            }
            deviceInfoPnl.Protocol = protocol;
        }


        /// <summary>
        /// Gets the localized string for Connection Type.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <returns></returns>
        private static string GetTranslatedString(string connectionPoint)
        {
            // Matches the exact, case-sensitive enum names produced by ToString. For example,
            // MonoDropType.MBTCP becomes "MBTCP" and selects the Modbus TCP resource, while any
            // unlisted name returns an empty string.
            String result = String.Empty;
            switch (connectionPoint)
            {
                case "Bluetooth": result = Properties.Resources.Message_Bluetooth;
                    break;
                case "Canopen": result = Properties.Resources.Message_CANOpen;
                    break;
                case "ModbusSerial": result = Properties.Resources.Message_ModbusSerial;
                    break;
                case "MBTCP": result = Properties.Resources.Message_ModbusTCP;
                    break;
                case "Ethernet": result = Properties.Resources.Message_Ethernet;
                    break;
                case "RemoteGateway": result = Properties.Resources.Message_Remotegateway;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Starts a device scan, or stops the running one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReScan_Click(object sender, RoutedEventArgs e)
        {
            // A click while scanning cancels: the test is cancelled, the page returns to its idle
            // state and the host panel reselects a device.
            if (isScannedStarted)
            {
                presenter.CancelTest();
                isScannedStarted = false;
                UpdateUiWithScanResultState(isScannedStarted);
                deviceHostPnl.SetDeviceSelection();
                return;
            }

            // Ethernet scans need the discovery service. If elevation fails, the method returns
            // without a message; if the service still is not running, an error box is shown. In
            // both cases nothing in the UI has changed yet.
            if (isIPV6Selected)
            {
                presenter.CheckAndStartService();
                if (!presenter.IsElevationSuccess)
                {
                    return;
                }
                if (!presenter.IsServiceStarted)
                {
                    MessageBox.Show(Properties.Resources.Message_ServiceNotFound, Properties.Resources.Title__DiscoveryServiceNotStarted, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // The flag is raised before the serial auto-adaptation check. If the user declines
            // that message, the same reset as a stop click clears it and restores the UI.
            isScannedStarted = true;
            if (presenter.ActiveConnection == MonoDropType.ModbusSerial
                && presenter.IsAutoAdaptationChecked()
                && !presenter.ShowMessageOnAutoAdaptationChecked())
            {
                isScannedStarted = false;
                presenter.CancelTest();
                UpdateUiWithScanResultState(isScannedStarted);
                deviceHostPnl.SetDeviceSelection();
                return;
            }

            // The UI switches to the scanning state before TestConnection, so the progress labels
            // and stop image are visible while the presenter works.
            UpdateUiWithScanResultState(isScannedStarted);
            presenter.TestConnection();

            // Stored results are keyed by uiUpdater.MonoDrop. When an entry exists, it takes the
            // presenter's scan infos as they stand after TestConnection, filtered by
            // GetDevicesWithValidId, plus a DateTime.Now.ToString() timestamp in the current
            // culture's format. Nothing is written to disk here; SaveScanDeviceInformation does
            // that.
            ScanDevicesPersistantInfo scanDevicesPersistantInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(uiUpdater.MonoDrop.ToString());
            if (scanDevicesPersistantInfo != null)
            {
                scanDevicesPersistantInfo.ScanInfos = ScanDevicePersistanceUtility.GetDevicesWithValidId(presenter.ScanIdentificationInfos);
                scanDevicesPersistantInfo.LastScanDateTime = DateTime.Now.ToString();
                lastScan.Content = String.Format(Properties.Resources.Label_Last_Scan_DateTime, scanDevicesPersistantInfo.LastScanDateTime);
            }
        }

        /// <summary>
        /// Update the UI base on the last scan state.Can used for scan start or stop update
        /// </summary>
        /// <param name="scanOperationState">true if start scanning initiated else false.</param>
        public void UpdateUiWithScanResultState(Boolean scanOperationState)
        {

            // Setting the field first keeps it consistent with the UI when this public method is
            // called from outside the class.
            isScannedStarted = scanOperationState;
            ImageSource imageSource;
            if (scanOperationState)
            {
                // Starting a scan clears earlier results from both the host panel and
                // presenter.View.ScannedDevicesList and drops the selection. It also disables
                // connect, apply, cancel, protocol selection and advanced settings until the scan
                // stops.
                deviceHostPnl.ClearControls();
                deviceHostPnl.UpdateBackGround();
                UpdateDeviceInformation(null);
                btnConnect.IsEnabled = false;
                btnApply.IsEnabled = false;
                btnCancel.IsEnabled = false;
                StkPanelProtocol.IsEnabled = false;
                BtnAdvance.IsEnabled = false;
                presenter.View.ScannedDevicesList.Clear();
                ScanProgressImage.Visibility = Visibility.Visible;
                lblScanPercentage.Visibility = Visibility.Visible;
                lblConnectionStatus.Visibility = Visibility.Visible;
                // The pack URI loads the stop image from assembly resources; the component name in
                // the URI must match the assembly that holds the image.
                imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SoMove.Modbus;component/Resources/Scan_stop1.png"));
                ScanBtnImage.Source = imageSource;

            }
            else
            {
                // Stopping clears and hides the progress labels and re-enables apply, cancel,
                // protocol selection and advanced settings. btnConnect stays disabled until
                // UpdateOkConnecteButtonState enables it.
                lblScanPercentage.Content = string.Empty;
                lblConnectionStatus.Content = string.Empty;
                ScanProgressImage.Visibility = Visibility.Hidden;
                lblScanPercentage.Visibility = Visibility.Hidden;
                lblConnectionStatus.Visibility = Visibility.Hidden;
                imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SoMove.Modbus;component/Resources/AutStore_wizard.png"));
                ScanBtnImage.Source = imageSource;
                btnApply.IsEnabled = true;
                btnCancel.IsEnabled = true;
                StkPanelProtocol.IsEnabled = true;
                BtnAdvance.IsEnabled = true;
                isScannedStarted = false;

            }
        }

        /// <summary>
        /// Update Ok and Connect button State.
        /// </summary>
        /// <param name="btnState">True if Button to be enabled else false</param>
        public void UpdateOkConnecteButtonState(Boolean btnState)
        {
            // Disabling also clears the connection status text, so no stale status sits next to a
            // disabled button; enabling leaves the text as it is.
            btnConnect.IsEnabled = btnState;
            if (!btnState)
            {
                lblConnectionStatus.Content = string.Empty;
            }
        }

        /// <summary>
        /// Update Match Button State
        /// </summary>
        /// <param name="btnState">True if match button to be enabled else false</param>
        public void UpdateMatchButtonState(Boolean btnState)
        {

        }

        /// <summary>
        /// Update Device Info Panel
        /// </summary>
        /// <param name="selectedDtmInfo"></param>
        public void UpdateDeviceInformation(DtmInfo selectedDtmInfo)
        {
            // Keeps the info panel and the dtmInfo field pointing at the same object. Passing null
            // clears both, which makes ConnectToDevice and matching do nothing until a new device
            // is selected.
            deviceInfoPnl.DtmInfo = selectedDtmInfo;
            dtmInfo = selectedDtmInfo;
        }

        /// <summary>
        /// Behavioral code for button advance  control click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdvance_Click(object sender, RoutedEventArgs e)
        {
            if (presenter != null)
            {
                // Connections other than Ethernet and Modbus TCP use presenter.EditSettings; those
                // two use the communication settings dialog. Either way, settings are saved before
                // the summary is rebuilt, so it reads the new parameter values.
                if (!isIPV6Selected && presenter.ActiveConnection != MonoDropType.MBTCP)
                {
                    presenter.EditSettings();
                    presenter.SaveEditConnectionSettings();
                    UpdateProtocolInformation();
                }
                else
                {
                    presenter.ShowCommSettingsDailog();
                    presenter.SaveEditConnectionSettings();
                    UpdateProtocolInformation();
                }

            }
        }

        /// <summary>
        /// Behavioral code when a protocol button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProtocol_Click(object sender, RoutedEventArgs e)
        {
            // The previous protocol is read before UpdateProtocolSelectionView replaces uiUpdater,
            // so uiUpdater must already be set. UpdateDevicePersistanceView compares this value
            // with the new one to decide whether to reload stored results.
            Button button = sender as Button;
            MonoDropType monoDropType = this.uiUpdater.MonoDrop;
            // Both the presenter's flag and this control's flag are reset for every click, and set
            // again only in the Ethernet case.
            presenter.IsIPV6Selected = isIPV6Selected = false;
            System.Windows.Input.Cursor currCursor = this.Cursor;
            if (button != null)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                btnReScan.IsEnabled = true;

                // Each non-Ethernet button re-enables the advanced button if needed; Ethernet
                // leaves it as it was.
                switch (button.Name)
                {
                    case "btn_MBSerial":
                        if (!BtnAdvance.IsEnabled)
                        {
                            BtnAdvance.IsEnabled = true;
                        }
                        UpdateProtocolSelectionView(MonoDropType.ModbusSerial);
                        break;
                    case "btn_Blutooth":
                        if (!BtnAdvance.IsEnabled)
                        {
                            BtnAdvance.IsEnabled = true;
                        }
                        UpdateProtocolSelectionView(MonoDropType.Bluetooth);
                        break;
                    case "btn_Mbtcp":
                        if (!BtnAdvance.IsEnabled)
                        {
                            BtnAdvance.IsEnabled = true;
                        }
                        UpdateProtocolSelectionView(MonoDropType.MBTCP);
                        break;
                    case "btn_Canopen":
                        if (!BtnAdvance.IsEnabled)
                        {
                            BtnAdvance.IsEnabled = true;
                        }
                        UpdateProtocolSelectionView(MonoDropType.Canopen);
                        break;
                    case "btn_RemoteGateway":
                        if (!BtnAdvance.IsEnabled)
                        {
                            BtnAdvance.IsEnabled = true;
                        }
                        UpdateProtocolSelectionView(MonoDropType.RemoteGateway);
                        break;
                    case "btn_EtherNet":
                        presenter.IsIPV6Selected = isIPV6Selected = true;
                        UpdateProtocolSelectionView(MonoDropType.Ethernet);
                        break;
                }
            }
            // These also run when the sender is not a Button. In that case uiUpdater is unchanged,
            // the protocol comparison finds no change, and no stored results are reloaded.
            UpdateProtocolInformation();
            UpdateDevicePersistanceView(monoDropType);
            this.Cursor = currCursor;
        }

        /// <summary>
        /// Acts only when the protocol actually changed; for example, clicking Bluetooth while
        /// Bluetooth is already shown keeps the current device list. Otherwise the host panel is
        /// cleared and the stored entry for the new protocol, if any, is loaded.
        /// </summary>
        private void UpdateDevicePersistanceView(MonoDropType monoDrop)
        {
            //Load data from xml and diplay only if they differe from the original list for 'MonoDrop type'
            if (uiUpdater.MonoDrop != monoDrop)
            {
                deviceHostPnl.ClearControls();

                ScanDevicesPersistantInfo scanDevicesPersistantInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(uiUpdater.MonoDrop.ToString());

                if (scanDevicesPersistantInfo != null)
                {
                    // The presenter's scan infos are replaced even when the stored list is null,
                    // so results from the previous protocol are not carried over.
                    presenter.ScanIdentificationInfos = scanDevicesPersistantInfo.ScanInfos;
                    lastScan.Content = String.Format(Properties.Resources.Label_Last_Scan_DateTime, !string.IsNullOrEmpty(scanDevicesPersistantInfo.LastScanDateTime) ? scanDevicesPersistantInfo.LastScanDateTime : string.Empty);
                    if (scanDevicesPersistantInfo.ScanInfos != null)
                    {
                        presenter.View.ScannedDevicesList.Clear();
                        // With stored results, the list is rebuilt, the last selected device (or
                        // null when none was stored) is passed on, and the view reselects. Without
                        // them, the selection is cleared and connect is disabled. When no entry
                        // exists at all, the device list stays as cleared above.
                        if (scanDevicesPersistantInfo.LastSelectedDevice != null)
                        {
                            presenter.View.SetDeviceInfo(scanDevicesPersistantInfo.ScanInfos, scanDevicesPersistantInfo.LastSelectedDevice);
                        }
                        else
                        {
                            presenter.View.SetDeviceInfo(scanDevicesPersistantInfo.ScanInfos, null);
                        }

                        presenter.View.SetDeviceSelection();
                    }
                    else
                    {
                        UpdateDeviceInformation(null);
                        UpdateOkConnecteButtonState(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the Default protocol selection
        /// </summary>
        private void ClearDefaultProtocolSelection()
        {
            // Resetting every protocol button first ensures at most one of them is the default
            // button after the switch in UpdateProtocolSelectionView.
            btn_MBSerial.IsDefault = false;
            btn_Blutooth.IsDefault = false;
            btn_Canopen.IsDefault = false;
            btn_Mbtcp.IsDefault = false;
            btn_RemoteGateway.IsDefault = false;
            btn_EtherNet.IsDefault = false;
        }

        /// <summary>
        /// Update the controls and right panel based on Protocol type
        /// </summary>
        /// <param name="monoDropType"></param>
        private void UpdateProtocolSelectionView(MonoDropType monoDropType)
        {
            // The default connection point is captured before the updater is set up, so the later
            // name comparison can detect a different default point afterwards.
            IConnectionPoint mainDevice = this.presenter.ProjectService.DefaultConnectionPoint;
            this.uiUpdater = null;
            this.ClearDefaultProtocolSelection();

            // Tooltips are only added here, never removed. The CANopen, TCP, serial and remote
            // gateway buttons take their enabled state from the presenter's support flags, with
            // remote gateway following serial support.
            if (!presenter.SupportTCP)
                btn_Mbtcp.ToolTip = MelteRel.Modbus.Properties.Resources.ToolTip_ModbusError;

            if (!presenter.SupportCAN)
                btn_Canopen.ToolTip = MelteRel.Modbus.Properties.Resources.ToolTip_CANOpenError;

            if (!presenter.SupportModbusSerial)
            {
                btn_MBSerial.ToolTip = MelteRel.Modbus.Properties.Resources.ToolTip_ModbusError;
                btn_RemoteGateway.ToolTip = MelteRel.Modbus.Properties.Resources.ToolTip_ModbusError;
            }


            btn_Canopen.IsEnabled = presenter.SupportCAN;
            btn_Mbtcp.IsEnabled = presenter.SupportTCP;
            btn_MBSerial.IsEnabled = presenter.SupportModbusSerial;
            btn_RemoteGateway.IsEnabled = presenter.SupportModbusSerial;

            // Visibility follows the isIPV6Selected field, not the argument, so this call hides
            // the info rows unless the field is already true. In the Ethernet case, the later call
            // shows them only if the field was true on entry, as btnProtocol_Click and
            // UpdateConnectionSettings arrange.
            ManageVisibilityForIPV6SpecificMessages(false);

            // Each listed type gets its own updater and marks its button as default. An unlisted
            // value leaves uiUpdater null, so the host panel keeps its previous updater.
            switch (monoDropType)
            {
                case MonoDropType.ModbusSerial:
                    this.uiUpdater = new MbSerialUiUpdater();
                    btn_MBSerial.IsDefault = true;
                    break;
                case MonoDropType.Bluetooth:
                    this.uiUpdater = new BlueToothUiUpdater();
                    btn_Blutooth.IsDefault = true;
                    break;
                case MonoDropType.MBTCP:
                    this.uiUpdater = new MbTcpUiUpdater();
                    btn_Mbtcp.IsDefault = true;
                    break;
                case MonoDropType.Canopen:
                    this.uiUpdater = new CanOpenUiUpdater();
                    btn_Canopen.IsDefault = true;
                    break;
                case MonoDropType.RemoteGateway:
                    this.uiUpdater = new RemoteGateWayUiUpdater();
                    btn_RemoteGateway.IsDefault = true;
                    break;
                case MonoDropType.Ethernet:
                    this.uiUpdater = new EtherNetUiUpdater();
                    ManageVisibilityForIPV6SpecificMessages(true);
                    // Ethernet also starts discovery when the presenter reports the service is not
                    // running, and keeps the result in isServiceStarted.
                    presenter.IsIPV6Selected = isIPV6Selected = true;
                    if (!presenter.IsServiceStarted)
                    {
                        isServiceStarted = presenter.StartIpv6Discovery();
                    }
                    btn_EtherNet.IsDefault = true;
                    break;
            }
            if (uiUpdater != null)
            {
                // The updater sets up the default connection point for its protocol before the
                // host panel receives the updater and redraws.
                this.uiUpdater.SetDefaultConnectionPoint(this.presenter);
                this.uiUpdater.MonoDrop = monoDropType;
                deviceHostPnl.UiUpdater = this.uiUpdater;
                deviceHostPnl.UpdateBackGround();
            }


            // The topology is updated only in a non-transient project whose default connection
            // point name changed, compared case-insensitively. The new default point's DTM is
            // opened, and MoveDTM receives the active node's DTM id, the previous and new default
            // points' DTM ids, and the first communication channel id of the opened DTM.
            if (presenter.ProjectService.ActiveProject != presenter.ProjectService.TransientProject)
            {
                if (String.Compare(mainDevice.Name, presenter.ProjectService.DefaultConnectionPoint.Name, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // The using block disposes the opened proxy after the move, and an exception
                    // raised inside the try does not propagate, so the protocol switch completes.
                    using (IDTMProxy mainDTMProxy = presenter.ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                    {
                        try
                        {
                            presenter.ProjectService.Project.ProjectInternal.Topology.MoveDTM(presenter.ProjectService.ActiveNode.DTMListItem.DTMID, mainDevice.DTMListItem.DTMID, presenter.ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, mainDTMProxy.CommChannels[0].ChannelID, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Row heights of 15 and 23 make room for the two info labels; a height of 0 collapses
        /// those rows so the device list takes the space.
        /// </summary>
        private void ManageVisibilityForIPV6SpecificMessages(Boolean isVisible)
        {
            if (isIPV6Selected)
            {
                grdDeviceList.RowDefinitions[1].Height = new GridLength(15);
                grdDeviceList.RowDefinitions[2].Height = new GridLength(23);
                lbl_InfoMessage.Visibility = Visibility.Visible;
                lbl_InfoMessage_firewall.Visibility = Visibility.Visible;
            }
            else
            {
                grdDeviceList.RowDefinitions[1].Height = new GridLength(0);
                grdDeviceList.RowDefinitions[2].Height = new GridLength(0);
                lbl_InfoMessage.Visibility = Visibility.Hidden;
                lbl_InfoMessage_firewall.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Kills the first running process whose name equals the gateway name exactly, using an
        /// ordinal, case-sensitive comparison, and stops searching after it.
        /// </summary>
        private void StopProxy()
        {
            System.Diagnostics.Process[] processList = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process current in processList)
            {
                if (string.Equals(current.ProcessName, "SoMoveGateway"))
                {
                    current.Kill();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns without starting anything when two or more processes with the gateway name are
        /// found; otherwise starts one by name with a hidden window.
        /// </summary>
        private void StartProxy()
        {
            System.Diagnostics.Process[] proxyArray = System.Diagnostics.Process.GetProcessesByName("SoMoveGateway");
            if (proxyArray.Length > 1)
            {
                return;
            }
            System.Diagnostics.ProcessStartInfo startGateway = new System.Diagnostics.ProcessStartInfo("SoMoveGateway");
            startGateway.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            System.Diagnostics.Process.Start(startGateway);
        }

        private void ScanDeviceWPFUcChecked(object sender, RoutedEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Update Connection Status for progress bar and user message
        /// </summary>
        /// <param name="connectionStatus"></param>
        public void UpdateConnectionStatus(ConnectionStatus connectionStatus)
        {
            // A status update ends the visible progress: the percentage and progress image are
            // hidden, the status text is cleared, and the status goes to the host panel's updater
            // for redrawing, so UpdateProtocolSelectionView must have assigned one.
            lblConnectionStatus.Content = String.Empty;
            lblScanPercentage.Visibility = Visibility.Hidden;
            ScanProgressImage.Visibility = Visibility.Hidden;
            deviceHostPnl.UiUpdater.ConnectionStatus = connectionStatus;
            deviceHostPnl.UpdateBackGround();
        }

        #endregion UI Helper methods

        #region Control's Event Handling
        /// <summary>
        /// Button Cancel Click Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (presenter != null)
            {
                // The dialog result is set before Close so the caller sees Cancel.
                presenter.View.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                presenter.Close();
            }
        }

        private void SaveScanDeviceInformation()
        {
            // The entry is looked up by presenter.ActiveConnection. It receives the valid-id scan
            // results and, when an updater exists, that updater's protocol name. The stored data
            // is saved even when no entry was found.
            ScanDevicesPersistantInfo scanDevicesPersistantInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(presenter.ActiveConnection.ToString());

            if (scanDevicesPersistantInfo != null)
            {
                // Save only values which are needed
                scanDevicesPersistantInfo.ScanInfos = ScanDevicePersistanceUtility.GetDevicesWithValidId(presenter.ScanIdentificationInfos);

                if (uiUpdater != null)
                {
                    scanDevicesPersistantInfo.ConnectionPoint = this.uiUpdater.MonoDrop.ToString();
                }
            }

            ScanDevicePersistanceUtility.SaveLastScanDeviceInformation();
        }

        public void ConnectToDevice()
        {
            // Connecting needs a selected device that either matches exactly or has been matched
            // to a DTM; otherwise the click is ignored and the dialog stays open.
            if ((dtmInfo != null))
            {
                if (dtmInfo.IsExactMatch || dtmInfo.MatchedDeviceDtm != null)
                {
                    // Subscribers run before settings are saved and the dialog closes.
                    if (OnConncetClicked != null)
                    {
                        OnConncetClicked(null, null);
                    }
                    presenter.SaveEditConnectionSettings();
                    this.SaveScanDeviceInformation();
                    // OK marks a connect, while btnApply_Click uses Yes and btnCancel_Click uses
                    // Cancel, so the caller can tell the three outcomes apart.
                    presenter.View.DialogResult = System.Windows.Forms.DialogResult.OK;
                    presenter.Close();
                }
            }
        }
        /// <summary>
        /// Call Back for connect button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            ConnectToDevice();
        }

        /// <summary>
        /// Button Apply click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {

            // Apply saves settings and scan results without requiring a selected device, then
            // closes with Yes; here the result is set before saving.
            presenter.View.DialogResult = System.Windows.Forms.DialogResult.Yes;
            presenter.SaveEditConnectionSettings();
            this.SaveScanDeviceInformation();
            presenter.Close();
        }

        public DtmInfo LastSelecteDtmInfo
        {
            get { return this.dtmInfo; }
        }

        /// <summary>
        /// Result of the last match; SetDefaultConnectionSettings and UpdateConnectionSettings
        /// reset it to null.
        /// </summary>
        public DeviceTypeInfo MatchedDeviceTypeInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Button Match click handler,
        /// calls presenter to open a modal SR dialog. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMatch_Click(object sender, RoutedEventArgs e)
        {
            // The match result, null or not, replaces any earlier match on the selected device,
            // and the host panel then redraws the selected entry; MatchDevice does the same for
            // callers outside the control.
            if (dtmInfo != null)
            {
                MatchedDeviceTypeInfo = presenter.MatchDeviceToDtm();
                this.dtmInfo.MatchedDeviceDtm = MatchedDeviceTypeInfo;
                deviceHostPnl.UpdateSelectedControlInfo(dtmInfo);
            }

        }

        public void MatchDevice()
        {
            if (dtmInfo != null)
            {
                MatchedDeviceTypeInfo = presenter.MatchDeviceToDtm();
                this.dtmInfo.MatchedDeviceDtm = MatchedDeviceTypeInfo;
                deviceHostPnl.UpdateSelectedControlInfo(dtmInfo);
            }
        }

        /// <summary>
        /// Help button event handler.
        /// </summary>
        /// <param name="sender">sender, passed by callback</param>
        /// <param name="e">event object, passed by callback</param>
        private void BtnHelp_OnClick(object sender, RoutedEventArgs e)
        {
            if (presenter != null)
            {
                // The help topic id is passed as a string together with the TopicId navigator.
                presenter.ShowHelp(System.Windows.Forms.HelpNavigator.TopicId, "3041");
            }
        }
        #endregion Control's Event Handling
    }
}
