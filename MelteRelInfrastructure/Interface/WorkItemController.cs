// This program's own infrastructure layer: controllers of work items.
using MelteRel.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.Infrastructure.Interface
{
    /// <summary>Controller of a work item: built in it, then Run starts its work.</summary>
    public abstract class WorkItemController
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        [ServiceDependency]
        public IActionCatalogService ActionCatalogService { get; set; }

        public virtual void Run() { }
    }

    /// <summary>A work item that builds its controller when it is added to its parent.</summary>
    public class ControlledWorkItem<TController> : WorkItem where TController : WorkItemController
    {
        public TController Controller { get; private set; }

        protected override void OnBuiltUp(string id)
        {
            base.OnBuiltUp(id);
            Controller = Items.AddNew<TController>();
        }
    }
}
