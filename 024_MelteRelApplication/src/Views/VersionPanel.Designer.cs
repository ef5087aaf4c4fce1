namespace MelteRel.Application.Views
{
    partial class VersionPanel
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButton = new System.Windows.Forms.Panel();
            this.helpButton = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.pnlDescription = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlButton.SuspendLayout();
            this.pnlDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.helpButton);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlButton.Location = new System.Drawing.Point(2, 2);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(98, 76);
            this.pnlButton.TabIndex = 3;
            this.pnlButton.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlButton_Paint);
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Silver;
            this.helpButton.ExtendedTag = null;
            this.helpButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.helpButton.ForeColor = System.Drawing.Color.Black;
            this.helpButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.helpButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.helpButton.Location = new System.Drawing.Point(16, 6);
            this.helpButton.Name = "helpButton";
            this.helpButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.helpButton.Selected = false;
            this.helpButton.Size = new System.Drawing.Size(64, 64);
            this.helpButton.TabIndex = 1;
            this.helpButton.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.helpButton.SizeChanged += new System.EventHandler(this.helpButton_SizeChanged);
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // pnlDescription
            // 
            this.pnlDescription.Controls.Add(this.lblTitle);
            this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDescription.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlDescription.Location = new System.Drawing.Point(100, 2);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.pnlDescription.Size = new System.Drawing.Size(406, 76);
            this.pnlDescription.TabIndex = 4;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Location = new System.Drawing.Point(3, 11);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblTitle.Size = new System.Drawing.Size(73, 19);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Device Type";
            // 
            // VersionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pnlDescription);
            this.Controls.Add(this.pnlButton);
            this.Name = "VersionPanel";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(508, 80);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VersionPanel_Paint);
            this.Resize += new System.EventHandler(this.VersionPanel_Resize);
            this.SizeChanged += new System.EventHandler(this.VersionPanel_SizeChanged);
            this.pnlButton.ResumeLayout(false);
            this.pnlDescription.ResumeLayout(false);
            this.pnlDescription.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlButton;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail helpButton;
        private System.Windows.Forms.FlowLayoutPanel pnlDescription;
        private System.Windows.Forms.Label lblTitle;
    }
}
