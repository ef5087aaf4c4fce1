/*
 * Reads and writes a device's IPv4 settings and name through an injected IPV6GatewayClient,
 * showing them in a WPF settings panel hosted inside this Windows Forms control.
 * InitializeIpFields fills the panel and records whether the device uses the option or the
 * embedded card, and the Set-to-device action later uses that card type to choose its setter. On
 * load, and then every 3000 ms from the designer timer, the control polls the device status and
 * swaps a status image. Panel button clicks are routed by button name to set, locate or restart
 * actions, and restart first asks for confirmation in a modal RestartWarningDialog.
 * InitializeDeviceInfoFields should supply the DtmInfo before polling or any button action,
 * because each of them reads its Address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Microsoft.Practices.ObjectBuilder;
using System.ServiceModel;
using SoMoveIPV6Service;
using MelteRel.Modbus.Ipv6HelperService;
using MelteRel.Modbus.Properties;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Collections;

namespace MelteRel.Modbus.Views
{
    public partial class QuickIpSettingsDialog : System.Windows.Forms.UserControl, ISmartPartInfoProvider, IQuickIpSettingsDialog
    {
        /// <summary>
        /// The presenter is created by the [CreateNew] property below, which also links the
        /// presenter back to this view.
        /// </summary>
        private QuickIpSettingsPresenter presenter = null;
        /// <summary>
        /// Injected through Ipv6HelperService. InitializeIpFields and UpdateDeviceStatus do nothing
        /// while it is null.
        /// </summary>
        private IPV6GatewayClient ipv6helperService = null;
        private IMessageBoxService _messageService = null;
        private WorkItem workItem;
        /// <summary>
        /// Starts as Cancel and is only read here, through the DialogResult property.
        /// </summary>
        DialogResult dialogResult = DialogResult.Cancel;
        #region Properties
        /// <summary>
        /// When the container builds the presenter, the setter points its View at this control and
        /// subscribes to the panel's button click event. ipv4QuickSettings_Click is therefore wired
        /// only once a presenter has been assigned.
        /// </summary>
        [CreateNew]
        public QuickIpSettingsPresenter Presenter
        {
            set
            {
                this.presenter = value;
                this.presenter.View = this;
                ipv4AddressQuickSettings1.Click +=new Ipv4AddressQuickSettings.Ipv4ButtonClickEvent(ipv4QuickSettings_Click);
            }
            get
            {
                return presenter;
            }
        }

        /// <summary>
        /// Marked as a required dependency, so the builder fails if no IPV6GatewayClient service is
        /// registered. It is write-only, and the class uses the backing field.
        /// </summary>
        [ServiceDependency(Required=true,Type= typeof(IPV6GatewayClient))]
        public IPV6GatewayClient Ipv6HelperService
        {
            set
            {
                this.ipv6helperService = value;
            }
        }
        /// <summary>
        /// MessageService Property.The Service object used to display message box for the application
        /// </summary>
        [ServiceDependency()]
        public IMessageBoxService MessageService
        {
            get
            {
                return _messageService;
            }
            set
            {
                _messageService = value;
            }
        }

        /// <summary>
        /// WorkItem Property. The workItem hosting this UserControl
        /// </summary>
        [ServiceDependency()]
        public WorkItem WorkItem
        {
            get
            {
                return workItem;
            }
            set
            {
                this.workItem = value;
            }
        }

        public DialogResult DialogResult { get { return dialogResult; } }

        #endregion

        #region Constructors
        public QuickIpSettingsDialog()
        {
            InitializeComponent();
        }
        #endregion    
        #region ISmartPartInfoProvider implementation
        /// <summary>
        /// Describes how the workspace shows this control. The window is modal, 883 by 476, centred
        /// on its parent and not resizable, with a close box but no minimize or maximize box, and
        /// its title comes from the resources. The type argument is not used.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo smartPartInfo = new FormSmartPartInfo();
            smartPartInfo.Width = 883;
            smartPartInfo.Height = 476;
            smartPartInfo.ControlBox = true;
            smartPartInfo.MaximizeBox = false;
            smartPartInfo.MinimizeBox = false;
            smartPartInfo.ShowModal = true;
            smartPartInfo.ShowInTaskBar = false;
            smartPartInfo.FormStartPostion = FormStartPosition.CenterParent;
            smartPartInfo.AllowResize = false;
            smartPartInfo.Title = Resources.Title_QuickIpSettings;
            smartPartInfo.ShowIcon = false;
            return smartPartInfo;
        }
        #endregion ISmartPartInfoProvider implementation
        
        #region  Public Methods
        /// <summary>
        /// Returns true when the service exists, no call throws and the info array has more than
        /// one element. The same values go into both the plain and the _CS copy of each field.
        /// </summary>
        public bool InitializeIpFields(string address, bool isOption)
        {
            bool ret = false;

            if (ipv6helperService != null)
            {
                string deviceName = string.Empty;
                // This default array of four nulls is kept if the channel is not Opened. In that
                // case the name is blank, the length check below passes, the IP fields are set to
                // null, and the method still returns true.
                string[] _deviceInfo = new string[4];
                try
                {
                    if (ipv6helperService.State == CommunicationState.Opened)
                    {
                        deviceName = ipv6helperService.GetDeviceName(address);
                        // The card type is saved on the panel so that btn_SetToDevice later calls
                        // the matching SetOpt or SetEmb method.
                        if (isOption)
                        {
                            ipv4AddressQuickSettings1.CardType = EnumCardType.OPTION;
                            _deviceInfo = ipv6helperService.GetOptDeviceInfo(address);
                        }
                        else
                        {
                            ipv4AddressQuickSettings1.CardType = EnumCardType.EMBEDED;
                            _deviceInfo = ipv6helperService.GetEmbDeviceInfo(address);
                        }
                    }

                    // Removes any NUL characters from the name before it is shown.
                    ipv4AddressQuickSettings1.txt_DeviceName.Text = deviceName.Replace("\0", string.Empty);
                    if (_deviceInfo.Length > 1)
                    {
                        ipv4AddressQuickSettings1.cmb_IpMode_CS.SelectedValue =
                        ipv4AddressQuickSettings1.cmb_IpMode.SelectedValue = _deviceInfo[0];

                        ipv4AddressQuickSettings1.ipCtl_IpAddress_CS.Text = ipv4AddressQuickSettings1.ipCtl_IpAddress.Text = _deviceInfo[1];
                        ipv4AddressQuickSettings1.ipCtl_SubnetMask_CS.Text = ipv4AddressQuickSettings1.ipCtl_SubnetMask.Text = _deviceInfo[2];
                        ipv4AddressQuickSettings1.ipCtl_GatewayAddress_CS.Text = ipv4AddressQuickSettings1.ipCtl_GatewayAddress.Text = _deviceInfo[3];
                        ret = true;
                    }
                }
                catch (Exception ex)
                {
                    // Every failure is reported as a service time-out, including a failed call, a
                    // closed or faulted channel, or a too-short array, and the method then returns
                    // false.
                    this.MessageService.Show(Resources.Message_ServiceTimeOut, Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// The Address of this object is the device key for every later status, set, locate and
        /// restart call.
        /// </summary>
        public void InitializeDeviceInfoFields(ApplicationBase.Common.DataObjects.DtmInfo dtmInfo)
        {
            ipv4AddressQuickSettings1.DtmInfo = dtmInfo;
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Fires every 3000 ms, the interval set in the designer.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateDeviceStatus();
        }

        /// <summary>
        /// Shows the in-network image for READY, UPDATE and FAULTY, and the not-in-network image
        /// for any other status. It resets the cursor only in the in-network case.
        /// </summary>
        private void UpdateDeviceStatus()
        {
            if (ipv6helperService != null)
            {
                try
                {
                    if (ipv6helperService.State == CommunicationState.Opened)
                    {
                        // This throws if DtmInfo has not been set yet. The catch below then stops
                        // polling.
                        var status = ipv6helperService.GetDeviceStatus(ipv4AddressQuickSettings1.DtmInfo.Address);
                        switch (status)
                        {
                            case EStatus.READY:
                            case EStatus.UPDATE:
                            case EStatus.FAULTY:
                                ipv4AddressQuickSettings1.img_Status.Source = new BitmapImage(new Uri(@"pack://application:,,,/Somove.Modbus;component/resources/In-network.png", UriKind.RelativeOrAbsolute));
                                Cursor = Cursors.Default;
                                break;
                            case EStatus.DISCONNECTED:
                                ipv4AddressQuickSettings1.img_Status.Source = new BitmapImage(new Uri(@"pack://application:,,,/Somove.Modbus;component/resources/Not-in-network.png", UriKind.RelativeOrAbsolute));
                                break;
                            default:
                                ipv4AddressQuickSettings1.img_Status.Source = new BitmapImage(new Uri(@"pack://application:,,,/Somove.Modbus;component/resources/Not-in-network.png", UriKind.RelativeOrAbsolute));
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure stops polling, and no code in this class starts the timer again
                    // after Load.
                    timer1.Stop();
                }
            }

        }

        /// <summary>
        /// Handles every button in the settings panel. The source is cast to a WPF Button, so a
        /// source that is not a button, or a channel that is not Opened, does nothing. The wait
        /// cursor shows for the whole action and is restored in the finally block, and an
        /// unexpected exception is shown with its stack trace as the caption.
        /// </summary>
        void ipv4QuickSettings_Click(object source, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = source as System.Windows.Controls.Button;
            // This is read once, before the switch. The locate and restart cases use it only to
            // check that the IP field is filled in.
            string ipAddress = ipv4AddressQuickSettings1.GetIpAddress();
            try
            {
                Cursor = Cursors.WaitCursor;
                if(ipv6helperService.State == CommunicationState.Opened && btn != null)
                {
                    switch (btn.Name)
                    {
                        case "btn_SetToDevice":
                            // The mode defaults to FIXED and changes only if the selected value's
                            // text matches an enum name. For example, "DHCP" gives DHCP, and any
                            // other text stays FIXED.
                            EIPMode ipMode = EIPMode.FIXED;
                            string sValue = ipv4AddressQuickSettings1.cmb_IpMode.SelectedValue.ToString();
                            if( sValue == EIPMode.BOOTP.ToString())
                            {
                                ipMode = EIPMode.BOOTP;
                            }
                            else if( sValue == EIPMode.DHCP.ToString())
                            {
                                ipMode = EIPMode.DHCP;
                            }

                            string _ipAddress = ipv4AddressQuickSettings1.GetIpAddress();
                            string _subnetMask = ipv4AddressQuickSettings1.GetSubNetMask();
                            string _gatewayAddress = ipv4AddressQuickSettings1.GetGatewayAddress();

                            try
                            {
                                bool ret = true;
                                // The address is written only when all three fields are filled in,
                                // but the device name is written in every case. Because the
                                // results are combined with &=, the success message appears only
                                // if every call that was made returned true. A false result shows
                                // nothing.
                                if (!string.IsNullOrEmpty(_ipAddress) && !string.IsNullOrEmpty(_subnetMask) && !string.IsNullOrEmpty(_gatewayAddress))
                                {
                                    if (ipv4AddressQuickSettings1.CardType == EnumCardType.OPTION)
                                    {
                                        ret &= ipv6helperService.SetOptIPAddress(ipv4AddressQuickSettings1.DtmInfo.Address, ipMode, _ipAddress, _subnetMask, _gatewayAddress);
                                    }
                                    else
                                    {
                                        ret &= ipv6helperService.SetEmbIPAddress(ipv4AddressQuickSettings1.DtmInfo.Address, ipMode, _ipAddress, _subnetMask, _gatewayAddress);
                                    }
                                }
                                // The name is read from the panel, which is not the same as the
                                // name loaded in InitializeIpFields.
                                string _devName = ipv4AddressQuickSettings1.GetDeviceName();

                                ret &= ipv6helperService.SetDeviceName(ipv4AddressQuickSettings1.DtmInfo.Address, _devName);

                                StringBuilder sbMessage = new StringBuilder("");
                                sbMessage.AppendLine(Resources.Message_QuickSettingsSuccessful);
                                sbMessage.AppendLine();
                                sbMessage = sbMessage.AppendLine(Resources.Message_QuickSettingsNote);
                                if (ret)
                                {
                                    this.MessageService.Show(sbMessage.ToString(), Resources.Title_QuickIpSettings);
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception from a set call is reported as a service time-out,
                                // and the outer handler is not reached.
                                this.MessageService.Show(Resources.Message_ServiceTimeOut, Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            break;
                        // The filled-in IP field acts only as a guard. The device is found by
                        // DtmInfo.Address, not by the typed address.
                        case "btn_LocateDevice":
                            if (!string.IsNullOrEmpty(ipAddress))
                            {
                                try
                                {                                    
                                     ipv6helperService.LocateDevice(ipv4AddressQuickSettings1.DtmInfo.Address);                                  
                                }
                                catch(Exception ex)
                                {
                                    this.MessageService.Show(Resources.Message_ServiceTimeOut, Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }                               
                            }
                            break;
                        // Gets the warning dialog registered in the WorkItem under
                        // "WarningDialog", or creates it, and shows it in the "ModalWindows"
                        // workspace. The result is read right after Show, so the code relies on
                        // the modal window having closed by then. The restart starts only on OK.
                        case "btn_RestartDevice":
                            if (!string.IsNullOrEmpty(ipAddress))
                            {
                                IWorkspace dlgWorkPlace = null;
                                ISmartPartInfoProvider container = null;
                                const string _dialogName = "WarningDialog";
                                try
                                {
                                    dlgWorkPlace = workItem.Workspaces["ModalWindows"];
                                    if (WorkItem != null && dlgWorkPlace != null)
                                    {
                                        IWarningDialog dlg = WorkItem.SmartParts.Get<RestartWarningDialog>(_dialogName);
                                        if (dlg == null)
                                        {
                                            dlg = WorkItem.SmartParts.AddNew(typeof(RestartWarningDialog), _dialogName) as IWarningDialog;
                                        }
                                        container = dlg as ISmartPartInfoProvider;
                                        if (dlg != null && container != null)
                                        {
                                            dlgWorkPlace.Show(dlg, container.GetSmartPartInfo(null));
                                            if (dlg.DialogResult == DialogResult.OK)
                                            {
                                                Cursor = Cursors.WaitCursor;    
                                                // The status image is switched to not-in-network
                                                // before the restart starts. The next timer poll
                                                // that sees READY, UPDATE or FAULTY switches it
                                                // back.
                                                ipv4AddressQuickSettings1.img_Status.Source = new BitmapImage(new Uri(@"pack://application:,,,/Somove.Modbus;component/resources/Not-in-network.png", UriKind.RelativeOrAbsolute));
                                             
                                                // The restart call runs on a new thread so that this
                                                // handler returns without waiting for it. The
                                                // address is passed as an object, and RestartDevice
                                                // turns it back into a string with ToString.
                                                Thread th = new Thread(new ParameterizedThreadStart(RestartDevice));                                              
                                                th.Start(ipv4AddressQuickSettings1.DtmInfo.Address);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.MessageService.Show(Resources.Message_ServiceTimeOut, Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                finally
                                {
                                    // Closes the dialog and removes it from the WorkItem, whether
                                    // or not the user confirmed. This lets the next restart click
                                    // create a fresh dialog whose DialogResult starts again at
                                    // Cancel.
                                    if (dlgWorkPlace != null && dlgWorkPlace.SmartParts != null)
                                    {
                                        if (dlgWorkPlace.SmartParts.Contains(container))
                                        {
                                            dlgWorkPlace.Close(container);
                                        }
                                        if (WorkItem.SmartParts.Contains(_dialogName))
                                        {
                                            WorkItem.SmartParts.Remove(container);
                                            container = null;
                                        }
                                    }
                                    if (WorkItem.Items.Contains(_dialogName))
                                    {
                                        WorkItem.Items.Remove(container);
                                        container = null;
                                    }
                                }
                            }
                            break;
                        default:
                            break;

                    }
                }
            }
            catch(Exception ex)
            {
                this.MessageService.Show(ex.Message, ex.StackTrace, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// This is the entry point of the restart thread. Any failure of the service call shows the
        /// time-out warning.
        /// </summary>
        public void RestartDevice(object  parameter)
        {
            try
            {
                ipv6helperService.RestartDevice(parameter.ToString());
            }
            catch (Exception ex)
            {
                this.MessageService.Show(Resources.Message_ServiceTimeOut, Resources.Title_ServiceTimeOut, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        /// <summary>
        /// Polls the status once right away, so the first image does not wait 3000 ms for the first
        /// timer tick.
        /// </summary>
        private void QuickIpSettingsDialog_Load(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
            UpdateDeviceStatus();
            timer1.Start();

        }
    }
}
