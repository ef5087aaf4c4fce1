/*
 * Fills the AttachmentList UI extension site with one menu item per project attachment and opens
 * an attachment when its item is clicked. The list is rebuilt when a project is opened or created,
 * or when the action is executed directly. When the project closes, the list is cleared and the
 * Attachments command is disabled. A click copies the file named in the item's Tag into a new
 * folder under the project temp path and starts that copy, so the program that handles it works on
 * the copy and not on the project's own file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.UIElements;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to Display Attachments List for a Project
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DisplayAttachmentAction")]
    public class DisplayAttachmentAction : ActionBase
    {
        #region Overridden ActionBase Method
        /// <summary>
        /// Execute and Initialize the AttachmentList based on presence of Project Attachments 
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // UpdateAttachments ignores sender and args, so passing nulls gives the same rebuild
            // as a project event.
            UpdateAttachments(null, null);
            return true;
        }

        #endregion Overridden ActionBase Method
        #region Event Handlers

        /// <summary>
        /// Event Handler for Project.ProjectOpen and Project.ProjectCreated Events
        /// This method fills the Attachment List with the Project Attachments
        /// </summary>
        /// <param name="sender">Object which Fires this Event</param>
        /// <param name="args">ProjectEvents's Arguments</param>
        /// 
        [EventSubscription("Project.ProjectOpen")]
        [EventSubscription("Project.ProjectCreated")]
        public void UpdateAttachments(object sender, ProjectEventArgs args)
        {
            UIExtensionSite site = WorkItem.UIExtensionSites["AttachmentList"];
            // With no project, nothing changes and the site keeps whatever items it already holds.
            if (ProjectService.Project != null)
            {
                // Every rebuild adds a complete set of items, so clearing first stops earlier
                // items from piling up.
                site.Clear();
                ImageList images = new ImageList();
                images.ColorDepth = ColorDepth.Depth32Bit;

                // An empty attachment list shows one disabled placeholder item instead of a blank
                // menu.
                if (ProjectService.Project.Attachments.Count == 0)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(Resources.Menu_None);
                    item.Enabled = false;
                    site.Add(item);
                }
                else
                {
                    // Each attachment adds exactly one image, so imageIndex always points at the
                    // image just added for the current attachment.
                    int imageIndex = 0;
                    foreach (AttachmentInfo nextAttachment in ProjectService.Project.Attachments)
                    {
                        Icon extractedIcon = Utility.ExtractIconFromFile(nextAttachment.Path);
                        // When no icon can be extracted, a fallback image is added so the
                        // one-image-per-attachment count holds.
                        if (extractedIcon == null)
                        {
                            images.Images.Add(Resources.Image_Command_ApplicationNotFound);
                        }
                        else
                        {
                            images.Images.Add(extractedIcon);
                        }

                        // Only embedded attachments show their path as a tooltip; other types get
                        // an empty tooltip.
                        string attachmentFilePath = nextAttachment.AttachmentType == AttachmentType.Embedded ? nextAttachment.Path : "";
                        ToolStripMenuItem linkItem = new ToolStripMenuItem(Utility.GetTruncatedText(nextAttachment.Name, 50), images.Images[imageIndex], OnLinkClick);
                        // The Tag holds the path for every attachment type, and OnLinkClick opens
                        // that path.
                        linkItem.Tag = nextAttachment.Path;
                        linkItem.ToolTipText = attachmentFilePath;
                        site.Add(linkItem);
                        imageIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// EventHandler for DisplayAttachmentAction (when user clicks on Item).
        /// </summary>
        /// <param name="sender">Invoker of event</param>
        /// <param name="e">EventArgs</param>
        void OnLinkClick(object sender, EventArgs e)
        {
            ToolStripMenuItem linkItem = sender as ToolStripMenuItem;
            if (linkItem != null)
            {
                // Only link items built in UpdateAttachments are wired to this handler, and each
                // of them carries its path in Tag.
                string filePath = linkItem.Tag.ToString();

                // A missing file stops here with a message before any folder is created or
                // anything is copied.
                if (!File.Exists(filePath))
                {
                    MessageService.Show(Resources.Message_Attached_FileNotFound, Resources.Title_Dialog_Attached_FileNotFound, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                    
                    return;
                }

                string destinationPath = null;
                try
                {
                    // A new GUID-named folder for each click keeps attachments with the same file
                    // name apart, and repeated clicks get separate copies.
                    destinationPath = Path.Combine(
                        FileHelper.ProjectTempPath,
                        Guid.NewGuid().ToString());
                    if (!Directory.Exists(destinationPath))
                    {
                        Directory.CreateDirectory(destinationPath);
                    }
                    // The copy keeps the original file name, so the shell can choose a program
                    // from its extension.
                    destinationPath = Path.Combine(destinationPath, Path.GetFileName(filePath));

                    //Added to prevent File in use exception if a program is accessing a file in the temp folder
                    using (FileStream copy = File.Open(destinationPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        // SetLength(0) empties any existing file first, so a longer earlier file
                        // cannot leave trailing bytes after the copy.
                        using (FileStream source = File.OpenRead(filePath)) { copy.SetLength(0); source.CopyTo(copy); }
                    }

                    var info = new ProcessStartInfo
                    {
                        FileName = destinationPath,
                        WindowStyle = ProcessWindowStyle.Normal,
                    };
                    // A Win32Exception from the shell, for example when no program is associated
                    // with the extension, leads to the message below. Exceptions thrown while
                    // copying are not caught in this method.
                    Process openProcess = Process.Start(info);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    MessageService.Show(Resources.Message_ErrorWhileOpeningAttachment, Resources.Title_Attachment, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }                
            }
        }

        /// <summary>
        /// Event Handler for Project.ProjectClosed Event
        /// This method clears attachment from Project Attachment Site and disables the ProjectAttachment menu Item
        /// </summary>
        /// <param name="sender">Object which Fires this Event</param>
        /// <param name="args">ProjectEvents's Arguments</param>
        /// 
        [EventSubscription("Project.ProjectClosed")]
        public void ClearAttachments(object sender, ProjectEventArgs args)
        {
            // Clearing on close leaves no stale items, and the Attachments command stays disabled
            // until other code enables it again.
            WorkItem.UIExtensionSites["AttachmentList"].Clear();
            WorkItem.Commands["SoMove::File::Attachments"].Status = CommandStatus.Disabled;
        }

        #endregion
    }
}
