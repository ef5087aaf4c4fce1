using System;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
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
    /// builds the actions that subscribe to events, configures the environment and shows the
    /// start page. The start page action stays in the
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

            // Actions that follow the program's events (a new project gets its default
            // connection, opened projects enter the recent list, ...) are built now, under their
            // action ids where the action catalog finds them, so they hear those events from the
            // start.
            Type[] types;
            try { types = typeof(ApplicationModule).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); } // WPF-based views where WPF is missing
            foreach (Type type in types)
            {
                ActionProviderAttribute provider = (ActionProviderAttribute)Attribute.GetCustomAttribute(type, typeof(ActionProviderAttribute));
                if (provider != null && !rootWorkItem.Items.Contains(provider.ActionId)
                    && type.GetMethods().Any(m => m.IsDefined(typeof(EventSubscriptionAttribute), false)))
                {
                    rootWorkItem.Items.AddNew(type, provider.ActionId);
                }
            }

            IActionCatalogService actionCatalog = rootWorkItem.Services.Get<IActionCatalogService>();
            actionCatalog.Execute(@"SoMoveLite:\ConfigureEnvironmentAction", rootWorkItem);
            actionCatalog.Execute(@"SoMoveLite:\ShowLightStartPageAction", rootWorkItem);
        }
    }
}
