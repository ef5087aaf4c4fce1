/*
 * Custom message box form showing a header, a message, an optional icon, a help link and up to
 * three buttons. Callers set MessageFont and MessageHeading before MessageText, which measures
 * with that font and reads the header. They set Buttons before OkLabel, YesLabel and NoLabel,
 * which pick their button from the stored Buttons value. Buttons shows or hides button1 and
 * button2, tags each used button with a DialogResult and resizes the button panel; Button_Click
 * copies the clicked button's tag into the form's DialogResult, ending the modal loop. ShowDialog2
 * wraps ShowDialog and returns focus here when the owner form is activated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZallanexElectric.Cet.LookAndFeel;
using MelteRel.ApplicationBase.Common.Constants;
using MelteRel.ApplicationBase.Common.Properties;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class PSMessageBoxView : Form
    {
        /// <summary>
        /// Stays empty unless HelpPath receives a non-null value; the help link does nothing while
        /// this names no existing file.
        /// </summary>
        string helpPath = String.Empty;
        /// <summary>
        /// Null until MessageFont is assigned; a null assignment stores the form's own Font
        /// instead.
        /// </summary>
        private Font font = null;
        /// <summary>
        /// Last value given to Buttons; read by the label setters to decide which button to rename.
        /// </summary>
        private MessageBoxButtons buttons;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlLeftBottom;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.FlowLayoutPanel flowPanelButton;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.FlowLayoutPanel flowPanelMessage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblMessage;

        public PSMessageBoxView()
        {
            InitializeComponent();
            this.pictureBox2.Image = Resources.Image_Command_ApplicationHelp;           
        }

        #region Public Properties

        /// <summary>
        /// Property to set Message Heading
        /// </summary>
        internal string MessageHeading
        {
            set
            {
                // An empty heading hides the label, and MessageText then leaves the header height
                // out of its padding sum.
                if (string.IsNullOrEmpty(value))
                {
                    this.lblHeader.Text = string.Empty;
                    this.lblHeader.Visible = false;
                    return;
                }
                this.lblHeader.Visible = true;
                this.lblHeader.Text = value;
            }
        }

        /// <summary>
        /// Set Message Text to display
        /// </summary>
        internal string MessageText
        {
            set
            {
                Size size;
                // Measures the text wrapped at the form's width in MessageFont, so MessageFont
                // must be set first; Graphics.MeasureString rejects a null font.
                using (Graphics grfx = this.CreateGraphics())
                {
                    SizeF measuredSize = grfx.MeasureString(value, MessageFont, this.Width);
                    size = measuredSize.ToSize();
                }
                // Captured before the label text changes, and subtracted in the resize step below.
                int oldPanelHeight = this.flowLayoutPanel1.Height;
                if (string.IsNullOrEmpty(value))
                {
                    this.lblMessage.Text = string.Empty;
                }

                this.lblMessage.Text = value;
                // Fixed vertical space above the message: header height plus its bottom padding
                // when a header is shown, plus the form's and the panel's top padding.
                int totalFixPadding = 0;
                if (!string.IsNullOrEmpty(this.lblHeader.Text))
                {
                    totalFixPadding += this.lblHeader.Height + this.lblHeader.Padding.Bottom;
                }
                totalFixPadding += this.Padding.Top;
                totalFixPadding += this.flowLayoutPanel1.Padding.Top;

                 // Short messages, measured at under half the panel height, get 10 pixels of top
                 // padding on the label. Example: a panel 80 high and text measuring 30 high gives
                 // 30 < 40, so the padding is added.
                 if(size.Height<(flowLayoutPanel1.Height/2))
                {
                    this.lblMessage.Padding = new Padding(0, 10, 0, 0);
                }
                // Grows the form only when header plus message label exceed the panel; the form
                // never shrinks here. Example: form 200, label 120, fixed padding 30, old panel 80
                // gives a new height of 200 + 120 + 30 - 80 + 10 = 280.
                if ((this.lblHeader.Height + this.lblMessage.Height) > this.flowLayoutPanel1.Height)
                {
                    this.Size = new Size(this.Width, this.Height + this.lblMessage.Height + totalFixPadding - oldPanelHeight+10);
                }
            }
        }
        /// <summary>
        /// Sets the icon; ignored if no icon is given
        /// </summary>
        internal Image ButtonIcon
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                // Scaled to the picture box's current width and height through
                // Utility.ThumbNailExtraction.
                pictureBox.Image = Utility.ThumbNailExtraction(value, this.pictureBox.Width, this.pictureBox.Height);
            }
        }
        /// <summary>
        /// Set or Get Font in which Message is to be displayed
        /// </summary>
        internal Font MessageFont
        {
            get
            {
                return font;
            }
            set
            {
                if (value == null)
                {
                    this.font = this.Font;
                    return;
                }
                // The header gets a bold copy and the message a regular copy of the given family
                // and size; the style of value itself is not used for either label.
                this.lblHeader.Font = new Font(value.FontFamily, value.Size, FontStyle.Bold);
                this.lblMessage.Font = new Font(value.FontFamily, value.Size, FontStyle.Regular);
                this.font = value;
            }
        }

        /// <summary>
        /// Set or get Message Box Buttons
        /// </summary>
        internal MessageBoxButtons Buttons
        {
            get
            {
                return this.buttons;
            }
            set
            {
                this.buttons = value;
                // Sum of the widths of the buttons used by the chosen value, passed to
                // AlignButtonToHorizontallyCenter.
                int totalButtonWidth = 0;
                // button3 carries the last choice in every case and is the form's CancelButton, so
                // Esc yields its tag: OK for MessageBoxButtons.OK, No for YesNo, Ignore for
                // AbortRetryIgnore. A value matching no case leaves the buttons untouched and
                // passes 0 to the centring step.
                switch (value)
                {
                    case MessageBoxButtons.OK:
                        this.button1.Visible = false;
                        this.button2.Visible = false;

                        this.button3.Text = Resources.Buttons_OK;

                        this.button3.Tag = DialogResult.OK;
                        totalButtonWidth = this.button3.Width;
                        break;
                    case MessageBoxButtons.OKCancel:
                        this.button1.Visible = false;
                        this.button2.Visible = true;

                        this.button2.Text = Resources.Buttons_OK;
                        this.button3.Text = Resources.Buttons_Cancel;

                        this.button2.Tag = DialogResult.OK;
                        this.button3.Tag = DialogResult.Cancel;
                        totalButtonWidth = this.button2.Width + this.button3.Width;
                        break;
                    case MessageBoxButtons.YesNo:
                        this.button1.Visible = false;
                        this.button2.Visible = true;

                        this.button2.Text = Resources.Buttons_Yes;
                        this.button3.Text = Resources.Buttons_No;

                        this.button2.Tag = DialogResult.Yes;
                        this.button3.Tag = DialogResult.No;
                        totalButtonWidth = this.button2.Width + this.button3.Width;
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        this.button1.Visible = true;
                        this.button2.Visible = true;

                        this.button1.Text = Resources.Button_Yes;
                        this.button2.Text = Resources.Buttons_No;
                        this.button3.Text = Resources.Buttons_Cancel;

                        this.button1.Tag = DialogResult.Yes;
                        this.button2.Tag = DialogResult.No;
                        this.button3.Tag = DialogResult.Cancel;

                        totalButtonWidth = this.button1.Width + this.button2.Width + this.button3.Width;
                        break;
                    case MessageBoxButtons.AbortRetryIgnore:
                        this.button1.Visible = true;
                        this.button2.Visible = true;

                        this.button1.Text = Resources.Buttons_Abort;
                        this.button2.Text = Resources.Buttons_Retry;
                        this.button3.Text = Resources.Buttons_Ignore;

                        this.button1.Tag = DialogResult.Abort;
                        this.button2.Tag = DialogResult.Retry;
                        this.button3.Tag = DialogResult.Ignore;

                        totalButtonWidth = this.button1.Width + this.button2.Width + this.button3.Width;
                        break;
                    case MessageBoxButtons.RetryCancel:
                        this.button1.Visible = false;
                        this.button2.Visible = true;

                        this.button2.Text = Resources.Buttons_Retry;
                        this.button3.Text = Resources.Buttons_Cancel;

                        this.button2.Tag = DialogResult.Retry;
                        this.button3.Tag = DialogResult.Cancel;
                        totalButtonWidth = this.button2.Width + this.button3.Width;
                        break;
                }
                AlignButtonToHorizontallyCenter(totalButtonWidth);
            }
        }

        /// <summary>
        /// Button Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, EventArgs e)
        {
            if (sender != null)
            {
                Button button = (Button)sender;
                // Click is raised after the button's own DialogResult (Cancel on button2 and
                // button3) has been applied, so the tag decides the result; any value other than
                // None closes the modal form. A button without a tag yields None and keeps the
                // form open.
                this.DialogResult = button.Tag != null ? (DialogResult)button.Tag : DialogResult.None;
            }
            else
            {
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Align Button to horizontally center
        /// </summary>
        /// <param name="totalButtonWidth"></param>
        private void AlignButtonToHorizontallyCenter(int totalButtonWidth)
        {
            // Works out to pnlBottom.Width/2 + totalButtonWidth/2 + pnlLeftBottom.Width/2, with
            // integer division. Example: left panel 100, bottom panel 300, buttons 150 gives (100
            // + 150) + 75 - 50 = 275.
            this.flowPanelButton.Width = (this.pnlLeftBottom.Width + this.pnlBottom.Width / 2) + totalButtonWidth / 2 - (this.pnlLeftBottom.Width / 2);
        }

        /// <summary>
        /// Property to set for Text for button OK
        /// </summary>
        internal string OkLabel
        {
            set
            {
                if (value != null)
                {
                    // Only the OK and OKCancel layouts have an OK button; under any other Buttons
                    // value the text is dropped.
                    if (this.buttons == MessageBoxButtons.OK)
                    {
                        this.button3.Text = value;
                    }
                    else if (this.buttons == MessageBoxButtons.OKCancel)
                    {
                        this.button2.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Property to set text for button Yes
        /// </summary>
        internal string YesLabel
        {
            set
            {
                if (value != null)
                {
                    // Yes is button2 in YesNo but button1 in YesNoCancel, so Buttons must already
                    // be set.
                    if (this.buttons == MessageBoxButtons.YesNo)
                    {
                        this.button2.Text = value;
                    }
                    else if (this.buttons == MessageBoxButtons.YesNoCancel)
                    {
                        this.button1.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Property to set for text for button No
        /// </summary>
        internal string NoLabel
        {
            set
            {
                if (value != null)
                {
                    // No is button3 in YesNo and button2 in YesNoCancel.
                    if (this.buttons == MessageBoxButtons.YesNo)
                    {
                        this.button3.Text = value;
                    }
                    else if (this.buttons == MessageBoxButtons.YesNoCancel)
                    {
                        this.button2.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Property to set for text for button Cancel
        /// </summary>
        internal string CancelLabel
        {
            set
            {
                if (value != null)
                {
                    // Writes button3 whatever Buttons holds, since Cancel is the third button in
                    // every layout that has one.
                    this.button3.Text = value;
                }
            }
        }

        /// <summary>
        /// Property to set for text for button Abort
        /// </summary>
        internal string AbortLabel
        {
            set
            {
                if (value != null)
                {
                    // Applies to button1 under any Buttons value, matching the AbortRetryIgnore
                    // layout.
                    this.button1.Text = value;
                }
            }
        }

        /// <summary>
        /// Property to set for text for button Retry
        /// </summary>
        internal string RetryLabel
        {
            set
            {
                if (value != null)
                {
                    // Writes button2 under any Buttons value; Retry is button2 in both
                    // AbortRetryIgnore and RetryCancel.
                    this.button2.Text = value;
                }
            }
        }

        /// <summary>
        /// Property to set for text for button Ignore
        /// </summary>
        internal string IgnoreLabel
        {
            set
            {
                if (value != null)
                {
                    // Writes button3 under any Buttons value, matching AbortRetryIgnore.
                    this.button3.Text = value;
                }
            }
        }
        /// <summary>
        /// Path of the help file opened by the help link
        /// </summary>
        internal string HelpPath
        {
            set
            {
                // A null value keeps the previous path.
                if (value != null)
                {
                    this.helpPath = value;
                }
            }

        }
        /// <summary>
        /// opt value of this property will be used to navigate to the particular help topic
        /// </summary>
        internal string HelpPageUrl
        {
            get;
            set;
        }
        
        #endregion

        /// <summary>
        /// This event is captured when user clicks help link and opens the help file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // File.Exists is false for an empty or missing path, so the click then does nothing.
            if (!System.IO.File.Exists(helpPath))
            {
                return;
            }
            // HelpPageUrl is passed as the topic within the help file, and no parent control is
            // given.
            Help.ShowHelp(null, helpPath, HelpNavigator.Topic, HelpPageUrl);
        }

        public DialogResult ShowDialog2(Control ctl)
        {
            // Only a Form owner is hooked; any other control is still passed to ShowDialog as the
            // owner.
            Form f = ctl as Form;
            if (f != null)
            {
                // While this box is open, each activation of the owner sends focus back to this
                // box.
                f.Activated += new EventHandler(PSMessageBoxView_Activated);
            }       
            try
            {
                return ShowDialog(ctl);
            }
            finally
            {
                // The finally block removes the handler even if ShowDialog throws; a new delegate
                // over the same target and method is equal to the one added above, so it removes
                // it.
                if (f != null)
                {
                    f.Activated -= new EventHandler(PSMessageBoxView_Activated);
                }
            }
        }

        void PSMessageBoxView_Activated(object sender, EventArgs e)
        {
            this.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSMessageBoxView));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlLeftBottom = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.flowPanelButton = new System.Windows.Forms.FlowLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.flowPanelMessage = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlLeftBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.flowPanelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlLeftBottom, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlBottom, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel1.Controls.Add(this.lblHeader);
            this.flowLayoutPanel1.Controls.Add(this.lblMessage);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.BackColor = System.Drawing.SystemColors.Control;
            this.lblHeader.Name = "lblHeader";
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.flowLayoutPanel1.SetFlowBreak(this.lblMessage, true);
            this.lblMessage.Name = "lblMessage";
            // 
            // pnlLeftBottom
            // 
            this.pnlLeftBottom.Controls.Add(this.pictureBox2);
            this.pnlLeftBottom.Controls.Add(this.linkLabel1);
            resources.ApplyResources(this.pnlLeftBottom, "pnlLeftBottom");
            this.pnlLeftBottom.Name = "pnlLeftBottom";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Tag = "";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.flowPanelButton);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // flowPanelButton
            // 
            this.flowPanelButton.Controls.Add(this.button1);
            this.flowPanelButton.Controls.Add(this.button2);
            this.flowPanelButton.Controls.Add(this.button3);
            resources.ApplyResources(this.flowPanelButton, "flowPanelButton");
            this.flowPanelButton.Name = "flowPanelButton";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.Button_Click);
            // 
            // flowPanelMessage
            // 
            resources.ApplyResources(this.flowPanelMessage, "flowPanelMessage");
            this.flowPanelMessage.Name = "flowPanelMessage";
            // 
            // PSMessageBoxView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.button3;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PSMessageBoxView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlLeftBottom.ResumeLayout(false);
            this.pnlLeftBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.flowPanelButton.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
