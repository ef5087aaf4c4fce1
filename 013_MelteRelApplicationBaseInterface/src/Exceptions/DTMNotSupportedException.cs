using System;

namespace MelteRel.ApplicationBase.Interface.Exceptions
{
    /// <summary>
    /// Use this exception to indicate that a DTM object was invalid, could not
    /// be found or connected to.
    /// </summary>
    public class DTMNotSupportedException : Exception
    {
        /// <summary>
        /// Constructor for DTM Not Supported Exception
        /// </summary>
        public DTMNotSupportedException(string message) : base(message)
        {
            // empty
        }
    }
}
