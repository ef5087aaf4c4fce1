/*
 * Contract for a warning dialog that exposes only a settable WinForms DialogResult.
 */
using System.Windows.Forms;

namespace MelteRel.Modbus.Views
{
    public interface IWarningDialog
    {
        DialogResult DialogResult { get; set; }
    }
}
