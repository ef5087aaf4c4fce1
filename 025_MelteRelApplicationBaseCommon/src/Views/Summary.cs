/*
 * Shows and edits a file's summary: a read-only name, editable author and comment, culture,
 * version and protection state. Edits to the author or comment boxes set Modified, which raises
 * DataModifiedEvent, but only after the control's Load event has run. Before Load, Modified writes
 * are ignored, so filling the fields from code does not count as a user change. The protection
 * button opens a ModifyProtection dialog and, unless it is cancelled, copies its type, hash and
 * flag back and marks the data modified.
 */
using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Common.Properties;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Class based on User Control to show file information.
    /// </summary>
    public partial class Summary : UserControl
    {
        #region Constant

        /// <summary>
        /// Changed only through IsProtected; the ProtectionType setter does not update it, so
        /// callers set both.
        /// </summary>
        private bool isProtected = false;
        /// <summary>
        /// Shown by Culture and FileVersion in place of a null or empty value.
        /// </summary>
        private const string NotAvailable = "NA";
        #endregion

        #region Private Members

        private bool modified = false;

        private MelteRel.ApplicationBase.Interface.Helpers.ProtectionType protectionInfo
            = ProtectionType.None;

        private string protectionHash = null;

        /// <summary>
        /// Stays true until Summary_Load runs; until then TextChanged events from setting Author or
        /// Comments in code do not mark the data modified.
        /// </summary>
        private bool loading = true;
        #endregion

        #region Constructor
        public Summary()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Properties

        public bool Modified
        {
            get { return this.modified; }
            set
            {
                // While loading, the whole write is dropped, so even setting false has no effect.
                // The event fires only for true, with a null sender; setting false is silent.
                if (this.loading == false)
                {
                    this.modified = value;
                    if (this.modified)
                    {
                        if (DataModifiedEvent != null)
                            DataModifiedEvent(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Loaded or opened file name.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.txtName.Text;
            }
            set
            {
                // Null or empty keeps the name already shown instead of clearing it.
                if (!string.IsNullOrEmpty(value))
                {
                    this.txtName.Text = value;
                }
            }
        }

        /// <summary>
        /// File author name.
        /// </summary>
        public string Author
        {
            get
            {
                // Trimmed on read only, so a box holding "  Ann " returns "Ann" while the box
                // keeps the spaces.
                return this.txtAuthor.Text.Trim(); ;
            }
            set
            {
                this.txtAuthor.Text = value;
            }
        }

        /// <summary>
        /// Any existing comment for a file.
        /// </summary>
        public string Comments
        {
            get
            {
                return this.txtComment.Text.Trim(); ;
            }
            set
            {
                this.txtComment.Text = value;
            }
        }

        /// <summary>
        /// Shows culture in which existing file is prepared.
        /// </summary>
        public string Culture
        {
            get
            {
                return lblCulture.Text;
            }
            set
            {
                // For example, null or "" displays and then returns "NA", not the empty value.
                this.lblCulture.Text =
                    string.IsNullOrEmpty(value) ? NotAvailable : value;
            }
        }

        /// <summary>
        /// Shows what version of file existing protection is available on
        /// the selected file.
        /// </summary>
        public string FileVersion
        {
            get
            {
                return this.lblVersion.Text;
            }
            set
            {
                this.lblVersion.Text =
                    string.IsNullOrEmpty(value) ? NotAvailable : value;
            }
        }

        /// <summary>
        /// Gets or sets Protection Type.
        /// </summary>
        public MelteRel.ApplicationBase.Interface.Helpers.ProtectionType ProtectionType
        {
            get
            {
                return this.protectionInfo;
            }
            set
            {
                this.protectionInfo = value;
                // The label shows the enum member's name as text.
                this.lblProtectionInfo.Text = this.protectionInfo.ToString();
                // Every value other than None shows the protected lock image.
                if (this.protectionInfo == ProtectionType.None)
                {
                    this.pbLock.Image = Resources.Image_FileNotProtected;
                }
                else
                {
                    this.pbLock.Image = Resources.Image_FileProtected;
                }
            }
        }

        /// <summary>
        /// Existing protection hash.
        /// </summary>
        public string ProtectionHash
        {
            get
            {
                return this.protectionHash;
            }
            set
            {
                this.protectionHash = value;
            }
        }

        /// <summary>
        /// Determines if file has any protection.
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
            }
        }

        #endregion

        #region Events

        public event EventHandler DataModifiedEvent;

        void Summary_Load(object sender, EventArgs e)
        {
            this.loading = false;
        }

        /// <summary>
        /// Wired to TextChanged of the author and comment boxes; the read-only name box is not
        /// wired.
        /// </summary>
        private void TextModifiedEvent(object sender, EventArgs e)
        {
            this.Modified = true;
        }

        /// <summary>
        /// This button, is called to modify existing protection
        /// associated with the file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyPassword_Click(object sender, EventArgs e)
        {
            using (ModifyProtection modifyProt = new ModifyProtection(
                this.protectionInfo))
            {
                // The call returns only when the dialog closes, with this control as its owner.
                modifyProt.ShowDialog(this);
                // On cancel, protection values and Modified stay as they were.
                if (modifyProt.IsCancel)
                    return;
                // Goes through the property setter so the label and lock image refresh too.
                this.ProtectionType = modifyProt.ProtectionType;
                this.ProtectionHash = modifyProt.ProtectionHash;
                this.IsProtected = modifyProt.IsProtected;
                // Raises DataModifiedEvent, as Load has already run by the time the button can be
                // clicked.
                this.Modified = true;
            }

        }
        #endregion
    }
}
