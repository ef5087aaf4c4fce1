// This program's own infrastructure layer: the workspace of the program's dialogs ("ModalWindows").
using System.Windows.Forms;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using Microsoft.Practices.CompositeUI.WinForms;

namespace MelteRel.Infrastructure.Libraries.UI.WorkSpaces
{
    /// <summary>
    /// Shows each smart part in its own window owned by the shell: modal (Show returns when it is
    /// closed) unless a FormSmartPartInfo says otherwise, dressed as its FormSmartPartInfo says.
    /// </summary>
    public class FormWorkspace : WindowWorkspace
    {
        public FormWorkspace(Form shell) : base(shell)
        {
        }

        protected override Form CreateForm(Control smartPart, WindowSmartPartInfo info)
        {
            FormSmartPartInfo formInfo = info as FormSmartPartInfo;
            if (formInfo == null) info.Modal = true;
            Form form = base.CreateForm(smartPart, info);
            if (formInfo != null)
            {
                form.FormBorderStyle = formInfo.AllowResize ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
                form.ShowInTaskbar = formInfo.ShowInTaskBar;
                form.ShowIcon = formInfo.ShowIcon;
                form.StartPosition = formInfo.FormStartPostion;
                form.AcceptButton = formInfo.AcceptButton;
                form.CancelButton = formInfo.CancelButton;
            }
            return form;
        }
    }
}
