/*
 * Runs an import/export file window. Browse fills FileName from an open-file dialog, and the
 * FileName setter raises FileSelected so the caller can set DeviceName, CreatedOn and Supported
 * and enable Import or Export. Each of those three properties redraws the preview text. Import and
 * Export both close the form with DialogResult.OK, so their click handlers record which one was
 * pressed in DiloagResultEx.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common.Controls;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Import/export window: the user picks a file, FileSelected lets the caller fill the preview
    /// (device, creation date, whether it is supported) and enable Import and Export; the chosen
    /// button is returned in DiloagResultEx.
    /// </summary>
    public class FileDialogPreview : Form
    {
        private readonly TextBox path = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
        private readonly Label preview = new Label { Dock = DockStyle.Fill, Padding = new Padding(6) };
        private readonly Button import = new Button { Text = Resources.Title_Import, DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button export = new Button { Text = "Export", DialogResult = DialogResult.OK, Enabled = false };
        /// <summary>
        /// These are the preview values shown until the caller sets them; the constructor calls
        /// ShowPreview so the label starts with these placeholders.
        /// </summary>
        private string deviceName = "---", createdOn = "---", supported = "---";

        public event EventHandler<EventArgs> FileSelected;

        public FileDialogPreview()
        {
            Button browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 32 };
            browse.Click += (s, e) => Browse();
            Panel top = new Panel { Dock = DockStyle.Top, Height = 24 };
            top.Controls.Add(path);
            top.Controls.Add(browse);
            // With right-to-left flow the first button added sits at the right edge: Cancel is
            // rightmost, then Export, then Import.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(export);
            buttons.Controls.Add(import);
            import.Click += (s, e) => DiloagResultEx = DialogResultEx.Import;
            // Cancel sets nothing here, so after Cancel DiloagResultEx keeps whatever it held
            // before.
            export.Click += (s, e) => DiloagResultEx = DialogResultEx.Export;
            Controls.Add(preview);
            Controls.Add(top);
            Controls.Add(buttons);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 170);
            ShowPreview();
        }

        public DialogResultEx DiloagResultEx { get; private set; }

        public string FileName
        {
            get { return path.Text; }
            // Setting the name from code also raises FileSelected, even when the name is empty or
            // unchanged.
            set { path.Text = value; if (FileSelected != null) FileSelected(this, EventArgs.Empty); }
        }

        public string Title { get { return Text; } set { Text = value; } }
        public string DeviceName { get { return deviceName; } set { deviceName = value; ShowPreview(); } }
        public string CreatedOn { get { return createdOn; } set { createdOn = value; ShowPreview(); } }
        public string Supported { get { return supported; } set { supported = value; ShowPreview(); } }
        public bool EnableImport { get { return import.Enabled; } set { import.Enabled = value; } }
        public bool EnableExport { get { return export.Enabled; } set { export.Enabled = value; } }
        public bool ValidFile { get; set; }

        private void ShowPreview()
        {
            preview.Text = string.Format("Device: {0}\r\nCreated on: {1}\r\nSupported: {2}", deviceName, createdOn, supported);
        }

        private void Browse()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // There are two filter entries: the .cfg, .psx and .xls files first, then all
                // files.
                dialog.Filter = "Loader, GDT, project or Excel files (*.cfg;*.psx;*.xls)|*.cfg;*.psx;*.xls|All files (*.*)|*.*";
                dialog.Title = Title;
                // FileName changes only when the user confirms; a cancelled dialog leaves the
                // previous path and raises nothing.
                if (dialog.ShowDialog(this) == DialogResult.OK) FileName = dialog.FileName;
            }
        }
    }
}
