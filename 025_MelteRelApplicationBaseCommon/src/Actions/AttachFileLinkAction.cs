using System;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Constants;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI.Commands;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for File > Attachments > Attach File Link: as the Attachments page's Attach
    /// link button does, each chosen file not yet attached becomes a linked attachment of the
    /// open project (the file stays where it is).
    /// </summary>
    [ActionProvider(ActionConstants.AttachFileLinkAction)]
    public class AttachFileLinkAction : AttachFilesAction
    {
        /// <summary>
        /// Command Handler for "SoMove::File::AttachFileLink", invoked by the Attachments menu item.
        /// </summary>
        [CommandHandler(CommandNames.AttachFileLink)]
        public void AttachFileLinkCommandHandler(object sender, EventArgs e)
        {
            Execute(null);
        }

        protected override string DialogTitle
        {
            get { return Resources.Title_Dialog_AttachLinkedFile; }
        }

        protected override void Attach(string file)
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
    }
}
