/*
 * Supplies a shared log listener whose two LogEvent overloads take an event type, source, message
 * and, in the second, a parameter string, and discard them without writing anything.
 */
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Module.Helpers
{
    public class Loglistener : ILogEventListener
    {
        /// <summary>
        /// Created once during type initialization; Instance always returns this same object.
        /// </summary>
        private static readonly ILogEventListener listener = new Loglistener();

        static public ILogEventListener Instance
        {
            get { return listener; }
        }

        #region ILogEventListener Members

        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message)
        {
            try
            {

            }
            catch
            {
            }
        }

        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message,
                             string parameters)
        {
            try
            {

            }
            catch
            {
            }
        }

        #endregion
    }
}
