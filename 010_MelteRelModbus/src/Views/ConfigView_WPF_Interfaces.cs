/*
 * Declares two view contracts for WPF configuration. IConfigurationView_WPF covers showing scanned
 * devices and the device to preselect, scan progress, connectivity status, enabling and a modal
 * communication settings dialog. IProtocolUiUpdater holds per-protocol state: connection status, a
 * background image and the mono-drop type. It also receives a ConfigurationViewPresenter_WPF so it
 * can set that presenter's default connection point.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.WPFControls;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.Modbus.Views
{
    public interface IConfigurationView_WPF
    {
        void UpdateConnectivityStatus(ConnectionStatus connectionStatus);
        bool Enabled { get; set; }
        void ClearControls();
        void SetDeviceInfo(ScanIdentificationInfo[] scanInfos, ScanIdentificationInfo lastSelectedDevice);
        void SetDeviceSelection();
        DialogResult DialogResult { get; set; }
        Dictionary<string, ScanIdentificationInfo> ScannedDevicesList { get; set; }
        void ShowScanProgress(string scannedPercentage, string scanneProgress);
        ScanIdentificationInfo LastSelectedScanDevice { get; set; }
        bool AllowMatchDtm { get; set; }
        /// <summary>
        /// Only getters are exposed, so callers can read these two values but cannot assign them
        /// through the interface.
        /// </summary>
        DtmInfo LastSelectedDtmInfo { get; }
        DeviceTypeInfo MatchedDeviceTypeInfo { get; }
        /// <summary>
        /// The returned DialogResult tells the caller how the user closed the dialog.
        /// </summary>
        DialogResult ShowCommSettingsDialog(IConnectionPoint connPoint);
        void UpdateConnectionSettings(MonoDropType monoDropType);
        bool UIOperationEnabled { get; set; }
    }
    
    public interface IProtocolUiUpdater
    {        
        ConnectionStatus ConnectionStatus { get; set; }        
        System.Windows.Media.ImageSource BackgroundImage { get; }
        void SetDefaultConnectionPoint(ConfigurationViewPresenter_WPF configurationViewPresenterWpf);
        MonoDropType MonoDrop { get; set; }
    }
}
