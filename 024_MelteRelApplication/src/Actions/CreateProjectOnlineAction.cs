using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
// For MelteRel OEM, use OEMFDTContainer instead of FDTContainer
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// Catalog key; other actions launch this action by this string.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\CreateProjectOnlineAction")]
    public class CreateProjectOnlineAction : ActionBase
    {
        /// <summary>
        /// Creates a temporary project if none is open, configures the connection, then connects
        /// and uploads; on cancel a temporary project it created is dropped.
        /// </summary>
        public override bool Execute(object args)
        {
            bool createdTemporary = ProjectService.Project == null;
            // The project was not created by the user yet, create a temporary project in default folder
            if( createdTemporary )
            {
                CreateTemporaryProject();
            }

            var cargs = new CancelEventArgs();
            ActionCatalog.Execute( "SoMoveLite:\\ConfigureDefaultConnectionPointAction", WorkItem, null, cargs );
            // A cancelled connection setup closes the project only if it was just created here.
            if (cargs.Cancel)
            {
                if( createdTemporary )
                {
                    ProjectService.CloseProject(true);
                }
                return false;
            }

            var cancelEventArgs = args as CancelEventArgs;
            if( cancelEventArgs == null )
            {
                cancelEventArgs = new CancelEventArgs();
            }

            // Lets pending UI messages be processed before the long connect and upload starts.
            System.Windows.Forms.Application.DoEvents();

            // Connects and uploads
            ActionCatalog.Execute( "SoMove:\\Common\\ConnectUploadAction", WorkItem, null, cancelEventArgs );
            // The flags are cleared first so closing the failed temporary project does not prompt
            // to save it.
            if( cancelEventArgs.Cancel )
            {
                if( !createdTemporary )
                {
                    return false;
                }
                ProjectService.IsDirty = false;
                ProjectService.IsNew = false;
                ActionCatalog.Execute( "SoMove:\\Common\\CloseProjectAction", WorkItem, null, null );
                return false;
            }
            
            // Fired only after a successful upload.
            WorkItem.EventTopics["ProjectActive"].Fire(this, null, WorkItem, PublicationScope.Global);
            Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }

        private void CreateTemporaryProject()
        {
            string path = FileHelper.CheckAndGetProjectTempPath();

            Cursor.Current = Cursors.WaitCursor;
            
            ProjectService.CreateProject(path);

            System.Windows.Forms.Application.DoEvents();

            Cursor.Current = Cursors.Default;
        }

        public override void Execute(object sender, object args)
        {
            // A re-entrant call while running is ignored.
            if (isExecuting)
                return;
            try
            {
                SetActiveAction("SoMove:\\Common\\CreateProjectOnlineAction");
                isExecuting = true;
                var cancelEventArgs = args as CancelEventArgs;
                bool done = Execute(args);

                if (cancelEventArgs != null)
                {
                    // Reports the result back to the caller through the shared cancel args.
                    cancelEventArgs.Cancel = !done;
                }
            }
            finally
            {
                isExecuting = false;
				SetActiveAction(String.Empty);
            }
        }
    }
}
