namespace MelteRel.Application.Views
{
    partial class InstalledDTMsUC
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
            this.lblDTMName = new System.Windows.Forms.Label();
            this.lblDTMVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDTMName
            // 
            this.lblDTMName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDTMName.ForeColor = System.Drawing.Color.Black;
            this.lblDTMName.Location = new System.Drawing.Point(0, 0);
            this.lblDTMName.Name = "lblDTMName";
            this.lblDTMName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblDTMName.Size = new System.Drawing.Size(175, 17);
            this.lblDTMName.TabIndex = 0;
            this.lblDTMName.Text = "label1";
            this.lblDTMName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDTMVersion
            // 
            this.lblDTMVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDTMVersion.ForeColor = System.Drawing.Color.Black;
            this.lblDTMVersion.Location = new System.Drawing.Point(175, 0);
            this.lblDTMVersion.Name = "lblDTMVersion";
            this.lblDTMVersion.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.lblDTMVersion.Size = new System.Drawing.Size(175, 17);
            this.lblDTMVersion.TabIndex = 1;
            this.lblDTMVersion.Text = "label1";
            this.lblDTMVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InstalledDTMsUC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblDTMVersion);
            this.Controls.Add(this.lblDTMName);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "InstalledDTMsUC";
            this.Size = new System.Drawing.Size(350, 17);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblDTMName;
        private System.Windows.Forms.Label lblDTMVersion;
    }
}
