/*
 * Loads the shell module. When a shell UI service is injected and returns a window handle, Load
 * registers a form workspace over that handle as "ModalWindows" in the root work item. It then
 * creates a child work item "PSCORE" controlled by ApplicationController and runs that controller,
 * which builds the main UI.
 */
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common
{
    using ApplicationBase.Interface.Services;
    using ApplicationBase.Common.Layouts;
    using ApplicationBase.Common.Properties;
    using Infrastructure.Interface;
    using Infrastructure.Interface.Services;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.ObjectBuilder;
    using Infrastructure.Libraries.UI.WorkSpaces;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using ZallanexElectric.Cet.LookAndFeel;

    /// <summary>
    /// Shell module that registers the modal windows workspace and starts the application work item.
    /// </summary>
    public class ApplicationModule : ModuleInit
    {
        // Fields

        private readonly WorkItem rootWorkItem;

        /// <summary>
        /// Both services arrive through write-only setters marked ServiceDependency without
        /// Required, so either may be null when Load runs.
        /// </summary>
        IUIElementCreationService uiElementCreationService;
        [ServiceDependency]
        public IUIElementCreationService UIElementCreationService
        {
            set { this.uiElementCreationService = value; }
        }

        IShellUIService shellUIService;
        [ServiceDependency]
        public IShellUIService ShellUIService
        {
            set { this.shellUIService = value; }
        }

        [InjectionConstructor]
        public ApplicationModule([ServiceDependency] WorkItem rootWorkItem)
        {
            this.rootWorkItem = rootWorkItem;
        }

        public override void Load()
        {
            base.Load();

            // The modal workspace is skipped when there is no shell service or no shell handle,
            // but the application work item is still started.
            if (shellUIService != null)
            {
                if (shellUIService.GetShellHandle() != null)
                {
                    FormWorkspace formWorkspace = new FormWorkspace(shellUIService.GetShellHandle());
                    rootWorkItem.Workspaces.Add(formWorkspace, "ModalWindows");
                }

            }

            // Initialize shell application
            ControlledWorkItem<ApplicationController> applicationWorkItem = this.rootWorkItem.WorkItems.AddNew<ControlledWorkItem<ApplicationController>>("PSCORE");
            (applicationWorkItem.Controller).Run();
        }
    }
}
