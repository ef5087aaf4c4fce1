using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Owns the tool hosting dialog. Loading and saving the settings is done by the view.
    /// </summary>
    public class ToolHostPresenter : MelteRel.Infrastructure.Interface.Presenter<IToolHostingView>
    {
        /// <summary>
        /// Sets message box interface implementation in current instance.
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService { get; set; }

        /// <summary>
        /// Called when the view is set in the presenter.
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();
            // Settings load as soon as the view is attached, before it is shown.
            base.View.DisplayInfo();
        }        

        /// <summary>
        /// The view calls this after saving on OK.
        /// </summary>
        internal void Close()
        {
            this.CloseView();
        }
    }
}
