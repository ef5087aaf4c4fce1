using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using ZallanexElectric.Cet.Cet1.Core;
using ZallanexElectric.Cet.LookAndFeel;

namespace MelteRel.ApplicationBase.Interface
{
    /// <summary>
    /// This contoller is the focal inital point for the tool
    /// all important services that tools want to consume are 
    /// declared here.
    /// Tool specific services are how ever not listed here.
    /// </summary>
    public class MelteRelController : WorkItemController
    {
        /// <summary>
        /// These fields are filled by the Composite UI builder through the ServiceDependency
        /// setters below, not by a constructor.
        /// </summary>
        private IApplicationSettingsService toolsettings;
        private ILookAndFeel lookandFeelService;
        private IUIElementCreationService uiService;
        private IProjectService projectService;
        private IfdtContainerService fdtContainerService;

        /// <summary>
        /// Each dependency is marked Required, so building this controller fails if the service is
        /// not registered in the work item chain.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IApplicationSettingsService))]
        public IApplicationSettingsService ToolSettings { get { return toolsettings; } set { toolsettings = value; } }

        [ServiceDependency(Required = true, Type = typeof(ILookAndFeel))]
        public ILookAndFeel LookandFeelService { get { return lookandFeelService; } set { lookandFeelService = value; } }

        [ServiceDependency(Required = true, Type = typeof(IUIElementCreationService))]
        public IUIElementCreationService UICreationService { get { return uiService; } set { uiService = value; } }

        [ServiceDependency(Required = true, Type = typeof(IProjectService))]
        public IProjectService ProjectService { get { return projectService; } set { projectService = value; } }

        /// <summary>
        /// Exposed as a settable property so the builder can inject it and tests can set it by
        /// hand.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IfdtContainerService))]
        public IfdtContainerService FDTContainerService { get { return fdtContainerService; } set { fdtContainerService = value; } }

        /// <summary>
        /// creation for a object into the container in to the campsite system
        /// </summary>
        /// <typeparam name="T">type of a object to be added</typeparam>
        /// <param name="containerItem">string of the item to be added</param>
        /// <returns>returns a composite item object</returns>
        protected T AddToContainer<T>(string containerItem)
        {
            // AddNew builds the object through the work item, so its own ServiceDependency
            // properties are injected and it is stored under the given id. An id already in use in
            // this work item is not replaced.
            return base.WorkItem.Items.AddNew<T>(containerItem);
        }
    }
}
