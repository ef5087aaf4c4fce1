// This program's own infrastructure layer: event arguments that carry a value.
using System.ComponentModel;

namespace MelteRel.Infrastructure.Interface
{
    /// <summary>Event arguments carrying one value.</summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T data) { Data = data; }

        public T Data { get; set; }
    }

    /// <summary>Cancellable event arguments carrying one value; handlers and actions set Cancel.</summary>
    public class CancelEventArgs<T> : CancelEventArgs
    {
        public CancelEventArgs(T data) { Data = data; }

        public T Data { get; set; }
    }

    /// <summary>Cancellable arguments whose value the called action fills in.</summary>
    public class CancelEventArgsWithData : CancelEventArgs<object>
    {
        public CancelEventArgsWithData() : base(null) { }
    }
}
