/*
 * Shows a project's properties on four tab pages and writes the edited ones back. The presenter,
 * linked through Presenter (whose setter also hands it this view), calls ShowProperties to fill
 * the pages, and the Show methods switch pages through ActivePage. ShowProperties must run before
 * OK is pressed with changes, because Accept writes into the object that call stored. OK passes
 * that object to presenter.Update only when the Summary or Attachments page reports a change, then
 * closes; Cancel only closes. GetSmartPartInfo has the host show the control as a modal dialog of
 * its own size, with OK and Cancel as its accept and cancel buttons.
 */
using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// The project properties dialog: pages General (the file's details), Summary (author,
    /// comments and the protection, changed through its password button), Devices and
    /// Attachments (embedded files and links). OK writes the changes back to the project.
    /// </summary>
    [SmartPart]
    public class ProjectPropertyView : UserControl, IProjectProperty, ISmartPartInfoProvider
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly ListView general = new ListView { Dock = DockStyle.Fill, View = View.Details, HeaderStyle = ColumnHeaderStyle.None, FullRowSelect = true };
        private readonly Summary summary = new Summary { Dock = DockStyle.Fill };
        private readonly DataGridView devices = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
        private readonly Attachments attachments = new Attachments { Dock = DockStyle.Fill };
        private readonly Button btnOk = new Button { Text = Resources.Buttons_OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        private readonly Button btnCancel = new Button { Text = Resources.Buttons_Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        private ProjectPropertyPresenter presenter;
        /// <summary>
        /// The object last given to ShowProperties; Accept changes this same instance and passes it
        /// back to the presenter.
        /// </summary>
        private ProjectPropertyObject properties;
        /// <summary>
        /// Always a valid tab index, since the ActivePage setter clamps it.
        /// </summary>
        private int activePage;

        public ProjectPropertyView()
        {
            // The button layout below and GetSmartPartInfo read this width and height.
            Size = new System.Drawing.Size(520, 460);
            // Two columns with the header hidden: a label and its value, 150 + 340 = 490 pixels
            // inside the 520 width.
            general.Columns.Add(string.Empty, 150);
            general.Columns.Add(string.Empty, 340);
            // The order pages are added in fixes the indexes that ActivePage and the Show methods
            // use.
            AddPage(Resources.Tab_General_Title, general);
            AddPage(Resources.Tab_Summary_Title, summary);
            AddPage(Resources.Tab_Devices_Title, devices);
            AddPage(Resources.Tab_Attachments_Title, attachments);

            // Buttons are placed right to left from the control's width; with width 520 and the
            // default button width of 75, Cancel starts at x 437 and OK at 354.
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Size = new System.Drawing.Size(Width, 40) };
            btnCancel.Location = new System.Drawing.Point(Width - btnCancel.Width - 8, 8);
            btnOk.Location = new System.Drawing.Point(btnCancel.Left - btnOk.Width - 8, 8);
            btnOk.Click += (s, e) => Accept();
            btnCancel.Click += (s, e) => presenter.Close();
            buttons.Controls.AddRange(new Control[] { btnOk, btnCancel });
            // Docking runs from the last added control, so the bottom panel takes its strip first
            // and the tabs fill what is left.
            Controls.Add(tabs);
            Controls.Add(buttons);
        }

        private void AddPage(string title, Control content)
        {
            TabPage page = new TabPage(title);
            page.Controls.Add(content);
            tabs.TabPages.Add(page);
        }

        [CreateNew]
        public ProjectPropertyPresenter Presenter
        {
            get { return presenter; }
            // Setting the presenter also gives it this view, so the container's injection alone
            // links the two.
            set { presenter = value; presenter.View = this; }
        }

        /// <summary>The page shown: 0 General, 1 Summary, 2 Devices, 3 Attachments.</summary>
        public int ActivePage
        {
            get { return activePage; }
            // Clamps before selecting: with four pages, 7 becomes 3 and -2 becomes 0.
            set { activePage = Math.Max(0, Math.Min(tabs.TabCount - 1, value)); tabs.SelectedIndex = activePage; }
        }

        public void ShowGeneral() { ActivePage = 0; }
        public void ShowSummary() { ActivePage = 1; }
        public void ShowDevice() { ActivePage = 2; }
        public void ShowAttachment() { ActivePage = 3; }

        public void ShowProperties(ProjectPropertyObject obj)
        {
            properties = obj;
            // Cleared first, so each call replaces the rows instead of adding to them.
            general.Items.Clear();
            foreach (string[] line in new[]
            {
                new[] { "Name", obj.FileName }, new[] { "Type", obj.FileType }, new[] { "Location", obj.FileLocation },
                new[] { "Size", obj.FileSize }, new[] { "Created", obj.FileCreatedDate }, new[] { "Modified", obj.FileModifiedDate },
                new[] { "Accessed", obj.FileAccessedDate }, new[] { "Modified by", obj.FileAccessedBy }, new[] { "Created with", obj.FileCreatedTool },
            })
            {
                // The first string fills the label column and the second becomes its sub item in
                // the value column.
                general.Items.Add(new ListViewItem(line));
            }
            summary.FileName = obj.FileName;
            summary.Author = obj.FileAuthor;
            summary.Comments = obj.FileComments;
            summary.Culture = obj.FileLanguage;
            summary.FileVersion = obj.FileVersion;
            summary.ProtectionType = obj.ProtectionType;
            summary.ProtectionHash = obj.ProtectionHash;
            summary.IsProtected = obj.IsProtected;
            // Bound straight to the table; the grid is read-only and Accept writes nothing back
            // from it.
            devices.DataSource = obj.DeviceTable;
            attachments.ProjectTempPath = obj.ProjectTempPath;
            attachments.ProjectAttachments = obj.Attachments;
        }

        /// <summary>Writes the Summary and Attachments changes back, then closes.</summary>
        private void Accept()
        {
            // With no change, Update is skipped and the project stays untouched; a change on
            // either page writes both pages' values.
            if (summary.Modified || attachments.Modified)
            {
                properties.FileAuthor = summary.Author;
                properties.FileComments = summary.Comments;
                properties.ProtectionType = summary.ProtectionType;
                properties.ProtectionHash = summary.ProtectionHash;
                properties.IsProtected = summary.IsProtected;
                properties.Attachments = attachments.ProjectAttachments;
                presenter.Update(properties);
            }
            // Closes on both paths, whether or not Update ran.
            presenter.Close();
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Sized from the control, 520 by 460 unless that size was changed.
            FormSmartPartInfo info = FormSmartPartInfo.CreateModalDialog(Resources.Title_ProjectProperty, string.Empty);
            info.Width = Width;
            info.Height = Height;
            info.AcceptButton = btnOk;
            info.CancelButton = btnCancel;
            return info;
        }
    }
}
