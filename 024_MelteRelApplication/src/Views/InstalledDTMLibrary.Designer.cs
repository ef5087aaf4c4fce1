namespace MelteRel.Application.Views
{
    partial class InstalledDTMLibrary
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
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // lblDTMName
            // 
            this.lblDTMName.AutoSize = true;
            this.lblDTMName.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDTMName.ForeColor = System.Drawing.Color.Black;
            this.lblDTMName.Location = new System.Drawing.Point(0, 0);
            this.lblDTMName.Name = "lblDTMName";
            this.lblDTMName.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.lblDTMName.Size = new System.Drawing.Size(0, 18);
            this.lblDTMName.TabIndex = 0;
            this.lblDTMName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 18);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(399, 28);
            this.flowLayoutPanel.TabIndex = 2;
            // 
            // InstalledDTMLibrary
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.lblDTMName);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 5);
            this.Name = "InstalledDTMLibrary";
            this.Size = new System.Drawing.Size(399, 46);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDTMName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    }
}
