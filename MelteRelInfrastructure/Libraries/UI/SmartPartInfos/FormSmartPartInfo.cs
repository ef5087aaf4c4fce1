// This program's own infrastructure layer: how a smart part is shown as a window.
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.WinForms;

namespace MelteRel.Infrastructure.Libraries.UI.SmartPartInfos
{
    /// <summary>The window of a smart part shown by a FormWorkspace (Width/Height: client size).</summary>
    [Serializable]
    public class FormSmartPartInfo : WindowSmartPartInfo
    {
        public bool ShowModal { get { return Modal; } set { Modal = value; } }
        public bool AllowResize { get; set; } = true;
        public bool ShowInTaskBar { get; set; }
        public bool ShowIcon { get; set; } = true;
        public FormStartPosition FormStartPostion { get; set; } = FormStartPosition.CenterParent;

        [NonSerialized]
        IButtonControl acceptButton, cancelButton;

        public IButtonControl AcceptButton { get { return acceptButton; } set { acceptButton = value; } }
        public IButtonControl CancelButton { get { return cancelButton; } set { cancelButton = value; } }

        /// <summary>A modal, fixed-size dialog without minimize and maximize boxes.</summary>
        public static FormSmartPartInfo CreateModalDialog()
        {
            return new FormSmartPartInfo { ShowModal = true, AllowResize = false, MinimizeBox = false, MaximizeBox = false };
        }

        public static FormSmartPartInfo CreateModalDialog(string title, string description)
        {
            FormSmartPartInfo info = CreateModalDialog();
            info.Title = title;
            info.Description = description;
            return info;
        }
    }
}
