/*
 * Declares what a command source exposes: its ICommand, a parameter object and a target object.
 */
#region Using Directives
using OEMFDTContainer.Runtime;
#endregion
namespace MelteRel.ApplicationBase.Interface.Commands
{
    public interface ICommandSource
    {
        ICommand Command { get; }
        object CommandParameter { get; }
        object CommandTarget { get; }
    }
}
