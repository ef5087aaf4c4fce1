// This program's own infrastructure layer: message boxes owned by the shell window.
using System;
using System.Windows.Forms;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.Infrastructure.Libraries.Services
{
    /// <summary>Shows message boxes owned by the shell, on the shell's thread.</summary>
    public class ShellNotificationService : IMessageBoxService
    {
        readonly Form shell;

        public ShellNotificationService(Form shell)
        {
            this.shell = shell;
        }

        public DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return OnShellThread(owner => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton));
        }

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, string helpFilePath, HelpNavigator navigator, object param)
        {
            return OnShellThread(owner => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, 0, helpFilePath, navigator, param));
        }

        /// <summary>Without a live shell the box has no owner.</summary>
        DialogResult OnShellThread(Func<IWin32Window, DialogResult> show)
        {
            if (shell == null || shell.IsDisposed) return show(null);
            if (shell.IsHandleCreated && shell.InvokeRequired) return (DialogResult)shell.Invoke(show, shell);
            return show(shell);
        }
    }
}
