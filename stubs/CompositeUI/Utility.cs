// Stand-in for the Composite UI Application Block, written from this repository's callers:
// argument checks, the data-carrying event args and the state persistence error.
using System;
using System.Runtime.Serialization;

namespace Microsoft.Practices.CompositeUI.Utility
{
    public static class Guard
    {
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            if (argumentValue == null) throw new ArgumentNullException(argumentName);
        }

        public static void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);
            if (argumentValue.Length == 0) throw new ArgumentException(argumentName + " is empty.", argumentName);
        }
    }

    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data) { Data = data; }
        public TData Data { get; }
        public override string ToString() { return Data == null ? string.Empty : Data.ToString(); }
    }
}

namespace Microsoft.Practices.CompositeUI.Services
{
    /// <summary>Saving or loading a work item's state failed.</summary>
    [Serializable]
    public class StatePersistenceException : Exception
    {
        public StatePersistenceException() { }
        public StatePersistenceException(string message) : base(message) { }
        public StatePersistenceException(string message, Exception inner) : base(message, inner) { }
        protected StatePersistenceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
