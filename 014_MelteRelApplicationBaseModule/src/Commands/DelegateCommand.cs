/*
 * Wraps an execute delegate and an optional can-execute delegate behind typed CanExecute and
 * Execute methods. It exposes them to the untyped command interface through explicit
 * implementations that cast the object parameter to T. RaiseCanExecuteChanged goes through the
 * virtual OnCanExecuteChanged, so derived classes can hook the notification.
 */
using System;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Module.Properties;
using P=MelteRel.ApplicationBase.Interface.Commands;


namespace MelteRel.ApplicationBase.Module.Commands
{
    public class DelegateCommand<T> : P.ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly FunctionCall<T,bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod,(FunctionCall<T, bool>)null)
        {
        }

        public event EventHandler CanExecuteChanged = delegate { };

        public DelegateCommand(Action<T> executeMethod, FunctionCall<T,bool> canExecuteMethod)
        {
            // Throws only when both delegates are null; either one alone may be null.
            if (executeMethod == null && canExecuteMethod == null)
            {
                throw new ArgumentNullException("executeMethod", Resources.DT_Exception_DelegateCommandDelegatesCannotBeNull);
            }
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute(T parameter)
        {
            // With no can-execute delegate, the command counts as always executable.
            if (this.canExecuteMethod == null)
                return true;

            return this.canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            // A null execute delegate makes Execute do nothing.
            if (this.executeMethod != null)
                this.executeMethod(parameter);
        }

        bool P.ICommand.CanExecute(object parameter)
        {
            // The cast throws InvalidCastException when the object is not a T. It throws
            // NullReferenceException for a null argument when T is a non-nullable value type.
            return CanExecute((T)parameter);
        }

        void P.ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }

        protected virtual void OnCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged(sender, e);
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/> so every command invoker can
        /// requery whether the <see cref="DelegateCommand{T}"/> can execute.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
