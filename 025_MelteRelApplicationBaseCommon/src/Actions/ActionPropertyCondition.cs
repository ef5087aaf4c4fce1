using MelteRel.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// The general condition ApplicationController registers with the action catalog: an action
    /// whose run is still going on (a second click on its menu item or button, or an action that
    /// asks for itself again) is not started a second time.
    /// </summary>
    public class ActionPropertyCondition : IActionCondition
    {
        [ServiceDependency]
        public IActionCatalogService ActionCatalog { get; set; }

        public bool CanExecute(string actionId, WorkItem workItem, object caller, object args)
        {
            return ActionCatalog == null || !ActionCatalog.IsActionRunning(actionId);
        }
    }
}
