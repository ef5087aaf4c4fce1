using System;
using System.Collections.Generic;
using System.Data;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using ZallanexElectric.Cet.LookAndFeel;
using System.IO;
using System.Drawing;
using Microsoft.Practices.CompositeUI.Services;
using MelteRel.ApplicationBase.Interface.Helpers;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Specifies about the project property.
    /// </summary>
    public class ProjectPropertyObject
    {
        /// <summary>
        /// Gets or sets the project icon.
        /// </summary>
        /// <value>The project icon.</value>
        public Icon ApplicationIcon { get; set; }
        /// <summary>
        /// Gets or sets the DataTable for device.
        /// </summary>
        /// <value>The device.</value>
        public DataTable DeviceTable { get; set; }
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }
        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public string FileType { get; set; }
        /// <summary>
        /// Gets or sets the file location.
        /// </summary>
        /// <value>The file location.</value>
        public string FileLocation { get; set; }
        /// <summary>
        /// Gets or sets the file size.
        /// </summary>
        /// <value>The size of the file.</value>
        public string FileSize { get; set; }
        /// <summary>
        /// Gets or sets the file created date.
        /// </summary>
        /// <value>The file created date.</value>
        public string FileCreatedDate { get; set; }
        /// <summary>
        /// Gets or sets the file modified date.
        /// </summary>
        /// <value>The file modified date.</value>
        public string FileModifiedDate { get; set; }
        /// <summary>
        /// Gets or sets the file accessed date.
        /// </summary>
        /// <value>The file accessed date.</value>
        public string FileAccessedDate { get; set; }
        /// <summary>
        /// Gets or sets the file accessed by.
        /// </summary>
        /// <value>The file accessed by.</value>
        public string FileAccessedBy { get; set; }
        /// <summary>
        /// Gets or sets the file created tool.
        /// </summary>
        /// <value>The file created tool.</value>
        public string FileCreatedTool { get; set; }
        /// <summary>
        /// Gets or sets the file author.
        /// </summary>
        /// <value>The file author.</value>
        public string FileAuthor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this is protected.
        /// </summary>
        /// <value><c>true</c> if this is protected; otherwise, <c>false</c>.</value>
        public bool IsProtected { get; set; }
        /// <summary>
        /// Gets or sets the protection type.
        /// </summary>
        /// <value>The type of the protection.</value>
        public ProtectionType ProtectionType { get; set; }
        /// <summary>
        /// Gets or sets the protection hash.
        /// </summary>
        /// <value>The protection hash.</value>
        public string ProtectionHash { get; set; }
        /// <summary>
        /// Gets or sets the file language.
        /// </summary>
        /// <value>The file language.</value>
        public string FileLanguage { get; set; }
        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        /// <value>The file version.</value>
        public string FileVersion { get; set; }
        /// <summary>
        /// Gets or sets the file comments.
        /// </summary>
        /// <value>The file comments.</value>
        public string FileComments { get; set; }
        /// <summary>
        /// Gets or sets the machine title.
        /// </summary>
        /// <value>The machine title.</value>
        public string MachineTitle { get; set; }
        /// <summary>
        /// Gets or sets the attachments.
        /// </summary>
        /// <value>The attachments.</value>
        public List<AttachmentInfo> Attachments { get; set; }
        /// <summary>
        /// Gets or sets the project temp path.
        /// </summary>
        /// <value>The project temp path.</value>
        public string ProjectTempPath { get; set; }
    }
}


namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Specifies presenter for project property.
    /// </summary>
    /// <seealso cref="MelteRel.Infrastructure.Interface.Presenter&lt;MelteRel.ApplicationBase.Common.Views.IProjectProperty&gt;"/>
    public class ProjectPropertyPresenter : Presenter<IProjectProperty>
    {
        
        /// <summary>
        /// Injected through the [ServiceDependency] setters. OnViewSet dereferences both, so
        /// neither may be null when the view is set.
        /// </summary>
        IProjectService projectService;
        ZallanexElectric.Cet.LookAndFeel.ILookAndFeel lookAndFeelService;

        #region ServiceDependency
        [ServiceDependency]
        public IProjectService ProjectService
        {
            set { projectService = value; }
        }

        [ServiceDependency]
        public ZallanexElectric.Cet.LookAndFeel.ILookAndFeel LookAndFeel
        {
            set { this.lookAndFeelService = value; }
        }
        #endregion


        /// <summary>
        /// Builds a snapshot of the open project and hands it to the view. The view edits the
        /// snapshot and passes it back through Update.
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();
            ProjectPropertyObject obj = new ProjectPropertyObject();
            obj.ApplicationIcon = lookAndFeelService.ToolIdentity.MainIcon;
            // The resource is a format string whose {0} receives the program name.
            obj.FileType = string.Format(Resources.Message_Project_File, lookAndFeelService.ToolIdentity.ProgramName);
            // Project.Name holds the full path. FileName keeps only its last segment; FileLocation
            // keeps the whole path.
            obj.FileName = Path.GetFileName(projectService.Project.Name);
            obj.FileLocation = projectService.Project.Name;
            obj.FileSize = Utility.GetFileSize(projectService.Project.Name);
            // "F" is the full date and long time pattern of the current culture.
            obj.FileCreatedDate = projectService.Project.Created.ToString("F");
            obj.FileModifiedDate = projectService.Project.ModifiedDate.ToString("F");
            obj.FileAccessedDate = projectService.Project.AccessedDate.ToString("F");
            obj.FileAccessedBy = projectService.Project.LastModifiedBy;
            // A project without a recorded creating tool shows the running program's name and
            // version, joined by a space.
            if (string.IsNullOrEmpty(projectService.Project.CreatedTool))
            {
                obj.FileCreatedTool = string.Format("{0} {1}", lookAndFeelService.ToolIdentity.ProgramName, lookAndFeelService.ToolIdentity.ProgramVersion);
            }
            else
                obj.FileCreatedTool = projectService.Project.CreatedTool;

            obj.FileAuthor = projectService.Project.Creator;

            // IsProtected is not filled here and stays false. Update copies it to the project, so
            // the view must set it before saving.
            obj.ProtectionType = projectService.Project.ProtectionType;
            obj.ProtectionHash = projectService.Project.ProtectionHash;

            obj.FileLanguage = projectService.Project.Language;
            obj.FileVersion = projectService.Project.Revision;
            obj.FileComments = projectService.Project.Comments;

            // Every column is text except Image. The integer ID is stored as its string form.
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(string));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Vendor", typeof(string));
            dt.Columns.Add("Year", typeof(string));
            dt.Columns.Add("Firmware", typeof(string));
            dt.Columns.Add("Image", typeof(Bitmap));
            dt.Columns.Add("Comments", typeof(string));

            // The ID is a 1-based position in device order, not an identifier stored on the
            // device.
            int i = 1;
            foreach (DeviceBase  device in projectService.Project.Machine.Devices)
            {
                DataRow row = dt.NewRow();
                row["ID"] = i++;
                row["Name"] = device.Name;
                row["Vendor"] = device.VendorName;
                row["Year"] = device.DeviceTypeInformation.Date;
                // The connected-state bitmap is shown for every device, whatever its current
                // state.
                row["Image"] = device.DeviceTypeInformation.DeviceBitmaps.GetBitmap(DTMDeviceState.DTMDeviceStatePlugged);
                row["Comments"] = device.Comments;
                row["Firmware"] = device.DeviceTypeInformation.Version;
                dt.Rows.Add(row);
            }

            obj.DeviceTable = dt;
            obj.MachineTitle = projectService.Project.Machine.Name;
            obj.Attachments = projectService.Project.Attachments;

            obj.ProjectTempPath = projectService.Project.ProjectTempPath;
           

            this.View.ShowProperties(obj);
        }

        /// <summary>
        /// Writes back only attachments, author, comments and the protection fields. Other fields
        /// of the snapshot are display-only. The project is marked dirty even when nothing changed.
        /// </summary>
        internal void Update(ProjectPropertyObject obj)
        {
            projectService.Project.Attachments = obj.Attachments;
            projectService.Project.Creator = obj.FileAuthor;
            projectService.Project.Comments = obj.FileComments;
            projectService.Project.ProtectionHash = obj.ProtectionHash;
            projectService.Project.ProtectionType = obj.ProtectionType;
            projectService.Project.IsProtected = obj.IsProtected;
            projectService.IsDirty = true;
        }
        internal void Close()
        {
            this.CloseView();
        }
    }
}
