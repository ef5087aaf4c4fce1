using System;
using System.IO;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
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
    /// Action Class for File > Attachments > Attach Embedded File: as the Attachments page's
    /// Attach file button does, each chosen file is copied into the project's attachment folder
    /// and becomes an embedded attachment of the open project.
    /// </summary>
    [ActionProvider(ActionConstants.AttachEmbeddedFileAction)]
    public class AttachEmbeddedFileAction : ActionBase
    {
        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        /// <summary>
        /// Command Handler for "AttachEmbeddedFile", invoked by the Attachments menu item.
        /// </summary>
        [CommandHandler(CommandNames.AttachEmbeddedFile)]
        public void AttachEmbeddedFileCommandHandler(object sender, EventArgs e)
        {
            Execute(null);
        }

        /// <summary>
        /// Asks for the files and attaches them; the project becomes dirty and the attachment
        /// list is shown again. False without a project or when the user cancels.
        /// </summary>
        public override bool Execute(object args)
        {
            if (ProjectService.Project == null)
            {
                return false;
            }

            string filter = string.Format(Resources.Filter_AllFiles, "(*.*)|*.*");
            string[] selectedFiles = Utility.RequestUserForFiles(ShellService.GetShellHandle(), filter, Resources.Title_Dialog_AttachEmbeddedFile);
            if (selectedFiles == null)
            {
                return false;
            }

            string folder = FileHelper.GetAttachmentsTempDirectory(ProjectService.Project.ProjectTempPath);
            foreach (string file in selectedFiles)
            {
                try
                {
                    // A file of the same name already attached keeps its copy: the new one is numbered.
                    string name = Path.GetFileNameWithoutExtension(file);
                    string attachmentPath = Path.Combine(folder, Path.GetFileName(file));
                    for (int index = 1; File.Exists(attachmentPath); index++)
                    {
                        attachmentPath = Path.Combine(folder, name + "(" + index + ")" + Path.GetExtension(file));
                    }

                    File.Copy(file, attachmentPath);
                    File.SetAttributes(attachmentPath, FileAttributes.Normal);
                    ProjectService.Project.Attachments.Add(new AttachmentInfo
                    {
                        ContentType = Utility.GetFileTypes(attachmentPath),
                        Name = Path.GetFileName(attachmentPath),
                        Path = attachmentPath,
                        AttachmentType = AttachmentType.Embedded
                    });
                }
                catch (Exception ex)
                {
                    MessageService.Show(string.Format(Resources.Message_Error_AttachEmbed, file), Resources.Title_Attachment, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Utility.LogException("Attach File", ex);
                }
            }

            ProjectService.IsDirty = true;
            ActionCatalog.Execute("SoMove:\\Common\\DisplayAttachmentAction", WorkItem, null, null);
            return true;
        }
    }
}
