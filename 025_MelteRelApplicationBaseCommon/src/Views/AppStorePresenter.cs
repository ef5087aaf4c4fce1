/*
 * Presents the app store view and closes it on request, adding nothing to the base presenter's
 * view setup.
 */
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Libraries.UI;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class AppStorePresenter : Presenter<IAppStoreView>
    {
        internal void Close()
        {
            CloseView();
        }

        protected override void OnViewSet()
        {
            base.OnViewSet();
        }

    }
}
