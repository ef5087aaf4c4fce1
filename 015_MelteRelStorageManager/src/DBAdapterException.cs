using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;

namespace MelteRel.StorageManager
{
    /// <summary>
    /// The Storage manager class has often reused the exceptions for writes and reads 
    /// from the storage maanger.
    /// DBAdapterException was introduced to also stream line the exceptions to raise to UI 
    /// properly
    /// </summary>
    [Serializable]
    public class DBAdapterException : ApplicationException
    {
        private const string messageText = "DBAdapterException";

        protected DBAdapterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DBAdapterException()
        {
        }

        public DBAdapterException(string message) : base(message)
        {
        }

        public DBAdapterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #region Message Property

        /// <summary>
        /// Always returns the fixed text, so the message passed to a constructor never appears
        /// here; use InnerException for the cause.
        /// </summary>
        public override string Message
        {
            get { return messageText; }
        }

        private const string stackMissing = "<Stack information is not available>";

        private const int interestingFrame = 4;

        /// <summary>
        /// Frame 4 counts back from this method towards the code that raised the error; a shorter
        /// stack records the placeholder instead.
        /// </summary>
        protected virtual void FormatException()
        {
            StackTrace st = new StackTrace();
            if (st.FrameCount >= interestingFrame + 1)
            {
                StackFrame sf = st.GetFrame(interestingFrame);
                Source = new StringBuilder(sf.GetMethod().DeclaringType.ToString()).Append(sf.GetMethod().Name).ToString();
            }
            else
            {
                Source = stackMissing;
            }
        }
        #endregion

    }
}
