/*
 * Carries one mutable string payload for project notifications.
 */
using System;

namespace MelteRel.ApplicationBase.Interface
{
    public class ProjectEventArgs : EventArgs
    {
        private string data;
        public ProjectEventArgs(string data)
        {
            this.data = data;
        }
        /// <summary>
        /// Data starts as an empty string rather than null.
        /// </summary>
        public ProjectEventArgs() : this(string.Empty)
        {

        }
        public string Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }
}
