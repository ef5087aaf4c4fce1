/*
 * Shows a modal file picker built from shell view controls. It either opens an existing file or
 * takes a name to save under, and tells callers which through DiloagResultEx while DialogResult is
 * OK. The constructor restores the last folder from application settings, and OnClosed writes the
 * folder back and saves the settings. Selection, double-click and typed-name events record the
 * chosen path and raise FileSelected. The open button checks the caller-set FileName, the save
 * button checks the typed target for read-only and overwrite cases, and the noClose and notCancel
 * flags keep the form open after a refused save.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Properties;
using GongSolutions.Shell;

namespace MelteRel.ApplicationBase.Common.Controls
{
    public partial class ImportFileDialog : Form
    {
        #region Attributes

        /// <summary>
        /// Backs FileName; only the FileName setter writes it, and the open and save handlers
        /// compare against it.
        /// </summary>
        private string openFileName;

        /// <summary>
        /// Overwritten with the picked or typed path each time a selection is reported.
        /// </summary>
        private string saveFileName;

        /// <summary>
        /// While true, OnClosing cancels the close; the save handler sets it on every early return
        /// and OnClosing clears it after use.
        /// </summary>
        private bool noClose = false;
        /// <summary>
        /// Set on every save click and cleared only by the cancel handler; while true, the cancel
        /// handler leaves DialogResult untouched.
        /// </summary>
        private bool notCancel = false;
        #endregion

        #region Events

        public event EventHandler<EventArgs> FileSelected;

        #endregion

        #region Constructors

        public ImportFileDialog()
        {
            InitializeComponent();
            // Falls back to the Personal folder when the saved folder is empty or no longer
            // exists, and stores that fallback so OnClosed saves a usable value.
            var currentFolder = Settings.Default.CurrentFolder;
            if(string.IsNullOrEmpty(currentFolder) || !Directory.Exists(currentFolder))
            {
                currentFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Settings.Default.CurrentFolder = currentFolder;
            }

            shellView.CurrentFolder = new ShellItem(currentFolder);
            // Cleared after the start folder is set, so navigation history holds no entries before
            // the user browses.
            shellView.History.Clear();


            fileNameCombo.TextChanged += fileNameCombo_TextChanged;
            fileNameCombo.FileNameEntered += fileNameCombo_FilenameEntered;
            shellView.DoubleClick += shellView_DoubleClick;
            shellView.SelectionChanged += shellView_SelectionChanged;
            Filter = Resources.DT_Setting_OpenProjectFilter;
            shellView.MultiSelect = false;
            AddExtention = ".psx";
        }

        #endregion

        #region Properties

        public string Filter
        {
            get { return filterCombo.FilterItems; }
            set { filterCombo.FilterItems = value; }
        }

        public string CurrentFolder
        {
            get { return shellView.CurrentFolder.FileSystemPath; }
            set { shellView.CurrentFolder = new ShellItem(value); }
        }

        public string FileName
        {
            get { return openFileName; }
            set
            {
                openFileName = value;
                // The name box shows only the bare name, e.g. "C:\Docs\plan.psx" is shown as
                // "plan".
                fileNameCombo.Text = Path.GetFileNameWithoutExtension(openFileName);
            }
        }

        public string AddExtention { get; set; }

        public string UserGivenFileName
        {
            get
            {
                string fileName = fileNameCombo.Text;
                // The suffix test ignores case, so "Report.PSX" is kept as is, while "report"
                // becomes "report.psx"; empty text yields just ".psx".
                if (!fileName.EndsWith(AddExtention, StringComparison.OrdinalIgnoreCase))
                {
                    fileName += AddExtention;
                }
                
                // With a real file-system folder the result is absolute, e.g.
                // "C:\Docs\report.psx"; otherwise the bare name is returned.
                if (shellView.HasValidFileSystem())
                {
                    return Path.Combine(shellView.CurrentFolder.FileSystemPath, fileName);
                }

                return fileName;
            }
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public DialogResultEx DiloagResultEx
        {
            get;
            set;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raises nothing when the selection is empty; MultiSelect is off, so the first selected
        /// item is the only one.
        /// </summary>
        void OnFileSelected()
        {
            if (shellView.SelectedItems.Length == 0)
            {
                return;
            }
            saveFileName = shellView.SelectedItems[0].FileSystemPath;
            if (FileSelected != null)
            {
                FileSelected(this, EventArgs.Empty);
            }
        }

        void OnFileSelected(string filename)
        {
            saveFileName = filename;
            if (FileSelected != null)
            {
                FileSelected(this, EventArgs.Empty);
            }
        }

        void UpdateOpenButtonState()
        {
            openButton.Enabled = shellView.SelectedItems.Length != 0 || fileNameCombo.Text.Length > 0;
        }

        void fileNameCombo_TextChanged(object sender, EventArgs e)
        {
            UpdateOpenButtonState();
        }

        void shellView_DoubleClick(object sender, EventArgs e)
        {
            OnFileSelected();
        }

        void shellView_SelectionChanged(object sender, EventArgs e)
        {
            // Reports the new selection first, then re-enables or disables Open, which needs
            // either a selection or non-empty name text.
            OnFileSelected();

            UpdateOpenButtonState();
        }

        private void fileNameCombo_FilenameEntered(object sender, EventArgs e)
        {          
            OnFileSelected(fileNameCombo.Text);
        }

        void openButton_Click(object sender, EventArgs e)
        {
            // Tests the caller-set FileName, not the current selection; a missing file shows a
            // warning and ends the dialog with Cancel.
            if (!File.Exists(FileName))
            {
                MessageBox.Show(this,
                    string.Format(Resources.Message_ImportLoader_FileNotExist, FileName),
                    Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.Cancel;
                return;
            }
            // Both open and save end with DialogResult.OK, so callers read DiloagResultEx to tell
            // them apart.
            DiloagResultEx = DialogResultEx.Open;
            DialogResult = DialogResult.OK;
        }
        
        void saveButton_Click(object sender, EventArgs e)
        {
            notCancel = true;
            // The first branch handles saving over FileName itself, the second a different
            // existing target; in both, a read-only file is refused and a No answer to the replace
            // prompt is refused.
            if (FileName == UserGivenFileName && File.Exists(FileName))
            {
                if ((File.GetAttributes(FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    MessageBox.Show(this,
                        string.Format(Resources.Message_FileExists_ReadOnly, FileName),
                        Resources.Title_Dialog_SaveAs,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    // The designer gives this button DialogResult.Cancel, so the click has already
                    // asked the form to close; noClose makes OnClosing cancel that close.
                    noClose = true;
                    return;
                }
                if (MessageBox.Show(this,
                    string.Format(Resources.Message_ImportLoader_FileExists_ReplaceIt, FileName),
                    Resources.Title_Dialog_SaveAs,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    noClose = true;
                    return;
                }
            }

            else if (FileName != UserGivenFileName && File.Exists(UserGivenFileName))
            {
                if ((File.GetAttributes(UserGivenFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    MessageBox.Show(this,
                        string.Format(Resources.Message_FileExists_ReadOnly, UserGivenFileName),
                        Resources.Title_Dialog_SaveAs,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    noClose = true;
                    return;
                }

                if (MessageBox.Show(this,
                    string.Format(Resources.Message_ImportLoader_FileExists_ReplaceIt, UserGivenFileName),
                    Resources.Title_Dialog_SaveAs,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    noClose = true;
                    return;
                }
            }

            // Reached when the target is new or the user agreed to replace it.
            noClose = false;
            DiloagResultEx = DialogResultEx.Save;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Skipped when a refused or completed save is pending.
            if(!noClose && !notCancel)
            {
                DialogResult = DialogResult.Cancel;
            }

            notCancel = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // noClose is cleared after the base call, so one refused save blocks only one close
            // attempt.
            e.Cancel = noClose;
            base.OnClosing(e);
            noClose = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // If reading the folder path throws ArgumentException, the stored folder keeps its
                // earlier value; settings are still saved and the base still runs.
                Settings.Default.CurrentFolder = shellView.CurrentFolder.FileSystemPath;
            }
            catch (ArgumentException)
            {
            }
            finally
            {
                Settings.Default.Save();
                base.OnClosed(e);
            }
            
        }

        protected override void OnShown(EventArgs e)
        {
            Opacity = 1.0;
            base.OnShown(e);
        }

        #endregion
    }
}
