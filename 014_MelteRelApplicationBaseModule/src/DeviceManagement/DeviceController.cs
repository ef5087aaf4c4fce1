/*
 * Controls the work item of an opened device. When a window or dialog is requested, it shows a
 * device view in the "LayoutWorkspace" workspace and remembers that view as the active one. When
 * that view is being closed, it asks the user whether to save. Run subscribes to the work item's
 * activation events, and the handlers re-raise them as DeviceActivated and DeviceDeactivated with
 * the controller as sender.
 */
using System;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Module.Views;

using OEMFDTContainer.Runtime.Callbacks;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceController : WorkItemController
    {
        public event EventHandler DeviceActivated = delegate { };
        public event EventHandler DeviceDeactivated = delegate { };
        public event EventHandler Disposed = delegate { };
       
        private IDeviceView activeView;
        
        #region IEnvironmentGui
        public IEnvironmentWindow DisplayWindow(string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Each call adds a new DeviceView to the work item's smart parts, so repeated calls
            // create separate views and activeView ends up pointing at the most recent one.
            IDeviceView deviceView = WorkItem.SmartParts.AddNew<DeviceView>();
            SmartPartInfo deviceSmartPartInfo = new SmartPartInfo(caption, caption);
            WorkItem.Workspaces["LayoutWorkspace"].Show(deviceView, deviceSmartPartInfo);
            // Removing the handler before adding it keeps exactly one subscription on the
            // workspace, however many times a view is displayed.
            WorkItem.Workspaces["LayoutWorkspace"].SmartPartClosing -= new EventHandler<WorkspaceCancelEventArgs>(WorkspaceSmartPartClosing);
            WorkItem.Workspaces["LayoutWorkspace"].SmartPartClosing += new EventHandler<WorkspaceCancelEventArgs>(WorkspaceSmartPartClosing);
            this.activeView = deviceView;
            return deviceView.Presenter;
        }
        public IEnvironmentDialog DisplayDialog(string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            IDeviceView deviceView = WorkItem.SmartParts.AddNew<DeviceView>();
            SmartPartInfo deviceSmartPartInfo = new SmartPartInfo(caption, caption);
            WorkItem.Workspaces["LayoutWorkspace"].Show(deviceView, deviceSmartPartInfo);
            WorkItem.Workspaces["LayoutWorkspace"].SmartPartClosing -= new EventHandler<WorkspaceCancelEventArgs>(WorkspaceSmartPartClosing);
            WorkItem.Workspaces["LayoutWorkspace"].SmartPartClosing += new EventHandler<WorkspaceCancelEventArgs>(WorkspaceSmartPartClosing);
            this.activeView = deviceView;
            return null;
        }
        #endregion

        public override void Run()
        {
            WorkItem.Activated += new EventHandler(WorkItemActivated);
            WorkItem.Deactivated += new EventHandler(WorkItemDeactivated);                         
        }

        private void WorkspaceSmartPartClosing(object sender, WorkspaceCancelEventArgs e)
        {
            // Only the most recently displayed device view triggers the prompt; closing any other
            // smart part in the workspace passes straight through.
            if (e.SmartPart != activeView)
                return;

            // Only Cancel stops the close, by setting e.Cancel; Yes and No both let the view
            // close.
            switch (MessageBox.Show("Do you want to save the changes ?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
            {
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
                case DialogResult.Yes:
                    break;

            }
        }
            
          
        private void WorkItemActivated(object sender, EventArgs e)
        {
            // Re-raises the event with the controller as sender and passes the work item's event
            // arguments on unchanged.
            if (DeviceActivated != null)
                this.DeviceActivated(this, e);
        }

        private void WorkItemDeactivated(object sender, EventArgs e)
        {
            if (DeviceDeactivated != null)
                this.DeviceDeactivated(this, e);
        }             
    }
}
