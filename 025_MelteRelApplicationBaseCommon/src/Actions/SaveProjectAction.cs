/*
 * Saves the open project to its current file, and hands the work to the save-as action whenever a
 * new path is needed. Execute refuses while property edits are unapplied and passes a new project
 * to save-as. It asks the user to disconnect from a synchronized device that cannot save online,
 * and also sends a read-only project file to save-as; otherwise it saves in place. Save-as reports
 * its result through the Cancel flag of a CancelEventArgs passed to it. The two-argument Execute
 * blocks re-entry, runs Execute with busy status and copies any failure into the caller's
 * CancelEventArgs.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface;
    using MelteRel.Infrastructure.Interface;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.ApplicationBase.Common.Services;

    [ActionProvider("SoMove:\\Common\\SaveProjectAction")]
    public class SaveProjectAction : ProgressActionBase
    {
        [ServiceDependency(Required = true, Type = typeof(IPropertyService))]
        public IPropertyService PropertyService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IDevicePrivatePropertyService))]
        public IDevicePrivatePropertyService DevicePrivatePropertyService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            if (PropertyService != null && PropertyService.IsDirty)
            {
                MessageService.Show(Properties.Resources.Message_ApplyBeforeSave, Properties.Resources.Title_Dialog_SaveProject, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // A project that was never saved has no file yet, so save-as picks a path. Because it
            // receives a CancelEventArgs rather than a string, it asks the user, and Cancel true
            // means nothing was saved.
            if (ProjectService.IsNew)
            {
                var saveArgs = new CancelEventArgs(false);
                ActionCatalog.Execute("SoMove:\\Common\\SaveAsProjectAction", this.WorkItem, null, saveArgs);
                return !saveArgs.Cancel;
            }

            bool supOnlSave = false;
            if (ProjectService != null && ProjectService.ActiveNode != null)
            {
                supOnlSave = PS3DBService.SupportsOnlineSave(ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID);
            }

            // Same rule as in SaveAsAction: a synchronized device whose type lacks online save
            // must be disconnected first, or the save is dropped.
            if (DevicePrivatePropertyService.GetProperty("isSynchronized").Equals("YES") && !supOnlSave)
            {
                if (MessageService.Show(Properties.Resources.Message_YouNeedToDisconnectToSave, Properties.Resources.Title_Dialog_SaveProject, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    var cmArgs = new ActionEventArgs<string>(string.Empty);
                    ActionCatalog.Execute("SoMove:\\Common\\DisconnectAction", WorkItem, null, cmArgs);
                    if (cmArgs.ActionState == ActionState.Cancelled)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Project.Name is used as the file path here; a read-only file goes to save-as so the
            // user can pick another location.
            if ((System.IO.File.GetAttributes(ProjectService.Project.Name) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
            {
                var saveAsArgs = new CancelEventArgs(false);
                ActionCatalog.Execute("SoMove:\\Common\\SaveAsProjectAction", WorkItem, null, saveAsArgs);
                return !saveAsArgs.Cancel;
            }
            else
            {
                try
                {
                    // Saves with an empty path argument; only permission errors are caught here,
                    // and any other exception reaches the caller.
                    this.ProjectService.SaveProject(string.Empty, null);
                }
                catch (UnauthorizedAccessException)
                {
                    MessageService.Show(Properties.Resources.Message_NoPermissionToSave, Properties.Resources.Title_Dialog_SaveProject, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        public override void Execute(object sender, object args)
        {
            if (this.isExecuting)
            {
                return;
            }

            try
            {
                this.isExecuting = true;
                // A false result is copied into the caller's CancelEventArgs, so a caller can stop
                // its own step when saving did not happen.
                bool success = this.ExecuteWithBusyStatus(args);
                
                var cancelArgs = args as System.ComponentModel.CancelEventArgs;
                if (cancelArgs != null)
                {
                    cancelArgs.Cancel = !success;
                }
            }
            finally
            {
                // Reset in finally so an exception does not leave later saves blocked.
                this.isExecuting = false;
            }
        }
    }
}
