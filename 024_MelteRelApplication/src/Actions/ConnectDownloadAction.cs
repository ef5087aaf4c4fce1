/*
 * Runs pairing, connect and parameter download as one sequence for the active device, stopping at
 * the first step that fails. The download is started on the device DTM, and its result arrives
 * through DownloadFinished, which closes the progress display, reports success and stores the
 * outcome in lastExecutionStatus for Execute to return. DownloadProgress moves the progress bar
 * for events about the active node, and fromthisActionOnly limits DownloadFinished to downloads
 * started by Execute(args).
 */
namespace MelteRel.Application.Actions
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI.EventBroker;

    using OEMFDTContainer.Runtime;
    using MelteRel.Application.Properties;
    using MelteRel.ApplicationBase.Common.Actions;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.Infrastructure.Interface;

    using ResourcesUI = MelteRel.Application.Properties.Resources;

    /// <summary>    
    /// Connect Download Action class
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ConnectDownloadAction")]
    public class ConnectDownloadAction : ProgressActionBase
    {
        /// <summary>
        /// Started just before the download and reset by DownloadFinished.
        /// </summary>
        private readonly Stopwatch stopWatch = new Stopwatch();
        /// <summary>
        /// While this is set, DownloadFinished handles finish events; Execute(args) sets it on
        /// entry and clears it after a normal run.
        /// </summary>
        private bool fromthisActionOnly;

        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="args">An object containing the event data</param>
        public override bool Execute(object args)
        {
            this.fromthisActionOnly = true;

            // execute pairing action
            if (!this.ExecuteActionWithStatus("SoMoveLite:\\PairCompatibleDevicesAction"))
            {
                return false;
            }

            // execute connect action
            if (!this.ExecuteActionWithStatus("SoMove:\\Common\\ConnectAction"))
            {
                return false;
            }

            // perform Download action
            this.ProgressValue = 0;

            try
            {
                // A device without online functions gets an error message, and no download is
                // attempted.
                if (!this.ProjectService.ActiveNode.SupportsOnlineFunctions)
                {
                    this.DisplayMessage(
                    Resources.Message_OnlineFunctionsNotSupported,
                    Resources.Title_DownloadError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                    return false;
                }

                using (IDTMProxy proxy = this.ProjectService.ActiveNode.DTMListItem.OpenDTM())
                {
                    // close progress bar if previous operation has not been closed
                    this.CloseProgress();

                    this.stopWatch.Start();

                    // Starts the download on the device DTM; its outcome is delivered through
                    // DownloadFinished.
                    proxy.DownloadParameters();
                    this.ExecuteWithProgress(null, Resources.Message_DownloadInProgress, Resources.Title_Download, false, true);
                }
            }
            catch (Exception)
            {
                // Any exception during the download step ends with false.
                return false;
            }

            this.fromthisActionOnly = false;
            // Holds the CallbackStatus written by DownloadFinished, if that event has arrived by
            // this point.
            return this.lastExecutionStatus;
        }

        /// <summary>
        /// Subscribes to the event DownloadFinished
        /// </summary>
        /// <param name="sender">The source</param>
        /// <param name="args">An object containing the event data</param>
        [EventSubscription("Devices.DeviceDownloadFinished", ThreadOption.Publisher)]
        public void DownloadFinished(object sender, DeviceEventArgs args)
        {
            // Finish events are ignored unless Execute(args) has set the flag.
            if (this.fromthisActionOnly)
            {
                this.stopWatch.Reset();

                this.CloseProgress();

                // Only success gets a message; a failed callback just leaves false as the result.
                if (args.CallbackStatus)
                {
                    this.MessageService.Show(Resources.Message_DownloadSuccessful, Resources.Title_Download, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                this.lastExecutionStatus = args.CallbackStatus;
            }
        }

        /// <summary>
        /// Subscribes to the event DownloadProgress
        /// </summary>
        /// <param name="sender">The source</param>
        /// <param name="args">An object containing the event data</param>
        [EventSubscription("DeviceProgress", ThreadOption.Publisher)]
        public void DownloadProgress(object sender, DeviceProgressEventArgs args)
        {
            // Progress is forwarded only while Execute(sender, args) runs and only for events
            // about the active node, so events from other devices do not move the bar.
            if (args != null && this.isExecuting && this.ProjectService.ActiveNode != null && this.ProjectService.ActiveNode.Id == args.DeviceId)
            {
                this.ProgressValue = args.Progress;
            }
        }

        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="sender">The source</param>
        /// <param name="args">An object containing the event data</param>
        public override void Execute(object sender, object args)
        {
            // Ignores a call while one is already running.
            if (this.isExecuting)
            {
                return;
            }

            try
            {
                this.isExecuting = true;
                this.ProgressValue = 0;
                this.ExecuteWithProgress(null, ResourcesUI.Message_DownloadInProgress, ResourcesUI.Title_Download, false);
                var e = args as System.ComponentModel.CancelEventArgs;
                if (e != null)
                {
                    // For example, a failed download leaves lastExecutionStatus false, which sets
                    // Cancel to true for the caller.
                    e.Cancel = !this.lastExecutionStatus;
                }
            }
            finally
            {
                // Cleared in finally, so an exception does not leave the action marked busy.
                this.isExecuting = false;
            }
        }
    }
}
