/*
 * Identifies a physical device and passes it on to generic or Zallanex identification. The device
 * comes from the action argument or, when there is no argument, from a scan and an optional
 * selection view. The catalog matches for that device decide which identification action runs. If
 * no device is obtained and the user did not cancel, a connection-edit action is run as a retry
 * prompt. The sender-based Execute runs everything under a progress display and forwards DTM
 * progress events from the default connection point into it. Cancelling delegates to the scanner.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;
using MelteRel.Application.Views;
using MelteRel.Modbus.Views;
using MelteRel.Interface.Services;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\IdentifyPhysicalDeviceAction")]
    public class IdentifyPhysicalDeviceAction : ProgressActionBase
    {
        /// <summary>
        /// Marked Required, so the action expects the scanner service to be injected.
        /// </summary>
        [ServiceDependency(Type = typeof(IScannerService), Required = true)]
        public IScannerService ScannerService { get; set; }

        /// <summary>
        /// Find all compatible devices from the connected communication devices.  
        /// If only one device found, move ahead, try to identify the device type
        /// If multiple devices found, let user select one which is the one for identification, then move ahead.
        /// </summary>
        public override bool Execute(object args2)
        {

            // Stays null when the argument has the wrong type, no devices are scanned, the view is
            // not shown, or the dialog ends without OK.
            ScanIdentificationInfo selectedDevice = null;

            // A non-null argument skips scanning entirely.
            if (args2 != null)
            {
                var actionArgs = args2 as ActionEventArgs<ScanIdentificationInfo>;
                if (actionArgs != null)
                {
                    selectedDevice = actionArgs.Data;
                }
            }
            else
            {
                var scannedDevices = ScannerService.GetCompatibleDeviceInfo();

                if (scannedDevices != null && scannedDevices.Length > 0)
                {
                    var workSpace = WorkItem.Workspaces["ModalWindows"];
                    // Reuses an existing selection view or creates one under the same name.
                    var view = (WorkItem.SmartParts.Get<ScanDeviceView_WPF>("ScanDeviceView_WPF")
                     ??
                     WorkItem.SmartParts.AddNew<ScanDeviceView_WPF>("ScanDeviceView_WPF")) as ScanDeviceView_WPF;

                    if (view != null)
                    {
                        view.SetDeviceInfo(scannedDevices, null);
                        view.SetDeviceSelection();
                        view.AllowMatchDtm = Utility.AllowMatchDtm(base.ActionCatalog, base.ProjectService);
                        // When the view declines to show, no device is selected; unless a cancel
                        // is already flagged, this leads to the retry prompt.
                        if (!view.ShowScanDeviceView)
                        {
                            IsCancellable = true;
                        }
                        else
                        {
                            workSpace.Show(view, view.GetSmartPartInfo(null)); 
                            if (view.DialogResult == DialogResult.OK)
                            {
                                selectedDevice = view.LastSelectedScanDevice;
                            }
                            else
                            {
                                // Any result other than OK discards the scanner's stored
                                // identification results.
                                ScannerService.ScanIdentificationInfos = null;
                            }
                            // Both Cancel and Yes count as a user cancel; other non-OK results,
                            // such as No, fall through to the retry prompt.
                            IsUserCancelled = (view.DialogResult == DialogResult.Cancel || view.DialogResult == DialogResult.Yes);
                            // Removing the view lets the next run find no existing view and create
                            // a new one.
                            WorkItem.Items.Remove(WorkItem.Items.Get("ScanDeviceView_WPF"));
                        }
                        
                        
                    }
                }
            }

            if (IsUserCancelled)
            {
                return false;
            }
            if (selectedDevice != null)
            {
                var deviceInfo = CatalogService.GetMatchingDeviceTypes(selectedDevice);
                if (deviceInfo != null && deviceInfo.Length > 0)
                {
                    DTMCatalogData.CatalogDeviceIdentificationInfo catalogInfo = null;
                    bool isMatchingDevice = false;
                    // catalogInfo and isMatchingDevice come from the last entry visited. For
                    // example, with entries [match:*, specific], the loop stops at the specific
                    // entry with isMatchingDevice false. With [match:*, no catalog], it ends with
                    // catalogInfo null.
                    foreach (var matchingDevice in deviceInfo)
                    {
                        catalogInfo = matchingDevice.IdentificationFromCatalog;
                        if (catalogInfo != null)
                        {
                            string devInfo = catalogInfo.DeviceTypeID.ToString();
                            // String.Compare returns 0 only when the whole ID equals the literal,
                            // ignoring case, so these are exact comparisons with the strings
                            // "match:.*" and "match:*", not pattern matches.
                            int index = String.Compare(devInfo, "match:.*", StringComparison.OrdinalIgnoreCase);
                            int index2 = String.Compare(devInfo, "match:*", StringComparison.OrdinalIgnoreCase);
                            isMatchingDevice = index == 0 || index2 == 0;

                            if (!isMatchingDevice)
                            {
                                break; //break at first observation of a single non-matching Dtm 
                            }
                        }
                    }
                    // Progress is closed before any follow-up action opens its own UI.
                    CloseProgress();
                    // A null last catalog entry, or an already active node, sends the device to
                    // generic identification.
                    if (catalogInfo == null || ProjectService.ActiveNode != null)
                    {
                        ActionEventArgs<ScanIdentificationInfo> genericArgs = new ActionEventArgs<ScanIdentificationInfo>(selectedDevice);
                        ExecuteAction("SoMoveLite:\\IdentifyGenericDeviceAction",genericArgs);
                        return true;
                     }


                    var deviceInfoType = catalogInfo.DeviceTypes;
                    var actionParams = new ActionEventArgs<ScanIdentificationInfo>(selectedDevice);
                    // Wildcard matches and non-Zallanex devices get the generic view. Only a
                    // specific Zallanex match goes on to deep identification.
                    if (isMatchingDevice || !Utility.IsZallanexDevice(deviceInfoType.FDTXml))
                    {
                        ExecuteAction("SoMoveLite:\\IdentifyGenericDeviceAction", actionParams);
                    }
                    else
                    {
                        //if it's Zallanex device, create a project and do deep identification.
                        this.ExecuteAction("SoMoveLite:\\IdentifyZallanexDeviceAction", actionParams);
                    }
                }
            }
            else
            {
                // Reached when no device was selected and the user did not cancel.
                ShowRetryDialog();
            }
            // Returns true after dispatching or after the retry prompt; the retry outcome is kept
            // in lastExecutionStatus instead.
            return true;
        }

        private void ShowRetryDialog()
        {
            // Progress is closed first so the connection-edit action is not hidden behind it.
            CloseProgress();
            CancelEventArgsWithData e = new CancelEventArgsWithData();
            ActionCatalog.Execute("SoMoveLite:\\EditMonoDropConnectionAction", WorkItem, "IdentificationRequestCall", e);
            // lastExecutionStatus is true unless the connection-edit action set Cancel on the
            // shared event args.
            lastExecutionStatus = !e.Cancel;
        }

        public override void Execute(object sender, object args)
        {
            isExecuting = true;
            // Progress events can be forwarded only when a default connection point exists.
            if (ProjectService.DefaultConnectionPoint != null)
            {
                using (OEMFDTContainer.Runtime.IDTMProxy dtmproxy = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                {
                    try
                    {
                        dtmproxy.Events.DTMProgress += Events_DTMProgress;
                        ExecuteWithProgress(args, Resources.Message_IdentiifcationInProgress, Resources.Title_Scanning,
                                            true);
                    }
                    finally
                    {
                        // The finally unsubscribes the handler and resets IsUserCancelled, even
                        // when the run throws.
                        dtmproxy.Events.DTMProgress -= Events_DTMProgress;
                        IsUserCancelled = false;
                    }
                }
            }
            else
            {
                ExecuteWithProgress(args, Resources.Message_IdentiifcationInProgress, Resources.Title_Scanning, true);
            }
            isExecuting = false;
        }

        /// <summary>
        /// Copies the DTM's progress message and value into the progress display; dtmID and show
        /// are ignored.
        /// </summary>
        void Events_DTMProgress(object sender, string dtmID, int progress, string message, bool show)
        {
            ProgressStatus = message;
            ProgressValue = progress;
        }

        public override bool CancelAction(bool force)
        {
            // force is ignored; the return value is whatever CancelScan returns.
            return ScannerService.CancelScan();
        }
    }
}
