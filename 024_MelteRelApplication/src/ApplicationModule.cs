using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.Application.Commands;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.Application
{
    /// <summary>
    /// Module initializer of the application layer. Its [Service] classes (LicenseManager, the
    /// connection settings persistence and silent registration services) are registered by the
    /// module loader; Load creates the default command handler, builds the start page commands,
    /// configures the environment and shows the start page (the action catalog builds the
    /// actions that subscribe to events as the module loads). The start page action stays in the
    /// root work item, so it receives "topic://ShellFormLoaded" when the shell form has loaded
    /// and runs the rest of the start-up there (licence check included).
    /// </summary>
    public class ApplicationModule : ModuleInit
    {
        private readonly WorkItem rootWorkItem;

        [InjectionConstructor]
        public ApplicationModule([ServiceDependency] WorkItem rootWorkItem)
        {
            this.rootWorkItem = rootWorkItem;
        }

        public override void Load()
        {
            base.Load();

            rootWorkItem.Items.AddNew<DefaultCommandHandler>("SoMoveLiteDefaultCommandHandler");
            rootWorkItem.Items.AddNew<CommandManager>("SoMoveLiteCommandManager").BuildCommands();

            IActionCatalogService actionCatalog = rootWorkItem.Services.Get<IActionCatalogService>();
            actionCatalog.Execute(@"SoMoveLite:\ConfigureEnvironmentAction", rootWorkItem);
            actionCatalog.Execute(@"SoMoveLite:\ShowLightStartPageAction", rootWorkItem);
        }
    }
}
