/*
 * Connects to the active device and uploads its parameters, stopping early when pairing, a
 * file-format support check, connecting or opening the device fails. Execute(sender, args) marks
 * the action as running and runs Execute(args) through ExecuteWithProgress. It then reports the
 * outcome back through a CancelEventArgs. Execute(args) chains the pairing and connect actions,
 * starts the upload and returns lastExecutionStatus, which UploadFinished fills from the
 * upload-finished event. UploadProgress updates ProgressValue only while isExecuting is set and
 * the event belongs to the active node.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.Infrastructure.Interface;
// For MelteRel OEM, use OEMFDTContainer instead of FDTContainer
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.Helpers;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\ConnectUploadAction")]
    public class ConnectUploadAction : ProgressActionBase
    {
        /// <summary>
        /// Injected through the CompositeUI service dependency mechanism; Execute(args) uses it
        /// only for the two loader support checks.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService Ps3DbService { get; set; }

        public override bool Execute( object args )
        {
            ShellService.RefreshMainClientArea();
            bool actionStatus;

            // An event argument for CancelEventArgs may be sent.
            // Used to determine whether task should continue or not.

            var cancelEventArgs = args as System.ComponentModel.CancelEventArgs;
 
            // A CancelEventArgs from the caller is passed on to the pairing action; any other
            // argument type runs pairing without arguments.
            if (cancelEventArgs != null)
            {
                actionStatus = ExecuteActionWithStatus("SoMoveLite:\\PairCompatibleDevicesAction", cancelEventArgs);
            }
            else
            {
                actionStatus = ExecuteActionWithStatus("SoMoveLite:\\PairCompatibleDevicesAction");
            }

            if (!actionStatus)
            {
                return false;
            }

            // Only an ActionEventArgs<String> carries a file-format ActionId; any other argument
            // skips the support check. ActionIds other than the two formats below leave
            // isDeviceSupported true, so such a request goes straight on to connecting.
            var actionEventArgs = args as ActionEventArgs<String>;
            if (actionEventArgs != null)
            {
                bool isDeviceSupported = true;
                // The active node's DTM ProgID is both the key for the support queries and the
                // name shown in the refusal message.
                var dtmName = ((IDeviceBase)ProjectService.ActiveNode).DeviceTypeInformation.DTMProgID;

                string message = null;
                switch (actionEventArgs.ActionId)
                {
                    case FileFormatType.Multi_LoaderFile:
                        isDeviceSupported = Ps3DbService.SupportsLoader(dtmName);
                        if (!isDeviceSupported)
                            message = String.Format(Resources.Message_MultiLoaderIsNotSupported, dtmName);
                        break;
                    case FileFormatType.GraphicalDisplayTerminalFile:
                        isDeviceSupported = Ps3DbService.SupportsLoaderEx(dtmName);
                        if (!isDeviceSupported)
                            message = String.Format(Resources.Message_GDTIsNotSupported, dtmName);
                        break;
                }

                // A refused format shows an informational box and ends the action before any
                // connection is attempted.
                if (!isDeviceSupported)
                {
                    MessageService.Show(message, Resources.Title_Connect,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            ShellService.RefreshMainClientArea();

            // Connecting happens only after pairing and the format check have passed; a failed
            // connect returns false without any upload.
            actionStatus = ExecuteActionWithStatus("SoMove:\\Common\\ConnectAction");
            if (!actionStatus)
            {
                return false;
            }
            ShellService.RefreshMainClientArea();
            // Execute upload

            try
            {
                // The proxy is disposed when the block ends, also on the early return for devices
                // without online functions; any exception while opening or uploading yields false.
                using (var proxy = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
                {

                    // Do uploads
                    if (!proxy.SupportsOnlineFunctions)
                    {
                        DisplayErrorMessage(Resources.Message_OnlineFunctionsNotSupported, Resources.Title_UploadError);
                        return false;
                    }
                    // The current progress display is closed before UploadParameters starts. The
                    // following ExecuteWithProgress call shows the upload message, and
                    // UploadFinished later closes it and records the device's callback status.
                    CloseProgress();
                    proxy.UploadParameters();
                    ExecuteWithProgress(null, Resources.Message_UploadInProgress, Resources.Title_Upload,false,true);
                }
            }
            catch (Exception)
            {
                return false;
            }
            // This is the status from the upload-finished callback, not just the fact that the
            // calls above returned without error.
            return lastExecutionStatus;
        }

        /// <summary>
        /// Runs on the publisher's thread and stores the callback status that both Execute methods
        /// read through lastExecutionStatus.
        /// </summary>
        [EventSubscription("Devices.DeviceUploadFinished", ThreadOption.Publisher)]
        public void UploadFinished(object sender, DeviceEventArgs args)
        {
            CloseProgress();
            lastExecutionStatus = args.CallbackStatus;
        }

        [EventSubscription("DeviceProgress", ThreadOption.Publisher)]
        public void UploadProgress(object sender, DeviceProgressEventArgs args)
        {
            if (args == null)
                return;
            // Update progress indicator only for the device executing the upload
            if (isExecuting && ProjectService.ActiveNode != null
                && ((IDeviceBase)ProjectService.ActiveNode).Id == args.DeviceId)
            {
                ProgressValue = args.Progress;
            }
        }

        public override void Execute( object sender, object args )
        {
            var parameters = args as ActionEventArgs<DtmInfo>;

            if( isExecuting && parameters == null ) // Prevents the context about to be opened from being closed by the action launched by the event fired with null data
				return;
            try
            {
                isExecuting = true;
                // Progress restarts at zero on every run. isExecuting stays true until the finally
                // block, so UploadProgress accepts events only during this call.
                ProgressValue = 0;

                ExecuteWithProgress(args, Resources.Message_UploadInProgress, Resources.Title_Upload,false);

                // The caller sees Cancel set whenever the upload did not report success, e.g. a
                // CallbackStatus of false gives Cancel = true.
                var cancelEventArgs = args as CancelEventArgs;
                if (cancelEventArgs != null)
                {
                    cancelEventArgs.Cancel = !lastExecutionStatus;
                }
            }
            finally
            {
                isExecuting = false;
            }
        }
    }
}
