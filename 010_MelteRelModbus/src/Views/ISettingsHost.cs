/*
 * Hosts WinForms controls and shows them either modelessly or as a modal window.
 */
using System.Windows.Forms;

namespace MelteRel.Modbus.Views
{
    public interface ISettingsHost
    {
        void AddControl(Control view);
        void Display();
        void DisplayModal();        
    }
}
