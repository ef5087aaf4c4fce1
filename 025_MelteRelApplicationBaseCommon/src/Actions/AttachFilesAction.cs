using System;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// The File > Attachments attach commands: as the Attachments page's Attach buttons do, the
    /// user chooses files and each becomes an attachment of the open project (how, the derived
    /// action says); the project becomes dirty and the attachment list is shown again.
    /// </summary>
    public abstract class AttachFilesAction : ActionBase
    {
        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        /// <summary>The title of the file dialog.</summary>
        protected abstract string DialogTitle { get; }

        /// <summary>Attaches one chosen file to the open project.</summary>
        protected abstract void Attach(string file);

        /// <summary>
        /// Asks for the files and attaches them. False without a project or when the user cancels.
        /// </summary>
        public override bool Execute(object args)
        {
            if (ProjectService.Project == null)
            {
                return false;
            }

            string filter = string.Format(Resources.Filter_AllFiles, "(*.*)|*.*");
            string[] selectedFiles = Utility.RequestUserForFiles(ShellService.GetShellHandle(), filter, DialogTitle);
            if (selectedFiles == null)
            {
                return false;
            }

            foreach (string file in selectedFiles)
            {
                Attach(file);
            }

            ProjectService.IsDirty = true;
            ActionCatalog.Execute("SoMove:\\Common\\DisplayAttachmentAction", WorkItem, null, null);
            return true;
        }
    }
}
