/*
 * Registers context and database services on the injected root work item in AddServices;
 * MelteRelRootWorkItem adds nothing to ShellWorkItem.
 */
using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using ZallanexElectric.Cet.Shell;

namespace MelteRel.ApplicationBase.Module
{
    public class MelteRelRootWorkItem : ShellWorkItem
    {
        public MelteRelRootWorkItem()
        {
        }
    }

    public class ApplicationModule : ModuleInit
    {
        [InjectionConstructor]
        public ApplicationModule( [ServiceDependency] WorkItem rootWorkItem)
        {
            this.rootWorkItem = rootWorkItem;
        }

        public override void AddServices()
        {
            base.AddServices();

            // Each AddNew builds the concrete class and registers it under the interface type, so
            // lookups by IContextService or IPS3DBService resolve to these instances.
            this.rootWorkItem.Services.AddNew(typeof(MelteRel.ApplicationBase.Module.Services.ContextService), typeof(IContextService));
            this.rootWorkItem.Services.AddNew(typeof(MelteRel.ApplicationBase.Module.Services.PS3DBService), typeof(IPS3DBService));
        }

        private readonly WorkItem rootWorkItem;
    }
}
