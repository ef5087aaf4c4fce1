/*
 * Opens a project by delegating to the common open project action. It then closes the start page
 * and, for devices that IsZallanexDevice accepts, shows the default function view. The command
 * handler turns its argument into ActionEventArgs<string>, guards against re-entry, and clears
 * IsDirty after a successful open.
 */
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\OpenProjectLightModeAction")]
    public class OpenProjectLightModeAction : ProgressActionBase
    {
        private string fileName = string.Empty;

        public override bool Execute(object args)
        {            
            // The same args object goes to the open action so that its Cancel and ActionState can
            // be read back afterwards.
            ActionCatalog.Execute("SoMove:\\Common\\OpenProjectAction", WorkItem, null, args);

            // handle cancel
            ActionEventArgs<string> actionArgs = args as ActionEventArgs<string>;

            // Cancel and failure can only be detected when args is ActionEventArgs<string>; other
            // argument types continue as if the open succeeded.
            if (actionArgs != null)
            {
                if (actionArgs.Cancel)
                {
                    return false;
                }

                if (actionArgs.ActionState == ActionState.Failed)
                {
                    return false;
                }                
            }
            
            Cursor.Current = Cursors.WaitCursor;

            if (ProjectService.Project != null)
            {   
                ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", WorkItem, null, null);

                // DoEvents lets pending window messages run after the start page closes and before
                // the default function view is opened.
                System.Windows.Forms.Application.DoEvents();
            }

            Cursor.Current = Cursors.WaitCursor;          
            
            // The default function view is opened only for devices that IsZallanexDevice accepts.
            if (ProjectService.Project != null &&
                ProjectService.ActiveNode != null &&
                Utility.IsZallanexDevice(((IDeviceBase)ProjectService.ActiveNode).DeviceTypeInformation.XmlDeviceTypeInfo) &&
                ProjectService.Project != null)
            {
                ActionCatalog.Execute("DisplayDefaultFunctionAction", WorkItem);
            }

            fileName = string.Empty;
            return true;
        }

        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (isExecuting)
            {
                return;
            }

            try
            {
                isExecuting = true;

                // Null becomes empty-data arguments, and a plain path string, as OpenRecentAction
                // sends, is wrapped; Execute can then read Cancel and ActionState back. Other
                // argument types pass through unchanged.
                if (args == null)
                {
                    args = new ActionEventArgs<string>(string.Empty);
                }
                else if (args is string)
                {
                    fileName = args as string;
                    args = new ActionEventArgs<string>(fileName);
                }
                else if (args is ActionEventArgs<string>)
                {
                    fileName = (args as ActionEventArgs<string>).Data;
                }

                bool result = ExecuteWithBusyStatus(args);

                if (result)
                {
                    // Force IsDirty to false. The status of the project must not be modified after a load
                    // then a secondary execution of save should not be performed
                    ProjectService.IsDirty = false;
                }
            }
            finally
            {
                isExecuting = false;
            }
        }
    }
}
