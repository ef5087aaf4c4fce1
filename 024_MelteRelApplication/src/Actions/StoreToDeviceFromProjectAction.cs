using System;
using System.Resources;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// Registered under this key so the catalog can invoke it by name; the same key is set as the
    /// active action while it runs.
    /// </summary>
    [ActionProvider("SoMoveLite:\\StoreToDeviceFromProjectAction")]
    public class StoreToDeviceFromProjectAction : ProgressActionBase
    {
        /// <summary>
        /// Executes this action and provides the given data to execute action logic.
        /// </summary>
        /// <param name="args">The data given to this action.</param>
        /// <returns>
        /// 	<b>True</b> if the action successfully executes,
        /// 	<b>False</b> if the execution should be aborted.
        /// </returns>
        public override bool Execute(object args)
        {
            // fileType is the filter index the user picked in the dialog; it alone decides which
            // import path runs, not the file extension.
            int fileType;
            string projectPath = Utility.RequestUserForFile(ShellService.GetShellHandle(), Properties.Resources.DT_Setting_OpenProjectFilter2, Properties.Resources.Title_Dialog_OpenProjectFile, out fileType);
            FileFormatType fileFormatType = Utility.GetFileFormatType(fileType);
            bool executionStatus = false;
            ActionEventArgs<string> actionEventArgsProject = new ActionEventArgs<string>(projectPath);
            switch (fileFormatType)
            {
                // If  proj file is selected
                case FileFormatType.SoMoveFile:
                    // A failed open closes the project without a save prompt, so nothing
                    // half-loaded stays open.
                    executionStatus = ExecuteActionWithSafeProjectClose("SoMove:\\Common\\OpenProjectAction", actionEventArgsProject);
                    break;
                
                case FileFormatType.Multi_LoaderFile:
                    ActionCatalog.Execute("SoMoveLite:\\ImportLoaderSaveFileAction", WorkItem, null, actionEventArgsProject);
                    // Success here means the import was not cancelled.
                    executionStatus = !actionEventArgsProject.Cancel;
                    break;
                case FileFormatType.GraphicalDisplayTerminalFile:
                    ActionCatalog.Execute("SoMoveLite:\\ImportGraphicDisplayTerminalSaveFileAction", WorkItem, null, actionEventArgsProject);
                    // As in the branch above, success means the import was not cancelled.
                    executionStatus = !actionEventArgsProject.Cancel;
                    break;
                // Any other filter index leaves executionStatus false, so the method returns false
                // below.
                default:
                    break;
            }
            // Also stops when an import reported success but produced no project.
            if (!executionStatus || ProjectService.Project == null)
                return false;

            try
            {
                
                
                // Assumes the active node is a device; a non-device node throws and lands in the
                // catch below.
                if (!((IDeviceBase)ProjectService.ActiveNode).SupportsOnlineFunctions)
                {
                    DisplayErrorMessage(Properties.Resources.Message_OnlineFunctionsNotSupported, Properties.Resources.Title_UploadError);
                    return false;
                }
                // Each step below runs only if the previous one succeeded: connection point, then
                // pairing, then download.
                executionStatus = ExecuteActionWithSafeProjectClose("SoMoveLite:\\ConfigureDefaultConnectionPointAction", null);

                if (!executionStatus)
                {
                    return false;
                }

                executionStatus = ExecuteActionWithSafeProjectClose("SoMoveLite:\\PairCompatibleDevicesAction", null);

                // Pairing device and active project
                if (!executionStatus)
                {
                    return false;
                }

                // The download result is returned, but the project is closed either way.
                executionStatus = ExecuteActionWithSafeProjectClose("SoMove:\\Common\\ConnectDownloadAction", null);

                // Clearing both flags first lets the close run without asking to save the loaded
                // file.
                ProjectService.IsNew = false;
                ProjectService.IsDirty = false;
                ExecuteAction("SoMove:\\Common\\CloseProjectAction");

                return executionStatus;
            }
            catch (Exception ex)
            {
                // Any failure in the online steps is reported as unsupported, and the project is
                // left open.
                DisplayErrorMessage(Properties.Resources.Message_UploadFunctionNotSupported, Properties.Resources.Title_UploadError);
                return false;
            }
        }

        /// <summary>
        /// This function will cause the action to get executed.
        /// This function should call the Execute(object input) function.
        /// </summary>
        /// <param name="sender">The sender of this execute request.</param>
        /// <param name="args">any event args as a parameter.</param>
        public override void Execute(object sender, object args)
        {
            // Ignores re-entry while a run is in progress.
            if (isExecuting)
            {
                return;
            }

            try
            {
                isExecuting = true;

                SetActiveAction("SoMoveLite:\\StoreToDeviceFromProjectAction");

                ExecuteWithBusyStatus(null);
            }
            finally
            {
                // Always clears the active action and the busy flag, even if execution throws.
                SetActiveAction(String.Empty);
                isExecuting = false;
            }
        }

        /// <summary>
        /// Executes the action with safe project close.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="args">Action event args.</param>
        private bool ExecuteActionWithSafeProjectClose(string actionName, object args)
        {
            // Wraps a sub-action so that any failure also closes the project without a save
            // prompt.
            bool executionStatus = ExecuteActionWithStatus(actionName, args);
            if (!executionStatus)
            {
                ProjectService.IsNew = false;
                ProjectService.IsDirty = false;

                ExecuteAction("SoMove:\\Common\\CloseProjectAction");
            }
            return executionStatus;
        }
    }
}
