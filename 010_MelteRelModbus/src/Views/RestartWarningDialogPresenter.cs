/*
 * Presenter for the restart warning view. Its Close is called by both warning buttons to close the
 * view.
 */
using MelteRel.Infrastructure.Interface;
using MelteRel.Modbus.Ipv6HelperService;

namespace MelteRel.Modbus.Views
{
    public class RestartWarningDialogPresenter : Presenter<IWarningDialog>
    {
        public void Close()
        {
            this.CloseView();
        }
    }
}
