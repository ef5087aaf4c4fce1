#region File Scope Suppressions
using System;
using System.Collections.Generic;

#endregion

namespace MelteRel.ApplicationBase.Interface.Commands
{
    /// <summary>
    /// This class implements <see cref="ICommand"/> interface which allows to create
    /// composite command containing instances of other commands.
    /// </summary>
    /// <seealso cref="ICommand"/>
    public abstract class CompositeCommand : ICommand
    {
      
      /// <summary>
      /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
      /// </summary>
      protected CompositeCommand()
          : this(null)
      {
      }

      /// <summary>
      /// When the constructor receives a dictionary, that same instance replaces this empty
      /// default. A null argument keeps the default.
      /// </summary>
      private Dictionary<string, ICommand> childCommands = new Dictionary<string, ICommand>();

      /// <summary>
      /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
      /// </summary>
      /// <param name="childCommands">A dictionary of <see cref="ICommand"/> instances.</param>
      protected CompositeCommand(Dictionary<string, ICommand> childCommands)
      {
          if (childCommands != null)
              this.childCommands = childCommands;
      }

      #region ICommand Members

      /// <summary>
      /// Event which is raised when the ability of the command to execute has changed.
      /// </summary>
      /// <seealso cref="ICommand.CanExecuteChanged"/>
      public abstract event EventHandler CanExecuteChanged;

      /// <summary>
      /// Defines whether this <see cref="CompositeCommand"/> can execute.
      /// </summary>
      /// <param name="parameter">Additional information required to make the determination.</param>
      /// <seealso cref="ICommand.CanExecute"/>
      public abstract bool CanExecute(object parameter);

      /// <summary>
      /// Executes the command.
      /// </summary>
      /// <param name="parameter">Additional parameter required for command execution.</param>
      /// <seealso cref="ICommand.Execute"/>
      public abstract void Execute(object parameter);

      #endregion
    }
}
