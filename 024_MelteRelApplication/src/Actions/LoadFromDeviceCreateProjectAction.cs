/*
 * Reads a device into a temporary project and writes it out in the format the user chose. After a
 * save location and file type are picked, the project is created online and the device is
 * disconnected with "FORCE". The project is then saved as a project file, or handed to the loader
 * or graphic display terminal export action. The temporary project is closed afterwards with IsNew
 * and IsDirty cleared. The command handler guards against re-entry and records this action as the
 * active one for the duration of the run.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{  
    [ActionProvider("SoMoveLite:\\LoadFromDeviceCreateProjectAction")]
    public class LoadFromDeviceCreateProjectAction : ProgressActionBase
    {               
        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override bool Execute(object args)
        {
            bool result;
            int filterIndex = 0;

            // filterIndex receives the file type the user chose, and it, not just the path,
            // decides the output format below; a cancelled dialog returns false.
            string writecfgFile = Utility.RequestForSaveLocation(
                ShellService.GetShellHandle(), Resources.DT_Setting_OpenProjectFilter2,
                new[] { ".psx", 
                        ".cfg", 
                        ".cfg" }, null, out filterIndex);
            ShellService.RefreshMainClientArea();
            if (string.IsNullOrEmpty(writecfgFile))
            {
                return false;
            }
   
            try
            {
                FileFormatType fileFormat = Utility.GetFileFormatType(filterIndex);

                //connect and create project online
                ActionEventArgs<string> eventArgsCreate = new ActionEventArgs<string>(string.Empty, fileFormat);
                // The chosen format is passed in the create arguments; the switch below branches
                // on those arguments' ActionId.
                result = ExecuteActionWithStatus("SoMove:\\Common\\CreateProjectOnlineAction", eventArgsCreate);

                Cursor.Current = Cursors.WaitCursor;

                // If creation failed or produced no project, any partial project is closed and the
                // create action's result is returned without writing a file.
                if (!result || ProjectService.Project == null)
                {
                    ExecuteAction("SoMove:\\Common\\CloseProjectAction");
                    return result;
                }

                //finally disconnect
                ActionEventArgs<string> eventArgsDisconnect = new ActionEventArgs<string>("FORCE");
                // "FORCE" is sent as the disconnect request's data; only a successful disconnect
                // leads to writing the output file.
                ActionCatalog.Execute("SoMove:\\Common\\DisconnectAction", WorkItem, null, eventArgsDisconnect);

                if (eventArgsDisconnect.ActionState == ActionState.Success)
                {
                    // Check created project
                    switch (eventArgsCreate.ActionId)
                    {                        
                        case FileFormatType.SoMoveFile:
                            // A project file is saved directly with a success message; the two
                            // export formats are delegated to their export actions, which receive
                            // the path as a plain string.
                            ProjectService.SaveProject(writecfgFile, null);
                            DisplaySuccessMessage(Resources.Message_UploadSuccessful, Resources.Title_Upload);
                            break;

                        case FileFormatType.Multi_LoaderFile:
                            ActionCatalog.Execute("SoMoveLite:\\ExportLoaderFileAction", WorkItem, null, writecfgFile);
                            break;

                        case FileFormatType.GraphicalDisplayTerminalFile:
                            ActionCatalog.Execute("SoMoveLite:\\ExportGraphicDisplayTerminalFileAction", WorkItem, null, writecfgFile);
                            break;
                    }
                }
                else
                {
                    // A failed disconnect writes nothing but still falls through to closing the
                    // temporary project.
                    DisplayErrorMessage("Load from device failed", "Load from device");
                }

                Cursor.Current = Cursors.Default;

                // It was a temporary project, so we need to set as not new in order to avoid the Save As dialog
                ProjectService.IsNew = false;
                
                // it was a temporary project, should not Save the project
                ProjectService.IsDirty = false;

                // Close project
                ExecuteAction("SoMove:\\Common\\CloseProjectAction");
            }
            catch (System.Exception)
            {
                // Any exception during creation, export or closing is reported as the upload
                // function being unsupported, and false is returned.
                DisplayErrorMessage(Resources.Message_UploadFunctionNotSupported, Resources.Title_UploadError);
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override void Execute(object sender, object args)
        {
            // A second invocation is ignored while a run is still in progress.
            if (isExecuting)
            {
                return;
            }

            try
            {
                isExecuting = true;
                SetActiveAction("SoMoveLite:\\LoadFromDeviceCreateProjectAction");
                ExecuteWithBusyStatus(null);
            }
            finally
            {
                // Reset in finally, so an exception during the run still clears the busy flag and
                // the active action.
                isExecuting = false;
                SetActiveAction(string.Empty);
            }
        }       
    }
}
