using System;
using System.IO;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Constants;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI.Commands;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for File > Attachments > Attach Embedded File: as the Attachments page's
    /// Attach file button does, each chosen file is copied into the project's attachment folder
    /// and becomes an embedded attachment of the open project.
    /// </summary>
    [ActionProvider(ActionConstants.AttachEmbeddedFileAction)]
    public class AttachEmbeddedFileAction : AttachFilesAction
    {
        /// <summary>
        /// Command Handler for "AttachEmbeddedFile", invoked by the Attachments menu item.
        /// </summary>
        [CommandHandler(CommandNames.AttachEmbeddedFile)]
        public void AttachEmbeddedFileCommandHandler(object sender, EventArgs e)
        {
            Execute(null);
        }

        protected override string DialogTitle
        {
            get { return Resources.Title_Dialog_AttachEmbeddedFile; }
        }

        protected override void Attach(string file)
        {
            try
            {
                // A file of the same name already attached keeps its copy: the new one is numbered.
                string folder = FileHelper.GetAttachmentsTempDirectory(ProjectService.Project.ProjectTempPath);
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
    }
}
