/*
 * Disconnects the active device by running its DTM's "Disconnect" function, then waits in a
 * non-cancellable progress dialog. DTMFunctionFinished queues DisconnectDevice on the shell's
 * thread when the finished function matches the disconnect id. DisconnectDevice closes the default
 * connection point and the dialog. ProjectService.DisconnectByUser is set before the function runs
 * and cleared on failure or when the disconnect completes. Execute(sender, args) maps the boolean
 * result onto the ActionState of an ActionEventArgs<string>.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Common.Controls;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
// For MelteRel OEM, use OEMFDTContainer instead of FDTContainer
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;
using OEMFDTContainer.Runtime;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\DisconnectAction")]
    public class DisconnectAction : ProgressActionBase
    {
        /// <summary>
        /// Shared state: Execute shows this viewer and DisconnectDevice closes it.
        /// </summary>
        private ProgressViewer progressViewer = null;

        private delegate void InvokeDisconnect(DeviceFunctionEventArgs args);
        private const string CONST_DISCONNECT = "Disconnect";
        /// <summary>
        /// Sentinel id used when there is no active node; Execute then runs no device function and
        /// still returns true.
        /// </summary>
        private const string CONST_NOFUNCPRESENT = "-1";

        [ServiceDependency(Required=true, Type=typeof(IDevicePrivatePropertyService))]
        public IDevicePrivatePropertyService DevicePrivatePropertyService { get; set; }

        public DisconnectAction()
        {
            IsCancellable = false;
        }

        public override bool Execute(object args)
        {
            Cursor.Current = Cursors.WaitCursor;
            // An ActionEventArgs<string> whose Data is exactly "FORCE" (ordinal comparison) skips
            // the synchronisation check below.
            bool isForce = false;
            var actionArgs = args as ActionEventArgs<string>;
            if (actionArgs != null)
            {
                if (String.Equals("FORCE", ((CancelEventArgs<string>)actionArgs).Data))
                {
                    isForce = true;
                }
            }
            String propertyValue = DevicePrivatePropertyService.GetProperty("isSynchronized");

            // Without force, a device whose isSynchronized property is "NO" is not disconnected
            // and the action reports failure; any other value proceeds.
            if (!isForce)
            {
                if (propertyValue.Equals("NO", StringComparison.Ordinal))
                {
                    return false;
                }
            }

            try
            {
                // This action can be fired not only by the action in the action catalog but by the FDT event subscription.
                // In the second case False has to be set to, thatthe deviceChannelCloesdEvent caller can know if it has to
                // disconnect by itself or not.
                ProjectService.DisconnectByUser = true;

                SetActiveAction("SoMove::Device::DisconnectFromDevice");
                string functionId = GetDisconnectFunctionID();
                // The function runs only when an active node exists and a real function id was
                // found. ShowDialog then blocks this call until DisconnectDevice closes the
                // viewer.
                if (functionId != CONST_NOFUNCPRESENT && ProjectService.ActiveNode != null)
                {
                    ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM().ExecuteFunction(functionId);
                       
                    progressViewer = new ProgressViewer(this) { Cancellable = false, Title = Resources.Title_Disconnecting, Status = Resources.Message_Disconnecting};
                    progressViewer.ShowDialog(ShellService.GetShellHandle());
                }
            }
            catch (DTMException e)
            {
                // Both failure paths clear DisconnectByUser again, so the flag does not stay set
                // for a disconnect that never started.
                Utility.LogException(ActionId, e);
                ProjectService.DisconnectByUser = false;
                return false;
            }
            catch (Exception)
            {
                ProjectService.DisconnectByUser = false;
                return false;
            }
            finally
            {
                SetActiveAction(String.Empty);
            }
            return true;
        }

        /// <summary>
        /// Handled on the publisher's thread. The disconnect work is queued with BeginInvoke onto
        /// the shell window's thread, which also owns the progress dialog, and this handler returns
        /// without waiting.
        /// </summary>
        [EventSubscription("DeviceFunctionFinished", ThreadOption.Publisher)]
        public void DTMFunctionFinished(object sender, DeviceFunctionEventArgs eventArgs)
        {
            string functionId = GetDisconnectFunctionID();
            if (eventArgs.FunctionId == functionId)
            {
                ShellService.GetShellHandle().BeginInvoke(new InvokeDisconnect(DisconnectDevice), new object[] {eventArgs});
            }
        }

        /// <summary>
        /// Looks up the active node's "Disconnect" function id through Utility.GetFunctionId, or
        /// returns the sentinel when there is no active node.
        /// </summary>
        private string GetDisconnectFunctionID()
        {
            if (ProjectService.ActiveNode != null)
            {
                return Utility.GetFunctionId(ProjectService.ActiveNode, CONST_DISCONNECT);
            }

            return CONST_NOFUNCPRESENT;
        }

        private void DisconnectDevice(DeviceFunctionEventArgs eventArgs)
        {
            // Cleared before any check, so the flag is also reset on the early returns below.
            ProjectService.DisconnectByUser = false;

            try
            {
                if (ProjectService.Project == null)
                {
                    MessageService.Show(Resources.Message_NoProjectOpen);
                    return;
                }

                if (ProjectService.DefaultConnectionPoint != null)
                {
                    ProjectService.DefaultConnectionPoint.DisConnect(true);
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
                return;
            }
            catch
            {
                // Exceptions from the disconnect are swallowed. The finally block still closes the
                // viewer, which lets ShowDialog in Execute return.
                return;
            }
            finally
            {
                // The viewer is null when no dialog was ever shown and may already be disposed if
                // this runs again.
                if (progressViewer != null && !progressViewer.IsDisposed)
                {
                    progressViewer.Close();
                }
            }
        }

        public override void Execute(object sender, object args)
        {
            // A missing argument becomes an empty, non-forced ActionEventArgs<string>, so a state
            // can still be reported; other argument types receive no ActionState.
            if (args == null)
                args = new ActionEventArgs<string>(string.Empty);
            if (Execute(args))
            {
                if (args is ActionEventArgs<string>)
                    (args as ActionEventArgs<string>).ActionState = ActionState.Success;
            }
            else if (args is ActionEventArgs<string>)
            {
                (args as ActionEventArgs<string>).ActionState = ActionState.Cancelled;
            }
        }
    }
}
