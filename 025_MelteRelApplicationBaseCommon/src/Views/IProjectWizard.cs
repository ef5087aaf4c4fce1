/*
 * Declares a project wizard view that lists device types and selects one, and switches between the
 * device selection screen and a topology screen hosting a given control and caption.
 */
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.Constants;

namespace MelteRel.ApplicationBase.Common.Views
{
    public interface IProjectWizard
    {
        void DisplayDevices(System.Collections.Generic.List<DeviceTypeInfo> deviceTypeInfos);
        void SelectDevice(DeviceTypeInfo deviceTypeInfo);
        void ShowDeviceSelectionScreen();

        void ShowTopologyScreen(System.Windows.Forms.Control ctl, string caption);
        void ReleaseTopologyScreen();

        void SetDeviceSelectionView();
    }
}
