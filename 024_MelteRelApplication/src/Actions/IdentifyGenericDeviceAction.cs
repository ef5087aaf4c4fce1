/*
 * Shows an identification dialog for a scanned device, using the first catalog match for that
 * device. It reads the scanned type, revisions and manufacturer and passes them to
 * DeviceIdentificationView. If the first match has a catalog entry, that entry's bitmap is passed
 * as well; otherwise no image is passed. The sender-based Execute marks the action as executing
 * and runs it through ExecuteWithBusyStatus.
 */
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Application.Views;
using MelteRel.Infrastructure.Interface;
using MelteRel.Application.Helpers;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Modbus;
using MelteRel.Modbus.Views;
using MelteRel.ApplicationBase.Common;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\IdentifyGenericDeviceAction")]
    public class IdentifyGenericDeviceAction : ProgressActionBase
    {
        public override bool Execute(object args)
        {
            // Only ActionEventArgs<ScanIdentificationInfo> is accepted; any other argument,
            // including null, returns false.
            var scanArg = args as ActionEventArgs<ScanIdentificationInfo>;
            if (scanArg != null)
            {
                ScanIdentificationInfo selectedDevice = scanArg.Data;
                MatchingDeviceResult[] matchingDeviceRes = CatalogService.GetMatchingDeviceTypes(selectedDevice);

                // Only the first result is used, and it must carry scanned identification data; a
                // null or empty result set shows no dialog.
                if (matchingDeviceRes != null && matchingDeviceRes.Length > 0 && matchingDeviceRes[0].IdentificationFromScanning != null)
                {
                    var deviceInformation = matchingDeviceRes[0].IdentificationFromScanning;
                    var deviceInfoFromCatalog = matchingDeviceRes[0].IdentificationFromCatalog;
                    // A result with no catalog entry still gets a dialog, built from the scanned
                    // values with no image.
                    if (deviceInfoFromCatalog == null)
                    {
                        using (DeviceIdentificationView view = new DeviceIdentificationView(deviceInformation.IdType.Value,
                                                            deviceInformation.IdSoftwareRevision.Value,
                                                            deviceInformation.IdHardwareRevision.Value,
                                                            deviceInformation.IdManufacturer.Value, null))
                        {
                            view.ShowDialog(ShellService.GetShellHandle());
                        }
                    }
                    else
                    {
                        // Uses the catalog bitmap for the AlwaysAvailable device state as the
                        // dialog image.
                        var image = deviceInfoFromCatalog.DeviceTypes.DeviceBitmaps.GetBitmap(DTMDeviceState.AlwaysAvailable);
                        using (DeviceIdentificationView view = new DeviceIdentificationView(deviceInformation.IdType.Value,
                                                    deviceInformation.IdSoftwareRevision.Value,
                                                    deviceInformation.IdHardwareRevision.Value,
                                                    deviceInformation.IdManufacturer.Value,
                                                    image))
                        {
                            view.ShowDialog(ShellService.GetShellHandle());
                        }
                    }
                }
                // Returns true for any valid argument, even when no match was found and no dialog
                // was shown.
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Execute(object sender, object args)
        {
            // isExecuting is set to true while the busy-status run is in progress.
            isExecuting = true;
            ExecuteWithBusyStatus(args);
            isExecuting = false;
        }

        
    }
}
