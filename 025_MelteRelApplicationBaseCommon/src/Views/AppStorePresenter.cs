using MelteRel.ApplicationBase.Common.Command;
using ApplicationBase.Library.Utils.Logging;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.CommandPose;
using MelteRel.Infrastructure.Libraries.UI;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using MelteRel.Language;
using ApplicationBase.Interface;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class AppStorePresenter : Presenter<IAppStoreView>
    {
        /// <summary>
        /// Closes the view through the inherited CloseView.
        /// </summary>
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
