/*
 * Presenter for the quick IP settings view. Close asks the base class to close that view.
 */
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Modbus.Views
{
    public class QuickIpSettingsPresenter : Presenter<IQuickIpSettingsDialog>
    {
        public void Close()
        {
            this.CloseView();
        }
    }
}
