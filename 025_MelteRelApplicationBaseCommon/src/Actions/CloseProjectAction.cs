using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Closes the open project. A project with unsaved changes is first offered for saving: Yes
    /// saves it (through SaveProjectAction), No closes it without saving, Cancel keeps it open.
    /// A CancelEventArgs argument comes back with Cancel set when the project stays open.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\CloseProjectAction")]
    public class CloseProjectAction : ActionBase
    {
        public override bool Execute(object args)
        {
            if (ProjectService.Project == null)
            {
                return true;
            }

            if (ProjectService.IsDirty)
            {
                string message = string.Format(Resources.Message_CloseProject, Path.GetFileName(ProjectService.Project.Name));
                DialogResult answer = MessageService.Show(message, Resources.Title_Project, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel
                    || (answer == DialogResult.Yes && !ExecuteActionWithStatus("SoMove:\\Common\\SaveProjectAction")))
                {
                    return false;
                }
            }

            return ProjectService.CloseProject(false);
        }

        public override void Execute(object sender, object args)
        {
            bool closed = Execute(args);
            CancelEventArgs cancelArgs = args as CancelEventArgs;
            if (cancelArgs != null)
            {
                cancelArgs.Cancel = !closed;
            }
        }
    }
}
