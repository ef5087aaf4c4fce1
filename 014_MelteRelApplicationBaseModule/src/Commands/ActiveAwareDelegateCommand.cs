/*
 * Extends the generic delegate command with an active flag that other code can watch. Setting
 * IsActive to a new value stores it and raises IsActiveChanged, while assigning the value it
 * already has raises nothing.
 */
using System;

using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Commands;


namespace MelteRel.ApplicationBase.Module.Commands
{
    public class ActiveAwareDelegateCommand<T> : DelegateCommand<T>, IActiveAware
    {
        private bool _isActive;

        public ActiveAwareDelegateCommand(Action<T> executeMethod)
            : base(executeMethod)
        {
        }

        public ActiveAwareDelegateCommand(Action<T> executeMethod, FunctionCall<T, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler IsActiveChanged = delegate { };

        public bool IsActive
        {
            get { return this._isActive; }

            set
            {
                if (this._isActive != value)
                {
                    this._isActive = value;
                    IsActiveChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
