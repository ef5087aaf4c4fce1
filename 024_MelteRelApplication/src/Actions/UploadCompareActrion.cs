/*
 * Uploads the live device's parameters into a temporary DTM instance added to the project, then
 * has the active device's DTM compare the project parameters against that instance, and finally
 * removes the temporary instance again. The instance is added as a logical device with its own
 * context and placed in the topology under the default connection point, then paired before any
 * upload. _item and _isSuccess are shared between Execute, UploadParameters and the event
 * subscriptions, which overwrite _isSuccess from each upload or download callback status.
 * Execute(sender, args) runs the work under a progress dialog and turns a failed run into Cancel
 * on a CancelEventArgs.
 */
using System;
using System.ComponentModel;
using Jigfdt.Fdt100;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\UploadCompareAction")]
    public class UploadCompareActrion : ProgressActionBase
    {
        #region " Private members "

        /// <summary>
        /// dummy item to upload from Device and compare with project file
        /// </summary>
        IDTMListItem _item;
        /// <summary>
        /// Starts false and is later written by the compare steps, by cleanup failures and by the
        /// UploadFinished and DownloadFinished handlers.
        /// </summary>
        bool _isSuccess = false;

        #endregion

        #region " Public Methods and related function "

       
      
      
        /// <summary>
        /// Example: pairing and upload succeed but Compare returns false, so _isSuccess is false
        /// and the result is false even though executionStatus is true.
        /// </summary>
        public override bool Execute(object args)
        {
            //Get FDT Device Info, pass it to create DTMListItem
            DTMDeviceTypeInfo devinfo = (ProjectService.ActiveNode as IDeviceBase).DTMListItem.DTMDeviceTypeInfo;

            // Create DTMListItem (required to connt to Comm Channel, and create DTM Instance)
            _item = ProjectService.Project.ProjectInternal.DTMs.AddDTM(devinfo);

            // "Dummy" device to Pair [item (DTMListItem)] with device details and related properties.
            ILogicalDevice ldevice = ProjectService.Project.AddLogicalDevice(_item);
            ProjectService.AssignContext(ldevice);

            // it opens CommChannel with dummy DTM
            // manually add dummy DTM in topology
            using (IDTMProxy _proxy = (ProjectService.DefaultConnectionPoint as IDeviceBase).DTMListItem.OpenDTM())
            {
                // Needs at least one comm channel on the default connection point; the proxy is
                // opened only to read the first channel's ID.
                ProjectService.Project.ProjectInternal.Topology.AddDTM(_item.DTMID, (ProjectService.DefaultConnectionPoint as IDeviceBase).DTMListItem.DTMID, _proxy.CommChannels[0].ChannelID,true);
            }

            // pair it so it talks to correct context
            bool executionStatus = ExecuteActionWithStatus("SoMoveLite:\\PairCompatibleDevicesAction");
           
            try
            {
                if (executionStatus)
                {
                    // Setting CompareMode before uploading lets the upload run in compare mode;
                    // the value is set back to NONE at the end of Execute.
                    SetPropertyValue("CompareMode", "UPLOAD_COMPARE");

                    // upload from actual device
                    executionStatus = UploadParameters();
                }

                // The progress dialog opens even when pairing or upload failed; the comparison
                // below is then skipped.
                ExecuteWithProgress(null,
                   "Compare in progress"
                   , false, true, false);

                // do comparision
                if (executionStatus)
                {
                    using (IDTMProxy _proxy = (ProjectService.ActiveNode as IDeviceBase).DTMListItem.OpenDTM())
                    {
                        // A DTM without IDtmDiagnosis cannot compare, so the run counts as failed.
                        IDtmDiagnosis diagnostic = _proxy.FDTDTM as IDtmDiagnosis;

                        if (diagnostic != null)
                        {
                            // InitCompare gets the temporary instance's ID; Compare runs only if
                            // that init succeeded.
                            _isSuccess = diagnostic.InitCompare(_item.DTMID);

                            if (_isSuccess)
                            {
                                _isSuccess = diagnostic.Compare();
                            }

                            // Progress closes before the success message; a failed compare shows
                            // no message here.
                            CloseProgress();
                            if (_isSuccess)
                            {
                                MessageService.Show("Upload and Compare succesful.", Resources.Title_UploadCompare);
                            }

                            // ReleaseCompare is reached after both a successful and a failed
                            // compare.
                            diagnostic.ReleaseCompare();
                        }
                        else
                        {
                            _isSuccess = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An exception during upload or compare marks failure while the cleanup below
                // still runs.
                _isSuccess = false;
            }
            try
            {
                // disconnect
                using (IDTMProxy connectionPointProxy = (ProjectService.DefaultConnectionPoint as IDeviceBase).DTMListItem.OpenDTM())
                {
                    // The connection point is disconnected only if its DTM is currently online.
                    if (connectionPointProxy.DTMState == DTMStateEnum.DTMStateOnline)
                    {
                        ProjectService.DefaultConnectionPoint.DisConnect(true);
                    }
                }


                // close the dummy device context
                IContextService contxtService = WorkItem.Services.Get<IContextService>();

                // The context is unregistered only if it exists.
                if (contxtService.ContextExists(_item.DTMID))
                {
                    contxtService.UnRegisterContext(_item.DTMID);
                }

                // The temporary DTM is removed from the project and then disposed, both calls
                // passing true.
                ProjectService.Project.ProjectInternal.DTMs.RemoveDTM(_item.DTMID,true);
                ProjectService.Project.ProjectInternal.DTMs.DisposeDTM(_item.DTMID, true);
            }
            catch (Exception)
            {
                _isSuccess = false;
            }

            // A failed compare or cleanup makes the result false; CompareMode is still reset here.
            SetPropertyValue("CompareMode", "NONE");
            return executionStatus && _isSuccess;
        }

      
        /// <summary>
        /// Uploads the parameters.
        /// </summary>
        private bool UploadParameters()
        {
            // Refreshes the main client area before the upload begins.
            ShellService.RefreshMainClientArea();
            DTMParameterXml importedDTMParameters = null;

            try
            {
                
                // Walks every project DTM and acts only on the one whose ID matches _item.
                foreach (IDTMListItem compDevice in ProjectService.Project.ProjectInternal.DTMs)
                {
                    if (compDevice.DTMID == _item.DTMID)
                    {
                        using (IDTMProxy _compDevice = compDevice.OpenDTM())
                        {
                            using (IDTMProxy _proxy = (ProjectService.ActiveNode as IDeviceBase).DTMListItem.OpenDTM())
                            {
                                // The active device's parameter set is read here and handed to the
                                // temporary instance before it uploads.
                                importedDTMParameters = _proxy.DTMParameters;
                            }

                            // When online functions are not supported, the error is shown but the
                            // upload is still attempted.
                            if (!_compDevice.SupportsOnlineFunctions)
                            {
                                DisplayErrorMessage(Resources.Message_OnlineFunctionsNotSupported, Resources.Title_UploadError);
                            }
                
                            _compDevice.DTMParameters = importedDTMParameters;

                            // Progress is closed around the upload call and reopened afterwards
                            // with the upload message; UploadFinished closes it again when the
                            // device reports completion.
                            CloseProgress();
                            _compDevice.UploadParameters();

                            ExecuteWithProgress(null, Resources.Message_UploadInProgress
                                , Resources.Title_UploadCompare, false, true);

                        }
                    }
                }

                // Returns _isSuccess as last set by the event handlers; if no DTM matched, this is
                // the field's earlier value.
                return _isSuccess;
            }
            catch (Exception )
            {
                // Any exception while opening proxies or uploading counts as failure.
                return false;
            }
        }

        #endregion

        #region " Public overridden methods "

        /// <summary>
        /// This function will cause the action to get executed.
        /// This function should call the Execute(object input) function.
        /// </summary>
        /// <param name="sender">The sender of this execute request.</param>
        /// <param name="args">any event args as a parameter.</param>
        public override void Execute(object sender, object args)
        {
            // isExecuting lets DownloadProgress accept progress events only during this run.
            isExecuting = true;

            CancelEventArgs cancelEventArgs = args as CancelEventArgs;

            this.ExecuteWithProgress(args, string.Empty, Resources.Title_UploadCompare);

            // Failure is reported to the caller through Cancel only when args is a
            // CancelEventArgs; other argument types receive nothing.
            if (this.LastExecutionStatus == false && cancelEventArgs != null)
                cancelEventArgs.Cancel = true;
            
            isExecuting = false;
        }

        #endregion

        #region " EventBrokers "

        /// <summary>
        /// when device finish uploading all DTM/DD is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscription("Devices.DeviceUploadFinished", ThreadOption.Publisher)]
        public void UploadFinished(object sender, DeviceEventArgs args)
        {
            // The upload callback status becomes both the action's last status and the shared
            // success flag read by UploadParameters.
            lastExecutionStatus = args.CallbackStatus;
            _isSuccess = args.CallbackStatus;
            CloseProgress();
        }

        /// <summary>
        /// When download finished- close progress dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscription("Devices.DeviceDownloadFinished", ThreadOption.Publisher)]
        public void DownloadFinished(object sender, DeviceEventArgs args)
        {
                CloseProgress();
                // Resets progress to 0 after closing the dialog.
                ProgressValue = 0;

                _isSuccess = args.CallbackStatus;
        }


        [EventSubscription("DeviceProgress", ThreadOption.Publisher)]
        public void DownloadProgress(object sender, DeviceProgressEventArgs args)
        {
            if (args != null && isExecuting)
            {
                // Only progress from the active device or the temporary instance moves the bar;
                // events for any other device are ignored.
                if (((IDeviceBase)ProjectService.ActiveNode).Id == args.DeviceId || _item.DTMID == args.DeviceId)
                    ProgressValue = args.Progress;
            }
        }

       

        #endregion
    }
}
