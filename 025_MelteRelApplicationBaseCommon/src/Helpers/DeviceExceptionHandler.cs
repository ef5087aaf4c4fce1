/*
 * Shows any exception's message in a message box under the resource error title, through one
 * message box service kept in a static field and shared by all callers.
 */
using MelteRel.Infrastructure.Interface.Services;
using System;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Common.Properties;

    [Service]
    public class DeviceExceptionHandler
    {
        /// <summary>
        /// Get the Message Service
        /// </summary>
        private static IMessageBoxService messageBoxService;
        public static IMessageBoxService MessageBoxService
        {
            set
            {
                messageBoxService = value;
            }
        }
        
        public static void Handle(Exception exception)
        {
            // MessageBoxService must be assigned before this call, because until then the field is
            // null.
            messageBoxService.Show(exception.Message, 
                Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
