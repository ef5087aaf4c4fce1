namespace MelteRel.ApplicationBase.Common.Controls
{
    partial class ImportFileDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportFileDialog));
            this.openButton = new System.Windows.Forms.Button();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.shellView = new GongSolutions.Shell.ShellView();
            this.saveButton = new System.Windows.Forms.Button();
            this.toolbar = new GongSolutions.Shell.FileDialogToolbar();
            this.filterCombo = new GongSolutions.Shell.FileFilterComboBox();
            this.fileNameCombo = new GongSolutions.Shell.FileNameComboBox();
            this.placesToolbar1 = new GongSolutions.Shell.PlacesToolbar();
            System.Windows.Forms.Label filenameLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label filetypeLabel = new System.Windows.Forms.Label();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // filenameLabel
            // 
            resources.ApplyResources(filenameLabel, "filenameLabel");
            filenameLabel.Name = "filenameLabel";
            filenameLabel.UseMnemonic = false;
            // 
            // filetypeLabel
            // 
            resources.ApplyResources(filetypeLabel, "filetypeLabel");
            filetypeLabel.Name = "filetypeLabel";
            filetypeLabel.UseMnemonic = false;
            // 
            // openButton
            // 
            resources.ApplyResources(this.openButton, "openButton");
            this.openButton.Name = "openButton";
            this.openButton.UseMnemonic = false;
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // mainLayout
            // 
            this.mainLayout.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.cancelButton, 4, 4);
            this.mainLayout.Controls.Add(this.shellView, 1, 1);
            this.mainLayout.Controls.Add(filenameLabel, 1, 2);
            this.mainLayout.Controls.Add(filetypeLabel, 1, 3);
            this.mainLayout.Controls.Add(this.openButton, 3, 2);
            this.mainLayout.Controls.Add(this.saveButton, 3, 3);
            this.mainLayout.Controls.Add(this.toolbar, 0, 0);
            this.mainLayout.Controls.Add(this.filterCombo, 2, 3);
            this.mainLayout.Controls.Add(this.fileNameCombo, 2, 2);
            this.mainLayout.Controls.Add(this.placesToolbar1, 0, 1);
            this.mainLayout.Name = "mainLayout";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // shellView
            // 
            this.mainLayout.SetColumnSpan(this.shellView, 3);
            resources.ApplyResources(this.shellView, "shellView");
            this.shellView.Name = "shellView";
            this.shellView.StatusBar = null;
            this.shellView.View = GongSolutions.Shell.ShellViewStyle.List;
            // 
            // saveButton
            // 
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // toolbar
            // 
            resources.ApplyResources(this.toolbar, "toolbar");
            this.mainLayout.SetColumnSpan(this.toolbar, 4);
            this.toolbar.Name = "toolbar";
            this.toolbar.ShellView = this.shellView;
            // 
            // filterCombo
            // 
            resources.ApplyResources(this.filterCombo, "filterCombo");
            this.filterCombo.FilterItems = "";
            this.filterCombo.FormattingEnabled = true;
            this.filterCombo.Name = "filterCombo";
            this.filterCombo.ShellView = this.shellView;
            // 
            // fileNameCombo
            // 
            resources.ApplyResources(this.fileNameCombo, "fileNameCombo");
            this.fileNameCombo.FilterControl = this.filterCombo;
            this.fileNameCombo.FormattingEnabled = true;
            this.fileNameCombo.Name = "fileNameCombo";
            this.fileNameCombo.ShellView = this.shellView;
            // 
            // placesToolbar1
            // 
            resources.ApplyResources(this.placesToolbar1, "placesToolbar1");
            this.placesToolbar1.Name = "placesToolbar1";
            this.mainLayout.SetRowSpan(this.placesToolbar1, 4);
            this.placesToolbar1.ShellView = this.shellView;
            // 
            // ImportFileDialog
            // 
            this.AcceptButton = this.openButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.mainLayout);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportFileDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private GongSolutions.Shell.ShellView shellView;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.Button saveButton;
        private GongSolutions.Shell.FileDialogToolbar toolbar;
        private GongSolutions.Shell.FileFilterComboBox filterCombo;
        private GongSolutions.Shell.FileNameComboBox fileNameCombo;
        private GongSolutions.Shell.PlacesToolbar placesToolbar1;
        private System.Windows.Forms.Button cancelButton;
    }
}
