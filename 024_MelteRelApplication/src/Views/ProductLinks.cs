/*
 * Shows a fixed column of link labels on a white user control and opens a web address in the
 * system's default handler when one of the first three is clicked. Each address is held in the
 * label's Tag rather than its Text. Every click handler reads the Tag of whichever label raised
 * the event and passes it to OpenLink. Appearance, position and event wiring are all set once in
 * InitializeComponent, so changing an address or adding a link means editing that method.
 */
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

namespace MelteRel.Application.src.Views
{
	#region ProductLinks

	public class ProductLinks : UserControl
	{
		/// <summary>
		/// Holds the tooltip component, so Dispose releases the tooltip through this container.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private LinkLabel linkDrives;
		private LinkLabel linkServos;
		private LinkLabel linkTesys;
        private LinkLabel linkLabel1;
		/// <summary>
		/// Shared by the three clickable labels for their hover text.
		/// </summary>
		private ToolTip toolTip1;
		
		/// <summary>
		/// Constructor for the ProductLinks
		/// </summary>
		public ProductLinks ()
		{
			// Must run before the control is shown, since it creates every label and hooks up the
			// click handlers.
			InitializeComponent ();
		}
		
		private void linkDrives_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Reads the address from the sender's Tag rather than from linkDrives directly, so the
			// body works for any label. A label whose Tag is null would throw a
			// NullReferenceException here.
			OpenLink(((LinkLabel)sender).Tag.ToString ());
		}
		
		/// <summary>
		/// Identical to the other two handlers; each label is tied to its own method only by the
		/// subscription in InitializeComponent.
		/// </summary>
		private void linkServos_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenLink(((LinkLabel)sender).Tag.ToString ());
		}
		
		private void linkTesys_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Resolves to the address stored in linkTesys.Tag, the third label from the top.
			OpenLink(((LinkLabel)sender).Tag.ToString ());
		}
		
		/// <summary>
		/// Method used to launch a URL
		/// </summary>
		/// <param name="url">URL to launch</param>
		private void OpenLink(string url)
		{
			// On .NET Framework, Process.Start with a bare address hands it to the shell, which
			// opens it in the default browser. If no handler is registered or the string is not a
			// valid target, it throws, and the exception propagates out of the click handler.
			Process.Start (url);
		}
		
		protected override void Dispose (bool disposing)
		{
			// components is created in InitializeComponent, so a normal dispose releases the
			// tooltip before the base class disposes the child labels.
			if (disposing && (components != null)) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		private void InitializeComponent ()
		{
			// Created first so the ToolTip below can register with it and be disposed along with
			// the control.
			this.components = new System.ComponentModel.Container();
			this.linkDrives = new System.Windows.Forms.LinkLabel();
			this.linkServos = new System.Windows.Forms.LinkLabel();
			this.linkTesys = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// linkDrives
			// 
			this.linkDrives.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			// With AutoSize on, the label fits its text; the Size assigned further down is only a
			// starting value and is recalculated.
			this.linkDrives.AutoSize = true;
			this.linkDrives.Cursor = System.Windows.Forms.Cursors.Hand;
			// Active, disabled and visited colors share one value that differs from LinkColor, so
			// a link shows the other shade only while pressed. The visited color applies only when
			// LinkVisited is set, which nothing here does.
			this.linkDrives.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkDrives.Font = new System.Drawing.Font("Arial", 10F);
			this.linkDrives.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			// NeverUnderline together with the hand cursor makes the link look like plain colored
			// text that still responds as a link.
			this.linkDrives.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkDrives.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
			// Labels are stacked by absolute Location, not by docking. They sit at y = 6, 26, 47
			// and 69, each about 16 pixels tall, inside a control 95 pixels high.
			this.linkDrives.Location = new System.Drawing.Point(1, 6);
			this.linkDrives.Margin = new System.Windows.Forms.Padding(10, 0, 3, 3);
			this.linkDrives.Name = "linkDrives";
			this.linkDrives.Size = new System.Drawing.Size(162, 16);
			// TabIndex values 2, 5, 7 and 8 only need to rise in this order for keyboard focus to
			// move top to bottom; the gaps between them have no effect.
			this.linkDrives.TabIndex = 2;
			this.linkDrives.TabStop = true;
			// The click handler opens this Tag value, so it must be a non-null address. The Text
			// shown to the user is separate and is never opened.
			this.linkDrives.Tag = "http://www.products.example/en/product-category/drives/";
			this.linkDrives.Text = "zallanex-electric/drives";
			this.linkDrives.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// The hover text is attached through toolTip1 rather than through a property of the
			// label.
			this.toolTip1.SetToolTip(this.linkDrives, "Click to read more on drive products");
			this.linkDrives.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			// Without this subscription, the label would render as a link but do nothing when
			// clicked.
			this.linkDrives.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDrives_LinkClicked);
			// 
			// linkServos
			// 
			this.linkServos.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkServos.AutoSize = true;
			this.linkServos.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkServos.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkServos.Font = new System.Drawing.Font("Arial", 10F);
			this.linkServos.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.linkServos.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkServos.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
			this.linkServos.Location = new System.Drawing.Point(1, 26);
			this.linkServos.Margin = new System.Windows.Forms.Padding(10, 0, 3, 3);
			this.linkServos.Name = "linkServos";
			this.linkServos.Size = new System.Drawing.Size(166, 16);
			this.linkServos.TabIndex = 5;
			this.linkServos.TabStop = true;
			this.linkServos.Tag = "http://www.products.example/en/product-subcategory/servos/";
			this.linkServos.Text = "zallanex-electric/servos";
			this.linkServos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.linkServos, "Click to read more on servo products");
			this.linkServos.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkServos.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkServos_LinkClicked);
			// 
			// linkTesys
			// 
			this.linkTesys.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkTesys.AutoSize = true;
			this.linkTesys.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkTesys.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkTesys.Font = new System.Drawing.Font("Arial", 10F);
			this.linkTesys.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.linkTesys.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkTesys.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
			this.linkTesys.Location = new System.Drawing.Point(1, 47);
			this.linkTesys.Margin = new System.Windows.Forms.Padding(10, 0, 3, 3);
			this.linkTesys.Name = "linkTesys";
			this.linkTesys.Size = new System.Drawing.Size(172, 16);
			this.linkTesys.TabIndex = 7;
			this.linkTesys.TabStop = true;
			this.linkTesys.Tag = "http://www.products.example/en/product-subcategory/starters/";
			this.linkTesys.Text = "zallanex-electric/starters";
			this.linkTesys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.linkTesys, "Click to read more on Tesys products");
			this.linkTesys.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			this.linkTesys.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkTesys_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel1.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
            this.linkLabel1.Font = new System.Drawing.Font("Arial", 10F);
            this.linkLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
            this.linkLabel1.Location = new System.Drawing.Point(1, 69);
            this.linkLabel1.Margin = new System.Windows.Forms.Padding(10, 0, 3, 3);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(16, 16);
            this.linkLabel1.TabIndex = 8;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Tag = "";
            this.linkLabel1.Text = "  ";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(205)))), ((int)(((byte)(88)))));
			// 
			// ProductLinks
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            // The order of adding sets z-order only. No label is docked, so layout comes from each
            // Location and focus order comes from TabIndex.
            this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.linkTesys);
			this.Controls.Add(this.linkServos);
			this.Controls.Add(this.linkDrives);
			this.Name = "ProductLinks";
			this.Size = new System.Drawing.Size(615, 95);
			// ResumeLayout(false) ends the suspension without laying out. PerformLayout then runs
			// a single layout pass after every property above is set, which lets the AutoSize
			// labels settle.
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
	#endregion
}
