/*
 * Downloads the active device's parameters and compares them against a second, freshly uploaded
 * copy. Execute(args) adds a DTM of the same device type (item) and links it to the default
 * connection point's first channel. It then pairs devices, downloads from the active node, assigns
 * the active node's parameters to item and uploads into it. Finally it asks the DTM's
 * IDtmDiagnosis to compare against item. The finish events set isSuccess and the compare calls
 * overwrite it. Afterwards item is disconnected, unregistered and removed, and CompareMode returns
 * to NONE.
 */
using System;
using System.Collections;
using Microsoft.Practices.CompositeUI;
using Jigfdt.Fdt100;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.Infrastructure.Interface;
//For MelteRel OEM, use OEMFDTContainer instead of FDTContainer
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using Microsoft.Practices.CompositeUI.EventBroker;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Exceptions;
using MelteRel.ApplicationBase.Common.Controls;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\DownloadCompareAction")]
    public class DownloadCompareActrion : ProgressActionBase
    {
        #region Private Definitions

        private bool downloadFinished = false;
        private bool uploadFinished = false;
        /// <summary>
        /// The DTM created for each run; UploadParameters, DownloadProgress and the cleanup all
        /// find it by its DTMID.
        /// </summary>
        private IDTMListItem item = null;
        private string fileName = string.Empty;
        /// <summary>
        /// Written by DownloadFinished and UploadFinished from the device callback status, and
        /// later by InitCompare and Compare.
        /// </summary>
        private bool isSuccess = false;

        #endregion
        #region Public Functions
        /// <summary>
        /// Executes the Action
        /// </summary>
        public override Boolean Execute(object args)
        {
            DTMDeviceTypeInfo dtmDeviceInfo = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.DTMDeviceTypeInfo;
            // A logical device with its own context is created for item; the cleanup unregisters
            // that context again.
            item = ProjectService.Project.ProjectInternal.DTMs.AddDTM(dtmDeviceInfo);

            ILogicalDevice addedLogicalDevice = ProjectService.Project.AddLogicalDevice(item);
            ProjectService.AssignContext(addedLogicalDevice);

            using (IDTMProxy comCell = ((IDeviceBase)ProjectService.DefaultConnectionPoint).DTMListItem.OpenDTM())
            {
                // Links the new DTM in the topology to the default connection point's first
                // communication channel (index 0).
                ProjectService.Project.ProjectInternal.Topology.AddDTM(item.DTMID, ((IDeviceBase)ProjectService.DefaultConnectionPoint).DTMListItem.DTMID, comCell.CommChannels[0].ChannelID, true);
            }

            bool opStatus = ExecuteActionWithStatus("SoMoveLite:\\PairCompatibleDevicesAction");
            try
            {
                
                if (opStatus)
                {
                    opStatus = DownloadParameters();
                }
              
                // The upload runs only when the download call returned true and its finish event
                // reported success; CompareMode is set to DOWNLOAD_COMPARE first.
                if (opStatus && isSuccess)
                {
                    SetPropertyValue("CompareMode", "DOWNLOAD_COMPARE");
                    opStatus = UploadParameters();
                }

               
                // This progress call runs even when an earlier step failed.
                ExecuteWithProgress(null, "Compare in progress", false,true, false);
                if (opStatus && isSuccess)
                {
                    using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
                    {
                        // When the proxy or its FDT DTM is null, nothing is compared and isSuccess
                        // keeps the upload result.
                        if (((dtmProxy != null) ? ((IDTMProxyBase)dtmProxy).FDTDTM : null) != null)
                        {
                            // Compare runs only if InitCompare with item's id succeeds. The
                            // success box appears only when both return true, and ReleaseCompare
                            // is called in either case.
                            isSuccess = (((IDTMProxyBase)dtmProxy).FDTDTM as IDtmDiagnosis).InitCompare(item.DTMID);
                            if (isSuccess)
                            {
                                isSuccess = (((IDTMProxyBase)dtmProxy).FDTDTM as IDtmDiagnosis).Compare();
                            }
                            CloseProgress();
                            if (isSuccess)
                            {
                                MessageService.Show("Store and Compare succesful.", Resources.Title_DownloadCompare);
                            }
                            (((IDTMProxyBase)dtmProxy).FDTDTM as IDtmDiagnosis).ReleaseCompare();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during download, upload or compare makes the result false but
                // still falls through to the cleanup.
                opStatus = false;
            }
            // Cleanup errors are ignored, so CompareMode is still reset and the result is still
            // returned.
            try
            {
                using (OEMFDTContainer.Runtime.IDTMProxy connectionPointDTM = ((IDeviceBase)ProjectService.DefaultConnectionPoint).DTMListItem.OpenDTM())
                {
                    if (connectionPointDTM.DTMState == DTMStateEnum.DTMStateOnline)
                    {
                        ProjectService.DefaultConnectionPoint.DisConnect(true);
                    }
                }

                IContextService contextService = this.WorkItem.Services.Get<IContextService>();
                if (contextService.ContextExists(item.DTMID))
                {
                    contextService.UnRegisterContext(item.DTMID);
                }
                ProjectService.Project.ProjectInternal.DTMs.RemoveDTM(item.DTMID, true);
                ProjectService.Project.ProjectInternal.DTMs.DisposeDTM(item.DTMID, true);
            }
            catch (Exception)
            {}
            SetPropertyValue("CompareMode", "NONE");
            // Example: a download-finished event with CallbackStatus false sets isSuccess to
            // false, so upload and compare are skipped and false is returned.
            return opStatus && isSuccess;
        }
        #endregion

        private bool UploadParameters()
        {
      		uploadFinished = false;
			ShellService.RefreshMainClientArea();
            DTMParameterXml deviceParameter = null;
            try
            {
                // Searches the project's DTM list for item by DTMID; if it is not found, nothing
                // is uploaded and true is returned.
                foreach (IDTMListItem item1 in (IEnumerable)ProjectService.Project.ProjectInternal.DTMs)
                {
                    if (item1.DTMID != item.DTMID)
                    {
                        continue;
                    }

                    using (IDTMProxy itemDTM = item1.OpenDTM())
                    {
                        using (IDTMProxy deviceDTM = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
                        {
                            // The active device's DTMParameters are read here and assigned to
                            // item's DTM before uploading into it.
                            deviceParameter = deviceDTM.DTMParameters;
                        }
                        if (!itemDTM.SupportsOnlineFunctions)
                        {
                            DisplayErrorMessage(Resources.Message_OnlineFunctionsNotSupported, Resources.Title_UploadError);
                        }
                        itemDTM.DTMParameters = deviceParameter;
                        // The current progress display is closed before the upload starts;
                        // UploadFinished closes the next one and records the status in isSuccess.
                        CloseProgress();
                        itemDTM.UploadParameters();
                        ExecuteWithProgress(null, Resources.Message_UploadInProgress, Resources.Title_DownloadCompare, false,true);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool DownloadParameters()
        {
            downloadFinished = false;
			ProgressValue = 0;
            try
            {
                if (!((IDeviceBase)ProjectService.ActiveNode).SupportsOnlineFunctions)
                {
                    DisplayMessage(Resources.Message_OnlineFunctionsNotSupported, Resources.Title_DownloadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // The download goes to the active node's DTM; DownloadFinished closes the
                // progress, resets ProgressValue and records the callback status in isSuccess.
                using (IDTMProxy proxy = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
                {
                    CloseProgress();
                    proxy.DownloadParameters();
                    ExecuteWithProgress(null, Resources.Message_DownloadInProgress, Resources.Title_DownloadCompare, false, true);
                    ExecuteWithProgress(null, "", false, true, false);                

                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Execute(object sender, object args)
        {
            // isExecuting lets DownloadProgress accept progress events during this run.
            isExecuting = true;
            var cancelEventArgs = args as CancelEventArgs;
            ExecuteWithProgress(args, string.Empty, Resources.Title_DownloadCompare);

			// A caller-supplied CancelEventArgs gets Cancel set when the run did not succeed; it
			// is never reset to false here.
			if( !LastExecutionStatus && cancelEventArgs != null )
			{
				cancelEventArgs.Cancel = true;
			}

            isExecuting = false;
        }

        [EventSubscription("Devices.DeviceUploadFinished", ThreadOption.Publisher)]
        public void UploadFinished(object sender, DeviceEventArgs args)
        {
            CloseProgress();
            uploadFinished = true;
            lastExecutionStatus = args.CallbackStatus;
            isSuccess = args.CallbackStatus;
        }

        [EventSubscription("Devices.DeviceDownloadFinished", ThreadOption.Publisher)]
        public void DownloadFinished(object sender, DeviceEventArgs args)
        {
            CloseProgress();
			ProgressValue = 0;
            downloadFinished = true;
            isSuccess = args.CallbackStatus;
        }

        [EventSubscription("DeviceProgress", ThreadOption.Publisher)]
        public void DownloadProgress(object sender, DeviceProgressEventArgs args)
        {
            if (args == null)
                return;
            // Update progress indicator only for the device executing the project download
            if (isExecuting)
            {
                // Progress is accepted from either the active device or the item DTM, since both
                // take part in the transfers.
                if (((IDeviceBase)ProjectService.ActiveNode).Id == args.DeviceId || item.DTMID == args.DeviceId)
                {
                    ProgressValue = args.Progress;
                }
            }
        }
    }
}
