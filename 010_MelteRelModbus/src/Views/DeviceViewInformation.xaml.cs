/*
 * Shows a device's identity and its communication settings in a WPF view, choosing between a
 * serial-style panel and an Ethernet panel. Assigning DtmInfo copies its text fields into the
 * labels and then reruns the visibility logic. Assigning Protocol reruns only that logic, so
 * either order of assignment ends with the panels matching both values. The Ethernet panel's
 * embedded and optional address rows appear only when a DtmInfo with the matching address is
 * present. ProtocolInformation carries the values shown on the non-Ethernet panel plus the flag
 * that picks the panel.
 */
using System.Windows.Controls;
using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.Modbus.Views
{
    public partial class DeviceViewInformation
    {
        DtmInfo dtmInfo;
        ProtocolInformation protocolInformation;
        #region Properties
        /// <summary>
        /// The setter fills every device label, or clears them all on null, and then refreshes
        /// panel visibility.
        /// </summary>
        public DtmInfo DtmInfo
        {
            get
            {
                return dtmInfo;
            }
            set
            {
                dtmInfo = value;
                SetDeviceInformation();
            }
        }

        /// <summary>
        /// The setter leaves the device labels alone and only re-evaluates which panel and rows are
        /// visible, so labels filled earlier through DtmInfo stay as they were.
        /// </summary>
        public ProtocolInformation Protocol
        {
            get
            {
                return protocolInformation;
            }
            set
            {
                protocolInformation = value;
                ManageCommInfoControlStates();
            }
        }
        #endregion
        public DeviceViewInformation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null Protocol falls into the non-Ethernet branch, so the serial panel is the default.
        /// Hidden, unlike Collapsed, keeps the layout space of the controls it hides.
        /// </summary>
        private void ManageCommInfoControlStates()
        {
            if (Protocol != null && Protocol.isEthernetSelected)
            {
                CommunicationInfo.Visibility = System.Windows.Visibility.Hidden;
                CommunicationInfoEth.Visibility = System.Windows.Visibility.Visible;
                lblDeviceFWVersion.Visibility = lblDeviceFWVersionValue.Visibility = System.Windows.Visibility.Visible;
                // Without DtmInfo there are no addresses to show, so the else branch hides both
                // address rows.
                if (DtmInfo != null)
                {
                    if (!string.IsNullOrEmpty(DtmInfo.EmbAddress))
                    {
                        CommunicationInfoEth.lblEmbAddress.Visibility = CommunicationInfoEth.lblEmbIPAddressValue.Visibility = CommunicationInfoEth.BtnEmbEdit.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        CommunicationInfoEth.lblEmbAddress.Visibility = CommunicationInfoEth.lblEmbIPAddressValue.Visibility = CommunicationInfoEth.BtnEmbEdit.Visibility = System.Windows.Visibility.Hidden;
                    }
                    CommunicationInfoEth.BtnEmbEdit.IsEnabled = !string.IsNullOrEmpty(dtmInfo.EmbAddress);

                    // The optional row needs both the presence flag and a non-empty address. For
                    // example, IsOptPresent false with OptAddress set hides the row. The edit
                    // button is still enabled from the address alone, but it stays invisible along
                    // with its row.
                    if (dtmInfo.IsOptPresent && !string.IsNullOrEmpty(DtmInfo.OptAddress))
                    {
                        CommunicationInfoEth.lblAdvAddress.Visibility = CommunicationInfoEth.lblAdvIPAddressValue.Visibility = CommunicationInfoEth.BtnAdvEdit.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        CommunicationInfoEth.lblAdvAddress.Visibility = CommunicationInfoEth.lblAdvIPAddressValue.Visibility = CommunicationInfoEth.BtnAdvEdit.Visibility = System.Windows.Visibility.Hidden;
                    }
                    CommunicationInfoEth.BtnAdvEdit.IsEnabled = !string.IsNullOrEmpty(DtmInfo.OptAddress);
                }
                else
                {
                    CommunicationInfoEth.lblEmbAddress.Visibility = CommunicationInfoEth.lblEmbIPAddressValue.Visibility = CommunicationInfoEth.BtnEmbEdit.Visibility = System.Windows.Visibility.Hidden;
                    CommunicationInfoEth.lblAdvAddress.Visibility = CommunicationInfoEth.lblAdvIPAddressValue.Visibility = CommunicationInfoEth.BtnAdvEdit.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                CommunicationInfo.Visibility = System.Windows.Visibility.Visible;
                CommunicationInfoEth.Visibility = System.Windows.Visibility.Hidden;
                lblDeviceFWVersion.Visibility = lblDeviceFWVersionValue.Visibility = System.Windows.Visibility.Hidden;
                // With a null Protocol the serial panel is shown, but its labels keep whatever
                // text they held before.
                if (Protocol != null)
                {
                    CommunicationInfo.lblSelectedProtocol.Content = Protocol.SelectedProtocol;
                    CommunicationInfo.lblComPort.Content = Protocol.CommunicationPort;
                    CommunicationInfo.lblIPAddress.Content = Protocol.CommunicationIp;
                }
            }
        }

        /// <summary>
        /// Applies the same panel choice as ManageCommInfoControlStates but sets only whether the
        /// edit buttons are enabled, not the per-row visibility. When Ethernet is selected and
        /// DtmInfo is null, it hides the serial panel and leaves the Ethernet panel's visibility
        /// unchanged.
        /// </summary>
        private void SetProtocolInformation()
        {
            if (Protocol != null && Protocol.isEthernetSelected)
            {
                CommunicationInfo.Visibility = System.Windows.Visibility.Hidden;
                if (dtmInfo != null)
                {
                    CommunicationInfoEth.Visibility = lblDeviceFWVersion.Visibility = lblDeviceFWVersionValue.Visibility = System.Windows.Visibility.Visible;
                    CommunicationInfoEth.BtnEmbEdit.IsEnabled = !string.IsNullOrEmpty(dtmInfo.EmbAddress);
                    CommunicationInfoEth.BtnAdvEdit.IsEnabled = !string.IsNullOrEmpty(dtmInfo.OptAddress);
                    return;
                }
            }
            else
            {
                CommunicationInfo.Visibility = System.Windows.Visibility.Visible;
                CommunicationInfoEth.Visibility = lblDeviceFWVersion.Visibility = lblDeviceFWVersionValue.Visibility = System.Windows.Visibility.Hidden;
                if (Protocol != null)
                {
                    CommunicationInfo.lblSelectedProtocol.Content = Protocol.SelectedProtocol;
                    CommunicationInfo.lblComPort.Content = Protocol.CommunicationPort;
                    CommunicationInfo.lblIPAddress.Content = Protocol.CommunicationIp;
                }
            }
        }

        /// <summary>
        /// The address labels are written even while the Ethernet panel is hidden, so a later
        /// Protocol change shows them without DtmInfo being set again.
        /// </summary>
        private void SetDeviceInformation()
        {
            if (dtmInfo != null)
            {
                lblDevieNameValue.Content = DtmInfo.DeviceName;
                lblDevieTypeValue.Content = DtmInfo.DeviceType;
                lblDtmVersionValue.Content = DtmInfo.DtmVersion;
                lblReferenceValue.Content = DtmInfo.DeviceReference;
                lblDeviceFWVersionValue.Content = DtmInfo.DeviceFwVersion;
                CommunicationInfoEth.lblEmbIPAddressValue.Content = DtmInfo.EmbAddress;
                CommunicationInfoEth.lblAdvIPAddressValue.Content = DtmInfo.OptAddress;
            }
            else
            {
                lblDevieNameValue.Content = string.Empty;
                lblDevieTypeValue.Content = string.Empty;
                lblDtmVersionValue.Content = string.Empty;
                lblReferenceValue.Content = string.Empty;
                lblDeviceFWVersionValue.Content = string.Empty;
                CommunicationInfoEth.lblEmbIPAddressValue.Content = string.Empty;
                CommunicationInfoEth.lblAdvIPAddressValue.Content = string.Empty;
            }
            // Runs last so the row visibility and button states reflect the EmbAddress and
            // OptAddress values just written.
            ManageCommInfoControlStates();
        }
    }

    /// <summary>
    /// Plain data holder. isEthernetSelected decides which panel is shown, and the three strings
    /// appear only on the non-Ethernet panel.
    /// </summary>
    public class ProtocolInformation
    {
        #region Properties
        public string SelectedProtocol { get; set; }
        public string CommunicationPort { get; set; }
        public string CommunicationIp { get; set; }
        public bool isEthernetSelected { get; set; }
        #endregion
    }
}
