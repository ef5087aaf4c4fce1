/*
 * Event arguments for context notifications. They pair an optional IContext with a name, and both
 * can be changed after construction.
 */
using System;


namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    public class ContextEventArgs : EventArgs
    {
        private IContext context;
        /// <summary>
        /// Name starts empty, not null, so readers can compare it without a null check.
        /// </summary>
        private string name = string.Empty;
        public ContextEventArgs() : this(null)
        {
        }

        public ContextEventArgs(IContext context)
        {
            this.context = context;
        }
        /// <summary>
        /// NotifierName is used to identify the mechanism that triggered the notification
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public IContext Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        /// <summary>
        /// Hides EventArgs.Empty. Each read returns a new instance with a null context, so setting
        /// properties on it cannot leak into other notifications.
        /// </summary>
        public static new ContextEventArgs Empty
        {
            get
            {
                return new ContextEventArgs(null);
            }
        }

    }
}
