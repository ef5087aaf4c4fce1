using System;

namespace SoMoveIPV6Service
{
    /// <summary>
    /// Provides event data for the event.
    /// </summary>
    public class ProcessEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor and never changed, so a handler can read the ID from any
        /// thread.
        /// </summary>
        private int m_processId;

        /// <summary>
        /// Gets the process ID of the process that has exited.
        /// </summary>
        public int ProcessId
        {
            // Carries the ID this instance was created with, not an ID resolved from a live
            // process.
            get { return this.m_processId; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessEventArgs"/> class.
        /// </summary>
        /// <param name="processId">The ID of the process that has exited.</param>
        public ProcessEventArgs(int processId)
        {
            // keep a copy of the process ID.
            this.m_processId = processId;
        }
    }
}
