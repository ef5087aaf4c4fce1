/*
 * Connects the active device of the open project. When the topology does not yet hold every node,
 * the device is first paired with the project's default connection point, and then its DTM is
 * asked to go online. Execute(sender, args) starts a progress run and afterwards reports a failure
 * to the caller through a CancelEventArgs argument; lastExecutionStatus carries the result between
 * the two methods.
 */
namespace MelteRel.Application.Actions
{
    using System;
    using System.Diagnostics;
    using Jigfdt.Fdt100;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using OEMFDTContainer.Runtime;
    using OEMFDTContainer.Runtime.Exceptions;
    using MelteRel.Application.Properties;
    using MelteRel.ApplicationBase.Common.Actions;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Exceptions;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.Interface.Services;

    using System.ComponentModel;
    using System.Windows.Forms;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.Infrastructure.Interface;

    /// <summary>
    /// Connect Action class
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ConnectAction")]
    public class ConnectAction : ProgressActionBase
    {
        /// <summary>
        /// Get / Set the ScannerService service 
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IScannerService))]
        public IScannerService ScannerService { private get; set; }

        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="args">An object containing the event data</param>
        public override bool Execute(object args)
        {
            // A missing project is an exception, while a missing connection point or active node
            // is reported with a message box and a false result.
            if (this.ProjectService.Project == null)
            {
                throw new ProjectException(Resources.DT_Exception_NoProjectOpen);
            }

            var defaultConnectionPoint = this.ProjectService.DefaultConnectionPoint;
            if (defaultConnectionPoint == null)
            {
                // Show some warning message that default connection point does not exist.
                this.MessageService.Show(Resources.Message_DefaultConnectionNotFound, Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
  
            if (this.ProjectService.ActiveNode == null)
            {
                this.MessageService.Show(Resources.Message_NoDeviceConfigured, Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            ITopology topology = this.ProjectService.Project.ProjectInternal.Topology;

            try
            {
                // The expected count is one node per connection point plus the active device; for
                // example, one connection point gives 2, so with one node present the device is
                // added first and with 2 nodes it only goes online.
                if (topology.AllNodes.Count() < this.ProjectService.Project.ConnectionPoints.Count + 1)
                {
                    string sChannelID;
                    // The communication DTM proxy is opened only to read the id of its first
                    // channel and is disposed right after.
                    using (IDTMProxy commProxy = defaultConnectionPoint.DTMListItem.OpenDTM())
                    {
                        sChannelID = commProxy.CommChannels[0].ChannelID;
                    }

                    //// Add pairing
                    if (topology.ValidateAddDTM(this.ProjectService.ActiveNode.Id, defaultConnectionPoint.Id, sChannelID))
                    {
                       // Adds the active node under the default connection point on that channel.
                       topology.AddDTM(this.ProjectService.ActiveNode.Id, defaultConnectionPoint.Id, sChannelID, false); 
                    }
                    else
                    {
                        this.MessageService.Show(Resources.Message_PairingNotPossible, Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // A pairing failure is stored as the last status before returning.
                        this.lastExecutionStatus = false;
                        return false;
                    }

                    using (IDTMProxy deviceProxy = this.ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        // A DTMOnlineRequestException from GoOnline is handled below; other
                        // exceptions leave the method.
                        deviceProxy.GoOnline();
                        this.lastExecutionStatus = true;
                    }
                }
                else if (topology.AllNodes.Count() == this.ProjectService.Project.ConnectionPoints.Count + 1)
                {
                    // All DTMs in the same project is paired, so send goOnline to Device Proxy
                    using (IDTMProxy deviceProxy = this.ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        deviceProxy.GoOnline();
                        this.lastExecutionStatus = true;
                    }
                }
            }
            catch (DTMOnlineRequestException ex)
            {
                // The error is shown to the user, traced, and stored as a false status.
                this.MessageService.Show(Resources.Message_ErrorWhileGoingOnline, Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine("SoMove::ConnectAction::Exception:" + ex.Message);
                this.lastExecutionStatus = false;

                return this.lastExecutionStatus;
            }

            // When the node count exceeds the expected count, neither branch runs, so the value
            // left by an earlier run is returned.
            return this.lastExecutionStatus;
        }
        
        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="sender">The source</param>
        /// <param name="args">An object containing the event data</param>
        public override void Execute(object sender, object args)
        {
            // Marks the action as busy for the duration of the progress run.
            this.isExecuting = true;

            var e = args as CancelEventArgs;
               
            // Passes the original args on to the progress run.
            this.ExecuteWithProgress(args, Resources.Message_ConnectionProgress, Resources.Title_Connecting);

            // A failed connect sets Cancel on a CancelEventArgs argument; other argument types get
            // no result back.
            if (!this.LastExecutionStatus && e != null)
            {
                e.Cancel = true;
            }

            this.isExecuting = false;
        }
    }
}
