/*
 * Saves the current project under a file path chosen by the user or passed in by a caller. Execute
 * refuses while property edits are unapplied. It asks the user to disconnect from a synchronized
 * device whose type cannot save online, and asks for a location when no path is set. It warns
 * about read-only targets, then saves and turns I/O and permission failures into messages. The
 * two-argument Execute guards against re-entry and takes a string argument as the path. It runs
 * the save with busy status and reports failure through a CancelEventArgs argument. fileName is
 * shared between the two methods and is cleared after each run.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.IO;

    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface;
    using System.Windows.Forms;
    using MelteRel.Infrastructure.Interface;
    using ZallanexElectric.Cet.Shell;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.ApplicationBase.Common.Services;
    
    [ActionProvider("SoMove:\\Common\\SaveAsProjectAction")]
    public class SaveAsAction : ProgressActionBase
    {
        /// <summary>
        /// Target path for the current run; null or empty means the user is asked for one.
        /// </summary>
        private string fileName;

        [ServiceDependency(Required = true, Type = typeof(IPropertyService))]
        public IPropertyService PropertyService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IDevicePrivatePropertyService))]
        public IDevicePrivatePropertyService DevicePrivatePropertyService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            // Unapplied property edits block saving; the user is told to apply them and false is
            // returned.
            if (PropertyService != null && PropertyService.IsDirty)
            {
                MessageService.Show(Properties.Resources.Message_ApplyBeforeSave, Properties.Resources.Title_Dialog_SaveProjectAs, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Without an active node, online save counts as unsupported, so a synchronized device
            // must still be disconnected first.
            bool supOnlSave = false;
            if (ProjectService != null && ProjectService.ActiveNode != null)
            {
                supOnlSave = PS3DBService.SupportsOnlineSave(ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID);
            }
            // The user must agree to disconnect only when the device is synchronized and its type
            // cannot save online; declining, or a disconnect that ends cancelled, stops the save.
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
            if ((string.IsNullOrEmpty(this.fileName)))
            {
                // Asks for a save location using the project file filter and extension; the main
                // area is refreshed once the dialog returns.
                string pathName = Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Properties.Resources.DT_Setting_OpenProjectFilter, Properties.Resources.DT_Setting_MelteRelProjectExtension, Properties.Resources.Title_Dialog_SaveProjectAs);
                ShellService.RefreshMainClientArea();

                // An empty path means the user cancelled the location dialog.
                if (string.IsNullOrEmpty(pathName))
                {
                    return false;
                }
                else
                {
                    this.fileName = pathName;
                }
            }

            // Yes means go ahead and save; OK comes back only from the read-only warning.
            System.Windows.Forms.DialogResult status = this.QueryUserForFileStatus(this.fileName);
            if (status == DialogResult.Yes)
            {
                try
                {
                    ProjectService.SaveProject(this.fileName, null);
                } catch (System.IO.IOException e)
                {
                    // A locked file gets its own message naming the path; any other I/O error
                    // shows the exception text.
                    if (Utility.IsFileLocked(e))
                    {
                        MessageService.Show(String.Format(Properties.Resources.Message_ProjectFileInUseForSave, this.fileName), Properties.Resources.Title_Dialog_SaveAs, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    MessageService.Show(e.Message, Properties.Resources.Title_Dialog_SaveAs, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    MessageService.Show(Properties.Resources.Message_NoPermissionToSave, Properties.Resources.Title_Dialog_SaveAs, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                
            }
            else if (status == DialogResult.OK)
            {
                // After the read-only warning, the path is cleared and Execute runs again so the
                // user is asked for another location. This repeats until a writable path is chosen
                // or the dialog is cancelled.
                this.fileName = string.Empty;
                return this.Execute(args);
            }
            return true;
        }

        /// <summary>
        /// A call that arrives while a save is already running returns at once.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (this.isExecuting)
            {
                return;
            }

            try
            {
                this.isExecuting = true;
                if (args != null)
                {
                    // A non-string args leaves fileName null, so the user is asked for a path;
                    // this is what happens when SaveProjectAction passes its CancelEventArgs.
                    this.fileName = args as String;
                }
                bool success = this.ExecuteWithBusyStatus(args);

                //If ExecuteWithBusyStatus is initiated by some other action (e.g OnClose), cancel arg might be null
                var cancelArgs = args as System.ComponentModel.CancelEventArgs;
                if (cancelArgs != null)
                {
                    // Callers such as SaveProjectAction read Cancel to learn whether the save went
                    // through.
                    cancelArgs.Cancel = !success;
                }

                // Clearing the path keeps it from carrying into the next run.
                this.fileName = string.Empty;
            }
            finally
            {
                // Reset in finally so an exception does not leave the action permanently blocked.
                this.isExecuting = false;
            }
        }

        /// <summary>
        /// Returns Yes for a missing or writable file. For an existing read-only file, it shows a
        /// warning with only an OK button and returns that result, which the caller treats as
        /// "choose again".
        /// </summary>
        private System.Windows.Forms.DialogResult QueryUserForFileStatus(string fileName)
        {
            DialogResult status = DialogResult.Yes;

            if (File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                status = MessageService.Show(Properties.Resources.Message_ReadOnlyFile_Warning, Properties.Resources.Title_Dialog_SaveProject,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return status;
            }

            return status;
        }
    }
}
