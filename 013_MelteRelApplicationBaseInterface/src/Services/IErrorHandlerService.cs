#region Using Directives
using System;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines behavior for an error handler class.
    /// </summary>
    public interface IErrorHandlerService
    {
        /// <summary>
        /// Handles an exception in the application.
        /// </summary>
        /// <param name="exception">Exception to be handled.</param>
        void Handle(Exception exception);
    }
}
