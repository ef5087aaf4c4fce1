using Microsoft.Practices.CompositeUI;
using MelteRel.Infrastructure.Interface.Services;
using ZallanexElectric.Cet.LookAndFeel;

namespace MelteRel.ApplicationBase.Interface
{
    /// <summary>
    /// Used to inject the different services that can be used in the profile editor and the profile manager
    /// </summary>
    /// 
    public abstract class ServiceInjectionBase
    {
        #region Workitem Service Deceleration

        /// <summary>
        /// Injected without Required and without a type, so it resolves to the work item that
        /// builds this object.
        /// </summary>
        private WorkItem workItem;

        /// <summary>
        /// declaration for the workitem
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem
        {
            get { return this.workItem; }
            set { this.workItem = value; }
        }

        #endregion Workitem Service Deceleration

        #region LookandFeelService Service Deceleration

        /// <summary>
        /// Required, so building a derived class fails unless a look and feel service is
        /// registered.
        /// </summary>
        private ILookAndFeel lookandFeelService;

        /// <summary>
        /// declaration for the Look and feel service
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(ILookAndFeel))]
        public ILookAndFeel LookandFeelService
        {
            get { return this.lookandFeelService; }
            set { this.lookandFeelService = value; }
        }

        #endregion LookandFeelService Service Deceleration

        #region UICreationService Service Deceleration

        /// <summary>
        /// Required, so building a derived class fails unless a UI element creation service is
        /// registered.
        /// </summary>
        private IUIElementCreationService uiService;

        /// <summary>
        /// declaration for the UI Creation service
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IUIElementCreationService))]
        public IUIElementCreationService UICreationService
        {
            get { return this.uiService; }
            set { this.uiService = value; }
        }

        #endregion UICreationService Service Deceleration

        #region Action Mhandler Service Deceleration

        /// <summary>
        /// Required, so building a derived class fails unless an action catalog service is
        /// registered. Derived classes can use all four services once building completes.
        /// </summary>
        private IActionCatalogService actionCatalog;

        /// <summary>
        /// declaration for the actionLoader
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IActionCatalogService))]
        public IActionCatalogService ActionCatalog
        {
            get { return this.actionCatalog; }
            set { this.actionCatalog = value; }
        }
        #endregion Action Mhandler Service Deceleration
    }
}
