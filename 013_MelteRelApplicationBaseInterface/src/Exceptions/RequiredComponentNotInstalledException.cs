using OEMFDTContainer.Runtime.Callbacks;
using System;

namespace MelteRel.ApplicationBase.Interface.Exceptions
{
    /// <summary>
    /// Exception thrown when a DTM checkps for a required component, but it is not found.
    /// </summary>
    [global::System.Serializable]
    public class RequiredComponentNotInstalledException : Exception
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RequiredComponentNotInstalledException()
        {
        }

        /// <summary>
        /// Construct from a exception message
        /// </summary>
        /// <param name="message">Exception description.</param>
        public RequiredComponentNotInstalledException(string message) : base(message)
        {
        }
    }
}
