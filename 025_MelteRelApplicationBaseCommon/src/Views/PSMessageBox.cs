using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Shows a message in the program's own message window (PSMessageBoxView): the buttons and
    /// icon given, and a help link opening helpContext in the help file at helpPath.
    /// </summary>
    public static class PSMessageBox
    {
        public static DialogResult ShowDialog(string message, string caption, MessageBoxButtons buttons, Image icon, string helpPath, string helpContext, IWin32Window owner)
        {
            using (PSMessageBoxView view = new PSMessageBoxView())
            {
                view.Text = caption;
                view.Buttons = buttons;
                view.ButtonIcon = icon;
                view.HelpPath = helpPath;
                view.HelpPageUrl = helpContext;
                view.MessageFont = view.Font;
                view.MessageText = message;
                return view.ShowDialog(owner);
            }
        }
    }
}
