/*
 * Opens a project file, either from a path passed in or from one the user picks in a file dialog.
 * It first closes any open project through the close action. The outer Execute(sender, args) takes
 * the path from a string or from ActionEventArgs<string> and runs the inner Execute through
 * ExecuteWithBusyStatus. It reports the outcome by clearing the dirty flag and setting
 * ActionState. The inner Execute keeps the chosen path in the fileName field across its steps and
 * clears it before each return, so a later run prompts again unless it is given a path. Files
 * ending in .psx go through the file protection check and the project service, and other
 * extensions are handed to the PS2 conversion action.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using Infrastructure.Interface;
    using System.Diagnostics;
    using ApplicationBase.Common.Properties;
    using MelteRel.ApplicationBase.Interface.Services;
    using OEMFDTContainer.Runtime.Exceptions;
    using FormatException = System.FormatException;
    using Exceptions = MelteRel.ApplicationBase.Interface.Exceptions;
    using System.ComponentModel;
    using System.IO;

    [ActionProvider("SoMove:\\Common\\OpenProjectAction")]
    public class OpenProjectAction : ProgressActionBase
    {
        /// <summary>
        /// Path to open. It is set by Execute(sender, args) from its argument or by the file
        /// dialog, and reset to empty before each return of Execute(args), so the next run starts
        /// without a path.
        /// </summary>
        private string fileName;
        public OpenProjectAction()
            : base(null)
        {
            
        }

        [ServiceDependency(Required = true, Type = typeof(IProjectStorageService))]
        public MelteRel.ApplicationBase.Interface.Services.IProjectStorageService StorageService { get; set; }

        /// <summary>
        /// Read only to choose the file filter shown in the open dialog.
        /// </summary>
        [ServiceDependency]
        public IPropertyService PropertyService { get; set; }

        public override bool Execute(object args)
        {
            // An empty path means none was passed in, so the user is asked to pick a file.
            if (string.IsNullOrEmpty(fileName))
            {
                string filterString = string.Empty;

                // When the FDT ActiveAction property is empty, the built-in filter for project,
                // PCSoft and PS2 configuration files is used; otherwise the filter comes from
                // resources.
                if (string.IsNullOrEmpty(PropertyService.GetProperty("FDT", "ActiveAction")))
                {
                    filterString = "Project Files (*.psx)|*.psx|PCSoft Files (*.pcm)|*.pcm|PS2 Confiugration Files (*.31c;*.312;*.61c;*.61p;*.lif;*.71p;*.71f;*.lxm;*.impr;*.UB2;*.psd)|*.31c;*312;*.71c;*.71p;*.71f;*.61p;*.61c;*.lif;*.lxm;*.impr;*.UB2;*.psd";
                }
                else
                {
                    filterString = Resources.DT_Setting_OpenProjectFilter;
                }

                string filePath = Utility.RequestUserForFile(ShellService.GetShellHandle(), filterString,
                                                             Resources.Title_Dialog_OpenProjectFile);

                // Repaints the main window area once the modal file dialog has closed.
                ShellService.RefreshMainClientArea();

                // check if the user has selected a project file.
                if (!string.IsNullOrEmpty(filePath))
                {
                    fileName = filePath;
                }
                else
                {
                    // An empty path means the dialog was cancelled, so the run stops here. When
                    // the caller passed ActionEventArgs<string>, its Cancel flag is set so the
                    // caller can tell the user backed out.
                    fileName = string.Empty;

                    if (args is ActionEventArgs<string>)
                    {
                        (args as ActionEventArgs<string>).Cancel = true;
                    }
                    return false;
                }
            }

            // close the currently opened project before opening a new project
            if (ProjectService.Project != null)
            {
                // Reopening the project that is already open does nothing and returns false. The
                // comparison ignores case, so a path that differs from Project.Name only in letter
                // case counts as the same project.
                if (String.Compare(fileName, ProjectService.Project.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fileName = string.Empty;
                    return false;
                }

                // CloseProjectAction signals refusal through this CancelEventArgs. If Cancel is
                // set, the open is abandoned and the caller's args are marked cancelled too.
                CancelEventArgs eventArgs = new CancelEventArgs();
                ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, eventArgs);

                if (eventArgs.Cancel)
                {
                    fileName = string.Empty;
                    if (args is ActionEventArgs<string>)
                    {
                        (args as ActionEventArgs<string>).Cancel = true;
                    }

                    return false;
                }

                if (ProjectService.Project != null)
                {
                    //this is a condition where the project could not be closed by the CloseProjectAction as it was dirty and user did NOT save it when asked
                    //Kill OpenProjectAction
                    fileName = string.Empty;
                    return false;
                }
            }

            bool openResult = false;
            // Only a .psx extension, in any letter case, is opened directly. Path.GetExtension
            // returns an empty string for a name with no extension, so such files fall to the
            // conversion branch.
            if (string.Compare(Path.GetExtension(fileName), ".psx", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                ActionEventArgs<string> actionArgs = new ActionEventArgs<string>(fileName);
                // FileProtectionCompatibilityAction can veto the open by setting Cancel or by
                // leaving ActionState as Cancelled.
                ActionCatalog.Execute("SoMove:\\Common\\FileProtectionCompatibilityAction", WorkItem, null, actionArgs);
                if (actionArgs.Cancel || actionArgs.ActionState == ActionState.Cancelled)
                {
                    fileName = string.Empty;
                    return false;
                }

                openResult = TryOpeningProject(fileName);

                // Processes pending window messages so the UI catches up after the load.
                Application.DoEvents();

                fileName = string.Empty;
            }
            else
            {
                //call PS2 Conversion Action
                ActionEventArgs<string> actionArgs = new ActionEventArgs<string>(fileName);
                // openResult stays false on this branch. The method therefore returns false, no
                // ProjectActive event fires, and the outer Execute marks the args Cancelled rather
                // than Success.
                ActionCatalog.Execute("SoMove:\\Common\\PS2ConversionAction", WorkItem, null, actionArgs);

                Application.DoEvents();

                fileName = string.Empty;
            }

            

            if (openResult)
            {
                // Broadcast project active event when project
                // is loaded successfully
                WorkItem.EventTopics["ProjectActive"].
                    Fire(this, null, WorkItem, PublicationScope.Global);
            }

            return openResult;
        }

        /// <summary>
        /// Method responsbile for caling the open project service and showing an appropriate message upon error.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool TryOpeningProject(string filePath)
        {
            // Each handled exception type shows its own message box and yields false; any other
            // exception propagates to the caller.
            bool succeed;
            try
            {
                succeed = ProjectService.OpenProject(filePath);
                Cursor.Current = Cursors.WaitCursor;

            }
            catch (DTMStartException dmte)
            {
                Trace.WriteLine(dmte.Message);
                string message = string.Format(Resources.Message_OpenProject_Error, ProjectService.LastDTMError);
                // When the DTM error text contains the framework's default PathTooLongException
                // message, the generic error detail is replaced by the long-path message.
                if (message.Contains((new PathTooLongException()).Message))
                {
                    message = string.Format(Resources.Message_OpenProject_Error, Resources.Message_OpenProject_LongPath_Error);
                }
                MessageService.Show(message,
                                    Resources.Title_Error,MessageBoxButtons.OK, MessageBoxIcon.Hand);
                succeed = false;
            }
            catch (DTMNotInstalledException dtne)
            {
                Trace.WriteLine(dtne.Message);

                MessageService.Show(Resources.Message_DTMNotInstalled, Resources.Title_Dialog_OpenProject, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                
                succeed = false;
            }
            catch (FormatException)
            {
                MessageService.Show(Resources.Message_InvalidProjectFileFormat,
                                       Resources.Title_Dialog_OpenProject,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Hand);
                succeed = false;
            }
            catch (Exceptions.DTMNotSupportedException dnse)
            {
                MessageService.Show(
                    string.Format(Resources.Message_DTMIsNotSupported, dnse.Message),
                    Resources.Title_Dialog_OpenProject, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                succeed = false;
            }

            return succeed;
        }
        /// <summary>
        /// Entry point used by the action catalog. A string argument or
        /// ActionEventArgs&lt;string&gt; data supplies the path. A null argument is replaced by an
        /// empty ActionEventArgs&lt;string&gt; and leaves the existing fileName untouched.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (args == null)
            {
                args = new ActionEventArgs<string>(string.Empty);
            }
            else if(args is string)
            {
                fileName = args as string;
            }
            else if (args is ActionEventArgs<string>)
            {
                fileName = (args as ActionEventArgs<string>).Data;
            }

            if (ExecuteWithBusyStatus(args))
            {
                //watever the dirty flag's previous value,
                //after stroage open, it should be false
                ProjectService.IsDirty = false;

                // A plain string argument gets no ActionState; only callers passing
                // ActionEventArgs<string> see Success or Cancelled.
                if (args is ActionEventArgs<string>)
                {
                    (args as ActionEventArgs<string>).ActionState = ActionState.Success;
                }
            }
            else
            {
                if (args is ActionEventArgs<string>)
                {
                    (args as ActionEventArgs<string>).ActionState = ActionState.Cancelled;
                }
            }
        }
    } // end class
} // end namespace
