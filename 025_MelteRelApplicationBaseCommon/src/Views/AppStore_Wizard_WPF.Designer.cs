namespace MelteRel.ApplicationBase.Common.Views
{
    partial class AppStore_Wizard_WPF
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.StoreBrick = new AutomationStoreBrick.WinForms.StoreLauncher();
            this.SuspendLayout();
            this.StoreBrick.ApplicationName = "SoMove";
            this.StoreBrick.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StoreBrick.ItemsDownloadPath = "D:\\SoMove\\AppStoreDownload";
            this.StoreBrick.Location = new System.Drawing.Point(0, 0);
            this.StoreBrick.MinimumSize = new System.Drawing.Size(1000, 650);
            this.StoreBrick.Name = "StoreBrick";
            this.StoreBrick.Size = new System.Drawing.Size(1000, 650);
            this.StoreBrick.TabIndex = 0;
            // 
            // AppStore_Wizard_WPF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.StoreBrick);
            this.Name = "AppStore_Wizard_WPF";
            this.Size = new System.Drawing.Size(574, 557);
            this.ResumeLayout(false);
        }

        #endregion

         private AutomationStoreBrick.WinForms.StoreLauncher StoreBrick;
    }
}
