/*
 * Dialog for choosing a protection level (none, read-only or read-write) and typing a password
 * twice. Each radio button's CheckedChanged goes to ProtectionType_Changed, which records the
 * ProtectionType, enables or disables the password boxes through IsProtected, and re-evaluates the
 * OK button; typing in either box re-evaluates it too. OK closes the dialog only when both entries
 * match exactly. The caller then reads IsCancel, ProtectionType and ProtectionHash, the last being
 * a masked form of the password box text at the moment it is read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ZallanexElectric.Cet.LookAndFeel;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Helpers;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class ModifyProtection : Form
    {
        #region Constants

        /// <summary>
        /// Each value must equal the Name given to a radio button in InitializeComponent, because
        /// ProtectionType_Changed switches on option.Name.
        /// </summary>
        private const string NONE = "rdNone";
        private const string READ = "rdRead";
        private const string READWRITE = "rdReadWrite";

        #endregion
        #region Private Variables

        private bool isCancel = true;
        private bool isProtected;
        private string protectionHash;
        private ProtectionType protectionType;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtNewPassword;
        private System.Windows.Forms.TextBox txtConfirmPassword;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton rdNone;
        private System.Windows.Forms.RadioButton rdRead;
        private System.Windows.Forms.RadioButton rdReadWrite;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnCancel;

        #endregion

        #region Constructors
        public ModifyProtection()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// InitializeComponent runs first so the CheckedChanged handlers are already attached;
        /// checking a radio then runs ProtectionType_Changed, which sets IsProtected and the OK
        /// button state. A value matching no case checks no radio.
        /// </summary>
        public ModifyProtection(ProtectionType protectionType)
        {
            InitializeComponent();
            this.protectionType = protectionType;
            switch (protectionType)
            {
                case ProtectionType.None:
                    this.rdNone.Checked = true;
                    break;
                case ProtectionType.ReadOnly:
                    this.rdRead.Checked = true;
                    break;
                case ProtectionType.ReadWrite:
                    this.rdReadWrite.Checked = true;
                    break;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Mask is encoded here to protected against plain text password storing in memory
        /// </summary>
        public string ProtectionHash
        {
            // Masks the current password text each time it is read, so a read before OK or after
            // ClearText reflects whatever the box holds then.
            get { return Utility.GetMaskedText(this.txtNewPassword.Text); }
            set
            {
                protectionHash = Utility.GetClearText(value);
            }
        }
        /// <summary>
        /// Gets or Sets the ProtectionType
        /// </summary>
        public ProtectionType ProtectionType
        {
            get { return protectionType; }
            set { protectionType = value; }
        }

        /// <summary>
        /// To Set or Get Protection Status
        /// </summary>
        public bool IsProtected
        {
            get
            {
                return this.isProtected;
            }
            set
            {
                this.isProtected = value;
                // Both boxes follow the flag, so entry is only possible while protection is on.
                this.txtNewPassword.Enabled = this.isProtected;
                this.txtConfirmPassword.Enabled = this.isProtected;
            }
        }

        /// <summary>
        /// True after Cancel or Esc, and false after an accepted OK. It starts true, so closing the
        /// window any other way before an accepted OK counts as Cancel.
        /// </summary>
        public bool IsCancel
        {
            get
            {
                return isCancel;
            }
            set
            {
                isCancel = value;
            }
        }

        #endregion

        #region Events

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Ordinal comparison, so entries that differ only in letter case are rejected. On a
            // mismatch the dialog stays open, IsCancel keeps its value and both boxes are emptied.
            if (!string.Equals(this.txtNewPassword.Text, this.txtConfirmPassword.Text, StringComparison.Ordinal))
            {
                MessageBox.Show(Resources.Message_Password_DoNotMatch, Resources.Title_Dialog_Change_Password, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, Utility.GetMessageBoxOptions());
                this.ClearText();
            }
            else
            {
                IsCancel = false;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            IsCancel = true;
            this.Close();
        }

        private void ProtectionType_Changed(object sender, EventArgs e)
        {
            RadioButton option = sender as RadioButton;
            // CheckedChanged fires for the button being cleared as well as the one being set; the
            // Checked test handles only the newly selected one.
            if (option != null && option.Checked)
            {
                switch (option.Name)
                {
                    case NONE:
                        this.ProtectionType = ProtectionType.None;
                        this.IsProtected = false;
                        // Discards any typed password; the TextChanged events raised by ClearText
                        // also rerun EnableOkButton.
                        this.ClearText();
                        this.EnableOkButton();
                        break;
                    case READ:
                        this.ProtectionType = ProtectionType.ReadOnly;
                        this.IsProtected = true;
                        this.EnableOkButton();
                        break;
                    case READWRITE:
                        this.ProtectionType = ProtectionType.ReadWrite;
                        this.IsProtected = true;
                        this.EnableOkButton();
                        this.txtNewPassword.Focus();
                        break;
                }
            }
        }

        /// <summary>
        /// To enable or disable Ok Button
        /// </summary>
        private void EnableOkButton()
        {
            // Non-short-circuit & and | give the same result here: enabled when both boxes hold
            // text or the type is None. Example: ReadOnly with only the first box filled yields
            // (true & false) | false = false.
            this.btnOk.Enabled =
                ((
                ((!string.IsNullOrEmpty(this.txtNewPassword.Text)) &
                ((!string.IsNullOrEmpty(this.txtConfirmPassword.Text))))
                | (this.ProtectionType == ProtectionType.None)
                )
                );
        }
        private void Password_TextChanged(object sender, EventArgs e)
        {
            this.EnableOkButton();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Setting Text raises TextChanged on each box, so the OK button state is recomputed after
        /// clearing.
        /// </summary>
        private void ClearText()
        {
            this.txtNewPassword.Text = string.Empty;
            this.txtConfirmPassword.Text = string.Empty;
            this.txtNewPassword.Focus();
        }
        #endregion        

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyProtection));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNewPassword = new System.Windows.Forms.TextBox();
            this.txtConfirmPassword = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.rdNone = new System.Windows.Forms.RadioButton();
            this.rdRead = new System.Windows.Forms.RadioButton();
            this.rdReadWrite = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtNewPassword
            // 
            resources.ApplyResources(this.txtNewPassword, "txtNewPassword");
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // txtConfirmPassword
            // 
            resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // rdNone
            // 
            resources.ApplyResources(this.rdNone, "rdNone");
            this.rdNone.Name = "rdNone";
            this.rdNone.TabStop = true;
            this.rdNone.UseVisualStyleBackColor = true;
            this.rdNone.CheckedChanged += new System.EventHandler(this.ProtectionType_Changed);
            // 
            // rdRead
            // 
            resources.ApplyResources(this.rdRead, "rdRead");
            this.rdRead.Name = "rdRead";
            this.rdRead.TabStop = true;
            this.rdRead.UseVisualStyleBackColor = true;
            this.rdRead.CheckedChanged += new System.EventHandler(this.ProtectionType_Changed);
            // 
            // rdReadWrite
            // 
            resources.ApplyResources(this.rdReadWrite, "rdReadWrite");
            this.rdReadWrite.Name = "rdReadWrite";
            this.rdReadWrite.TabStop = true;
            this.rdReadWrite.UseVisualStyleBackColor = true;
            this.rdReadWrite.CheckedChanged += new System.EventHandler(this.ProtectionType_Changed);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rdNone);
            this.groupBox1.Controls.Add(this.rdReadWrite);
            this.groupBox1.Controls.Add(this.rdRead);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ModifyProtection
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtConfirmPassword);
            this.Controls.Add(this.txtNewPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModifyProtection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
