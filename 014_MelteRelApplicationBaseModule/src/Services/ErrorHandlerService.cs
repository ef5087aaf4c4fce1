/*
 * Reports an exception to the user by showing its message in a message box through an injected
 * IMessageBoxService.
 */
using System;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface.Services;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Module.Services
{
    /// <summary>
    /// With AddOnDemand false, CAB creates this IErrorHandlerService right away rather than on
    /// first request.
    /// </summary>
    [Service(typeof(IErrorHandlerService), AddOnDemand = false)]
    public class ErrorHandlerService : IErrorHandlerService
    {


        /// <summary>
        /// The field is static, so the value injected through the setter is shared by every
        /// instance.
        /// </summary>
        static IMessageBoxService messageBoxService;
        [ServiceDependency]
        public IMessageBoxService MessageBoxService
        {
            set { messageBoxService = value; }
        }

         public void Handle(Exception exception)
        {
            messageBoxService.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
