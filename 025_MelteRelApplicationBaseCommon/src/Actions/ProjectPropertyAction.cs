/*
 * Opens the project properties dialog as a modal window on a requested page, and keeps
 * project-related menu commands enabled only while a project is open. The two-argument Execute
 * stores the page index and calls the one-argument Execute. That method refuses when no project is
 * loaded, creates the view under the name ProjectProperty if none exists, sets its active page and
 * shows it. It then removes the view from the work item and runs the attachment display action.
 * Handlers for project created, opened and closed events switch the command states.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.Infrastructure.Interface;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.Commands;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.ApplicationBase.Common.Views;

    [ActionProvider("SoMove:\\Common\\DisplayProjectPropertiesAction")]
    public class ProjectPropertyAction : ActionBase
    {
        /// <summary>
        /// Page index passed to the view; the two-argument Execute sets it, and sets 0 when no page
        /// is given.
        /// </summary>
        int activePage;

        /// <summary>
        /// Holds the view between creation and cleanup; it is set to null once the view is removed,
        /// so the next run creates a fresh view.
        /// </summary>
        object wizard;

        public override bool Execute(object args)
        {
            if (ProjectService.Project == null)
            {
                // With no project there is nothing to show, so the action reports that it did not
                // run.
                return false;
            }

            var modalWindows = WorkItem.Workspaces["ModalWindows"];

            if (WorkItem != null && modalWindows != null)
            {
                // A view is created only when none is registered under this name.
                if (WorkItem.SmartParts.Get<ProjectPropertyView>("ProjectProperty") == null)
                {
                    wizard = WorkItem.SmartParts.AddNew(typeof(ProjectPropertyView), "ProjectProperty");
                }

                // For a view that provides smart part info, the active page is set before it is
                // shown so the dialog opens on that page; other views are shown with default info
                // and no page set.
                if (wizard is ISmartPartInfoProvider)
                {
                    (wizard as IProjectProperty).ActivePage = activePage;
                    modalWindows.Show(wizard, (wizard as ISmartPartInfoProvider).GetSmartPartInfo(wizard.GetType()));
                }
                else
                {
                    modalWindows.Show(wizard);
                }

                if (modalWindows.SmartParts.Contains(wizard))
                {
                    modalWindows.Close(wizard);
                }

                if (WorkItem.SmartParts.Contains("ProjectProperty"))
                {
                    WorkItem.SmartParts.Remove(wizard);
                    wizard = null;
                }

                if (WorkItem.Items.Contains("ProjectProperty"))
                {
                    WorkItem.Items.Remove(wizard);
                    wizard = null;
                }

                // The attachment display action runs after the properties dialog has been
                // dismissed and removed.
                ActionCatalog.Execute("SoMove:\\Common\\DisplayAttachmentAction", WorkItem, null, null);
            }

            return true;
        }

        /// <summary>
        /// args must be null or a boxed int, since any other type makes the cast throw; for
        /// example, args 2 sets activePage to 2 before the dialog opens.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (args != null)
            {
                activePage = (int)args;
            } else
            {
                activePage = 0;
            }
            Execute(args);
        }

        /// <summary>
        /// Closing a project disables the properties and attachment commands so they cannot run
        /// without a project.
        /// </summary>
        [EventSubscription("Project.ProjectClosed")]
        public void OnProjectClosed(object sender, ProjectEventArgs args)
        {
            WorkItem.Commands["SoMove::File::ProjectProperties"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::ProjectProperties"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::Attachments"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::ManageAttachments"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::AttachFileLink"].Status = CommandStatus.Disabled;
            WorkItem.Commands["AttachEmbeddedFile"].Status = CommandStatus.Disabled;
        }

        /// <summary>
        /// Creating or opening a project enables the same commands again.
        /// </summary>
        [EventSubscription("Project.ProjectCreated")]
        [EventSubscription("Project.ProjectOpen")]
        public void OnProjectOpen(object sender, ProjectEventArgs args)
        {
            WorkItem.Commands["SoMove::File::ProjectProperties"].Status = CommandStatus.Enabled;
            WorkItem.Commands["SoMove::File::Attachments"].Status = CommandStatus.Enabled;
            WorkItem.Commands["SoMove::File::ManageAttachments"].Status = CommandStatus.Enabled;
            WorkItem.Commands["SoMove::File::AttachFileLink"].Status = CommandStatus.Enabled;
            WorkItem.Commands["AttachEmbeddedFile"].Status = CommandStatus.Enabled;
        }
    }
}
