// Stand-in for the Composite UI Application Block, written from this repository's callers:
// named commands, their invokers (menu items, tool strip items, controls) and handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public enum CommandStatus { Enabled, Disabled, Unavailable }

    /// <summary>A named command: [CommandHandler] methods handle it, invokers' events run it and
    /// show its status (Enabled, Visible).</summary>
    public class Command
    {
        readonly List<Invoker> invokers = new List<Invoker>();
        CommandStatus status = CommandStatus.Enabled;

        public Command(string name) { Name = name; }

        public string Name { get; }

        public event EventHandler ExecuteAction;
        public event EventHandler Changed;

        public CommandStatus Status
        {
            get { return status; }
            set
            {
                if (status == value) return;
                status = value;
                foreach (Invoker i in invokers.ToArray()) Show(i.Target);
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Runs the handlers.</summary>
        public virtual void Execute() { ExecuteAction?.Invoke(this, EventArgs.Empty); }

        /// <summary>Runs the command when the invoker raises the named event, while the command is enabled.</summary>
        public void AddInvoker(object invoker, string eventName)
        {
            EventInfo ev = invoker.GetType().GetEvent(eventName);
            if (ev == null) throw new ArgumentException("No event '" + eventName + "' on " + invoker.GetType().FullName);
            Invoker i = new Invoker { Command = this, Target = invoker, Event = ev };
            i.Handler = Delegate.CreateDelegate(ev.EventHandlerType, i, typeof(Invoker).GetMethod("Handle"));
            ev.AddEventHandler(invoker, i.Handler);
            invokers.Add(i);
            Show(invoker);
        }

        public void RemoveInvoker(object invoker, string eventName)
        {
            foreach (Invoker i in invokers.ToArray())
                if (ReferenceEquals(i.Target, invoker) && i.Event.Name == eventName)
                {
                    i.Event.RemoveEventHandler(invoker, i.Handler);
                    invokers.Remove(i);
                }
        }

        public IList<object> Invokers { get { return invokers.ConvertAll(i => i.Target); } }

        void Show(object target)
        {
            SetProperty(target, "Enabled", status == CommandStatus.Enabled);
            SetProperty(target, "Visible", status != CommandStatus.Unavailable);
        }

        static void SetProperty(object target, string name, bool value)
        {
            foreach (PropertyInfo p in target.GetType().GetProperties())
                if (p.Name == name && p.PropertyType == typeof(bool) && p.CanWrite) { p.SetValue(target, value, null); return; }
        }

        public sealed class Invoker
        {
            internal Command Command;
            internal object Target;
            internal EventInfo Event;
            internal Delegate Handler;

            public void Handle(object sender, object e)
            {
                if (Command.Status == CommandStatus.Enabled) Command.Execute();
            }
        }
    }
}
