namespace MelteRel.Application.Views
{
    partial class LicenseAgreementTabPage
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
            this.lblLicenseAgreement = new System.Windows.Forms.Label();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.rtbLicenseAgreement = new System.Windows.Forms.RichTextBox();
            this.pnlLicenseAgreement = new System.Windows.Forms.Panel();
            this.pnlLabel = new System.Windows.Forms.Panel();
            this.pnlLicenseAgreement.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLicenseAgreement
            // 
            this.lblLicenseAgreement.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLicenseAgreement.Location = new System.Drawing.Point(5, 5);
            this.lblLicenseAgreement.Name = "lblLicenseAgreement";
            this.lblLicenseAgreement.Size = new System.Drawing.Size(194, 30);
            this.lblLicenseAgreement.TabIndex = 1;
            this.lblLicenseAgreement.Text = "License Agreement";
            // 
            // lblLanguage
            // 
            this.lblLanguage.Location = new System.Drawing.Point(330, 10);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(82, 23);
            this.lblLanguage.TabIndex = 2;
            this.lblLanguage.Text = "Language:";
            // 
            // cbLanguage
            // 
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Location = new System.Drawing.Point(395, 5);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(121, 25);
            this.cbLanguage.TabIndex = 3;
            this.cbLanguage.SelectionChangeCommitted += new System.EventHandler(this.cbLanguage_SelectionChangeCommitted);
            // 
            // rtbLicenseAgreement
            // 
            this.rtbLicenseAgreement.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rtbLicenseAgreement.Location = new System.Drawing.Point(5, 35);
            this.rtbLicenseAgreement.Name = "rtbLicenseAgreement";
            this.rtbLicenseAgreement.ReadOnly = true;
            this.rtbLicenseAgreement.Size = new System.Drawing.Size(510, 300);
            this.rtbLicenseAgreement.TabIndex = 4;
            this.rtbLicenseAgreement.Text = "";
            // 
            // pnlLicenseAgreement
            // 
            this.pnlLicenseAgreement.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlLicenseAgreement.Controls.Add(this.rtbLicenseAgreement);
            this.pnlLicenseAgreement.Location = new System.Drawing.Point(2, 5);
            this.pnlLicenseAgreement.Name = "pnlLicenseAgreement";
            this.pnlLicenseAgreement.Size = new System.Drawing.Size(528, 340);
            this.pnlLicenseAgreement.TabIndex = 0;
            // 
            // pnlLabel
            // 
            this.pnlLabel.Controls.Add(this.cbLanguage);
            this.pnlLabel.Controls.Add(this.lblLanguage);
            this.pnlLabel.Controls.Add(this.lblLicenseAgreement);
            this.pnlLabel.Location = new System.Drawing.Point(1, 1);
            this.pnlLabel.Name = "pnlLabel";
            this.pnlLabel.Size = new System.Drawing.Size(528, 30);
            this.pnlLabel.TabIndex = 0;
            // 
            // LicenseAgreementTabPage
            // 
            this.Controls.Add(this.pnlLabel);
            this.Controls.Add(this.pnlLicenseAgreement);
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(548, 400);
            this.Text = "LicenseAgreementTabPage";
            this.pnlLicenseAgreement.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLicenseAgreement;
        private System.Windows.Forms.Label lblLanguage;
        public System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.RichTextBox rtbLicenseAgreement;
        private System.Windows.Forms.Panel pnlLicenseAgreement;
        private System.Windows.Forms.Panel pnlLabel;
    }
}
