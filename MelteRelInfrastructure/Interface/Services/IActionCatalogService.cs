// This program's own infrastructure layer: the action catalog's contract.
using Microsoft.Practices.CompositeUI;

namespace MelteRel.Infrastructure.Interface.Services
{
    /// <summary>Runs the [ActionProvider] actions of the loaded assemblies by id.</summary>
    public interface IActionCatalogService
    {
        void Execute(string actionId, WorkItem workItem);

        /// <summary>Builds the action in the work item and runs its Execute(caller, args).</summary>
        void Execute(string actionId, WorkItem workItem, object caller, object args);

        bool IsActionRunning(string actionId);

        /// <summary>A condition asked before every action; any refusal skips the action.</summary>
        void RegisterGeneralCondition(IActionCondition condition);
    }

    public interface IActionCondition
    {
        bool CanExecute(string actionId, WorkItem workItem, object caller, object args);
    }
}
