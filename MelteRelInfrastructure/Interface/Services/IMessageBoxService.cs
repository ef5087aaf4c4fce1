// This program's own infrastructure layer: message boxes shown for the program.
using System.Windows.Forms;

namespace MelteRel.Infrastructure.Interface.Services
{
    /// <summary>
    /// Shows a message box and returns the button the user pressed.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// The defaults make the text alone enough: no caption, OK only, no icon, first button as
        /// default.
        /// </summary>
        DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1);

        /// <summary>
        /// Adds a help file, a HelpNavigator place and its parameter; every argument must be given.
        /// </summary>
        DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, string helpFilePath, HelpNavigator navigator, object param);
    }
}
