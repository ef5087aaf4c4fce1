using System;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Constants;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for File > Attachments > Attach File Link: as the Attachments page's Attach
    /// link button does, each chosen file not yet attached becomes a linked attachment of the
    /// open project (the file stays where it is).
    /// </summary>
    [ActionProvider(ActionConstants.AttachFileLinkAction)]
    public class AttachFileLinkAction : ActionBase
    {
        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        /// <summary>
        /// Command Handler for "SoMove::File::AttachFileLink", invoked by the Attachments menu item.
        /// </summary>
        [CommandHandler(CommandNames.AttachFileLink)]
        public void AttachFileLinkCommandHandler(object sender, EventArgs e)
        {
            Execute(null);
        }

        /// <summary>
        /// Asks for the files and links them; the project becomes dirty and the attachment list
        /// is shown again. False without a project or when the user cancels.
        /// </summary>
        public override bool Execute(object args)
        {
            if (ProjectService.Project == null)
            {
                return false;
            }

            string filter = string.Format(Resources.Filter_AllFiles, "(*.*)|*.*");
            string[] selectedFiles = Utility.RequestUserForFiles(ShellService.GetShellHandle(), filter, Resources.Title_Dialog_AttachLinkedFile);
            if (selectedFiles == null)
            {
                return false;
            }

            foreach (string file in selectedFiles)
            {
                if (!ProjectService.Project.Attachments.Exists(item => file.Equals(item.Path, StringComparison.OrdinalIgnoreCase)))
                {
                    ProjectService.Project.Attachments.Add(new AttachmentInfo
                    {
                        ContentType = Utility.GetFileTypes(file),
                        Name = System.IO.Path.GetFileName(file),
                        Path = file,
                        AttachmentType = AttachmentType.Link
                    });
                }
            }

            ProjectService.IsDirty = true;
            ActionCatalog.Execute("SoMove:\\Common\\DisplayAttachmentAction", WorkItem, null, null);
            return true;
        }
    }
}
