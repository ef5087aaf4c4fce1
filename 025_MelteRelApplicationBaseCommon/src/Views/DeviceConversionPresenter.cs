/*
 * Presenter behind a device conversion view. It lets the user pick a project file, opens that
 * project to find its first device DTM, reads that device's stored data and looks up the devices
 * it can be converted to. When at least one target exists, the source description is passed to the
 * view and the raw device data is returned. Otherwise the user is told and null comes back. Close
 * and OnViewSet only forward to the base presenter and the view.
 */
using System.Collections.Generic;
using System.IO;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Module;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class DeviceConversionPresenter : MelteRel.Infrastructure.Interface.Presenter<IDeviceConversionView>
    {
        internal void Close()
        {
            CloseView();
        }

        protected override void OnViewSet()
        {
            base.OnViewSet();
            View.InitializeView();
        }

        internal string SelectFileForConversion(string filter, string title)
        {
            // The shell handle is cast to IWin32Window, which throws if it is not one.
            return Utility.RequestUserForFile((IWin32Window)View.ShellService.GetShellHandle(), filter, title);
        }

        internal byte[] PrepareFileForConversion(string selectedFilePath)
        {
            byte[] deviceData = null;
            // A missing file returns null before any action runs.
            if (!File.Exists(selectedFilePath))
            {
                return null;
            }
            MelteRel.ApplicationBase.Interface.Actions.ActionEventArgs<string> paramter = new MelteRel.ApplicationBase.Interface.Actions.ActionEventArgs<string>(selectedFilePath);
            // The compatibility action runs on the file first; if it cancels or fails, null is
            // returned before the project is opened.
            View.ActionCatalog.Execute("SoMove:\\Common\\FileProtectionCompatibilityAction",                                        
                                        WorkItem, null, paramter);
            if (paramter.Cancel || paramter.ActionState == ActionState.Failed)
            {
                return null;
            }
            DeviceConversionInfo deviceConversionInfo = new DeviceConversionInfo
                                                            { SourceProjectFile = selectedFilePath };
            IFrameProject project = View.ProjectService.OpenProjectInternal(selectedFilePath);
            // With no DTMs, the device ID and ProgID stay unset and the storage lookup below runs
            // with those values.
            if (project.DTMs != null && project.DTMs.Count() != 0)
            {
                foreach (IDTMListItem device in project.DTMs)
                {
                    // Null and communication DTMs are skipped; the loop ends at the first Device
                    // DTM, because every path through that branch breaks.
                    if (device == null || device.DTMDeviceTypeInfo.DTMType == DTMType.Communication)
                    {
                        continue;
                    }
                    string progId = device.DTMDeviceTypeInfo.DTMProgID;
                    bool soMoveSupported = View.Ps3DbService.SupportsFdtSoMove(progId);
                    if (device.DTMDeviceTypeInfo.DTMType == DTMType.Device)
                    {
                        deviceConversionInfo.DeviceID = device.DTMID;
                        deviceConversionInfo.DeviceProgID = device.DTMDeviceTypeInfo.DTMProgID;
                        deviceConversionInfo.DeviceImage = device.DTMDeviceTypeInfo.DeviceBitmaps.GetBitmap(DTMDeviceState.DTMDeviceStatePlugged);
                        // The image comes from the device's own plugged bitmap first. If the
                        // ProgID is SoMove-supported and that bitmap is missing, the first catalog
                        // device type with the same ProgID supplies it, and the search stops
                        // whether or not one is found. Otherwise, built-in images are used for the
                        // ATV31 and ATV32 ProgIDs, matched case-insensitively.
                        if (soMoveSupported && deviceConversionInfo.DeviceImage == null)
                        {
                            foreach (
                                DTMCatalogData.DeviceTypeInfo deviceTypeInfo in
                                    View.CatalogService.GetDeviceTypes(device.DTMDeviceTypeInfo.DTMType))
                            {
                                if (deviceTypeInfo.DTM.ProgID == deviceConversionInfo.DeviceProgID)
                                {
                                    deviceConversionInfo.DeviceImage =
                                        deviceTypeInfo.DeviceBitmaps.GetBitmap(DTMDeviceState.DTMDeviceStatePlugged);
                                    break;
                                }
                            }
                            break;
                        }
                        if (deviceConversionInfo.DeviceImage != null)
                        {
                            break;
                        }
                        if ("ATV31".Equals(deviceConversionInfo.DeviceProgID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            deviceConversionInfo.DeviceImage = Properties.Resources.ATV31;
                        }
                        else if ("ATV32".Equals(deviceConversionInfo.DeviceProgID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            deviceConversionInfo.DeviceImage = Properties.Resources.ATV32;
                        }
                        break;
                    }
                }
            }
            // The device data is read while the project is still open and only then is the project
            // disposed.
            deviceData = View.StorageService.GetDeviceData(project.ProjectID, deviceConversionInfo.DeviceID);
            project.DisposeRequest(true);
            deviceConversionInfo.TargetDtms = GetTargetInfo(deviceConversionInfo.DeviceProgID);
            // With no targets the user is informed, null is returned and SourceDeviceInfo is left
            // unchanged.
            if (deviceConversionInfo.TargetDtms.Count == 0)
            {
                View.MessageService.Show(Properties.Resources.Message_ConversionNotSupported, Properties.Resources.Title_Dialog_DeviceConversion,
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            // The view receives the source description only on this success path.
            View.SourceDeviceInfo = deviceConversionInfo;

            return deviceData;
        }

        private List<MyObject> GetTargetInfo(string sourceDTM)
        {
            // Flattens the nested pairs into one list: an outer key A whose inner pairs are {k1:
            // v1, k2: v2} yields MyObject(A, v1, k1) and MyObject(A, v2, k2).
            List<MyObject> results = new List<MyObject>();
            foreach (var pair in View.Ps3DbService.GetTargetDevices(sourceDTM))
            {
                foreach (var subpair in pair.Value)
                {
                    results.Add(new MyObject(pair.Key, subpair.Value, subpair.Key));
                }
            }
            return results;
        }    
    }
}
