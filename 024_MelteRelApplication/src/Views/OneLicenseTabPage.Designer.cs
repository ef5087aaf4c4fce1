namespace MelteRel.Application.Views
{
    partial class OneLicenseTabPage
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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblApplicationName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblLicenseState = new System.Windows.Forms.Label();
            this.pnlLicense = new System.Windows.Forms.Panel();
            this.lblTextApplicationName = new System.Windows.Forms.Label();
            this.lblTextVersion = new System.Windows.Forms.Label();
            this.lblTextLicenseState = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.pnlLicense.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblApplicationName
            // 
            this.lblApplicationName.AutoSize = true;
            this.lblApplicationName.Location = new System.Drawing.Point(150, 30);
            this.lblApplicationName.Name = "lblApplicationName";
            this.lblApplicationName.Size = new System.Drawing.Size(0, 17);
            this.lblApplicationName.TabIndex = 1;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(150, 70);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(0, 17);
            this.lblVersion.TabIndex = 3;
            // 
            // lblLicenseState
            // 
            this.lblLicenseState.AutoSize = true;
            this.lblLicenseState.Location = new System.Drawing.Point(150, 110);
            this.lblLicenseState.Name = "lblLicenseState";
            this.lblLicenseState.Size = new System.Drawing.Size(0, 17);
            this.lblLicenseState.TabIndex = 5;
            // 
            // pnlLicense
            // 
            this.pnlLicense.Controls.Add(this.lblTextApplicationName);
            this.pnlLicense.Controls.Add(this.lblApplicationName);
            this.pnlLicense.Controls.Add(this.lblTextVersion);
            this.pnlLicense.Controls.Add(this.lblVersion);
            this.pnlLicense.Controls.Add(this.lblTextLicenseState);
            this.pnlLicense.Controls.Add(this.lblLicenseState);
            this.pnlLicense.Controls.Add(this.btnRegister);
            this.pnlLicense.Location = new System.Drawing.Point(10, 10);
            this.pnlLicense.Name = "pnlLicense";
            this.pnlLicense.Size = new System.Drawing.Size(300, 250);
            this.pnlLicense.TabIndex = 6;
            // 
            // lblTextApplicationName
            // 
            this.lblTextApplicationName.AutoSize = true;
            this.lblTextApplicationName.Location = new System.Drawing.Point(10, 30);
            this.lblTextApplicationName.Name = "lblTextApplicationName";
            this.lblTextApplicationName.Size = new System.Drawing.Size(130, 17);
            this.lblTextApplicationName.TabIndex = 0;
            this.lblTextApplicationName.Text = "Application Name : ";
            // 
            // lblTextVersion
            // 
            this.lblTextVersion.AutoSize = true;
            this.lblTextVersion.Location = new System.Drawing.Point(10, 70);
            this.lblTextVersion.Name = "lblTextVersion";
            this.lblTextVersion.Size = new System.Drawing.Size(68, 17);
            this.lblTextVersion.TabIndex = 2;
            this.lblTextVersion.Text = "Version : ";
            // 
            // lblTextLicenseState
            // 
            this.lblTextLicenseState.AutoSize = true;
            this.lblTextLicenseState.Location = new System.Drawing.Point(10, 110);
            this.lblTextLicenseState.Name = "lblTextLicenseState";
            this.lblTextLicenseState.Size = new System.Drawing.Size(106, 17);
            this.lblTextLicenseState.TabIndex = 4;
            this.lblTextLicenseState.Text = "License State : ";
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(10, 150);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 0;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // OneLicenseTabPage
            // 
            this.Controls.Add(this.pnlLicense);
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(301, 351);
            this.Text = "OneLicenseTabPage";
            this.pnlLicense.ResumeLayout(false);
            this.pnlLicense.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblApplicationName;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblLicenseState;
        private System.Windows.Forms.Panel pnlLicense;
        private System.Windows.Forms.Label lblTextApplicationName;
        private System.Windows.Forms.Label lblTextVersion;
        private System.Windows.Forms.Label lblTextLicenseState;
        private System.Windows.Forms.Button btnRegister;
    }
}
