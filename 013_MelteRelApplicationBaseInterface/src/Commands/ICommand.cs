#region File Scope Suppressions
using System;

#endregion
namespace MelteRel.ApplicationBase.Interface.Commands
{
    /// <summary>
    /// Abstracts Actions/Commands that can be executed by triggers or by a command routing mechanism.
    /// </summary>
    /// <remarks>
    /// A command is an object that hides an operation that will be invoked by its client as
    /// what is commonly named a trigger. As examples, a structure can be mentioned, like
    /// a menu, a toolbar, a shortcut, or a button.
    /// A command is also an <c>actionName</c>. From this point of view, actions can fire a command.
    /// </remarks>
    public interface ICommand
    {
        /// <summary>
        /// This event is raised to indicate that the ability of the command to execute
        /// has changed. A UI component that has the aim of providing some trigger for
        /// the command can subscribe to this event to handle their behavior accordingly.
        /// </summary>
        event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines whether this command is enabled and can be executed.
        /// </summary>
        /// <param name="parameter">Additional information required to make the determination.</param>
        /// <returns>True if this command can be executed, else false.</returns>
        bool CanExecute(object parameter);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Additional parameter required for command execution.</param>
        void Execute(object parameter);
    }
}
