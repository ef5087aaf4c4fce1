// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the event broker (topics by name, publications, subscriptions, scopes and threads).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>A named event: [EventPublication] events and Fire calls reach the
    /// [EventSubscription] methods whose work item is inside the publication scope.</summary>
    public class EventTopic
    {
        static SynchronizationContext uiContext;
        static int uiThreadId;

        readonly List<Subscription> subscriptions = new List<Subscription>();

        public EventTopic(string name) { Name = name; Enabled = true; }

        public string Name { get; }

        /// <summary>A disabled topic delivers nothing.</summary>
        public bool Enabled { get; set; }

        public int SubscriptionCount { get { lock (subscriptions) return subscriptions.Count; } }

        /// <summary>Makes the calling thread (the one that runs the shell) the UI thread that
        /// ThreadOption.UserInterface subscribers are called on. Without it they run on the publisher's thread.</summary>
        public static void CaptureUserInterfaceContext()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            uiContext = SynchronizationContext.Current;
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            if (!Enabled) return;
            Subscription[] targets;
            lock (subscriptions) targets = subscriptions.ToArray();
            Exception first = null;
            foreach (Subscription s in targets)
            {
                if (!InScope(s.WorkItem, workItem, scope)) continue;
                ParameterInfo[] ps = s.Method.GetParameters();
                object[] args = ps.Length == 2 ? new object[] { sender, e } : ps.Length == 1 ? new object[] { e } : new object[0];
                if (ps.Length == 2 && e != null && !ps[1].ParameterType.IsInstanceOfType(e)) continue;
                try { Deliver(s, args); }
                catch (Exception ex) { if (first == null) first = ex; }
            }
            // Only the first subscriber failure is rethrown, as itself, once every subscriber in
            // scope has been called. The block's EventTopic instead gathers all failures into one
            // EventTopicException.
            if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
        }

        static bool InScope(WorkItem subscriber, WorkItem publisher, PublicationScope scope)
        {
            if (scope == PublicationScope.Global || publisher == null) return true;
            if (scope == PublicationScope.WorkItem) return subscriber == publisher;
            for (WorkItem w = subscriber; w != null; w = w.Parent) if (w == publisher) return true;
            return false;
        }

        static void Deliver(Subscription s, object[] args)
        {
            switch (s.Thread)
            {
                case ThreadOption.Background:
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try { Call(s, args); }
                        catch (Exception ex) { Trace.TraceError("Event subscriber " + s.Method.Name + " failed: " + ex); }
                    });
                    break;
                case ThreadOption.UserInterface:
                    if (uiContext != null && Thread.CurrentThread.ManagedThreadId != uiThreadId)
                    {
                        Exception error = null;
                        uiContext.Send(_ => { try { Call(s, args); } catch (Exception ex) { error = ex; } }, null);
                        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
                    }
                    else Call(s, args);
                    break;
                default:
                    Call(s, args);
                    break;
            }
        }

        static void Call(Subscription s, object[] args)
        {
            try { s.Method.Invoke(s.Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal Action AddSubscription(object target, MethodInfo method, WorkItem workItem, ThreadOption thread)
        {
            Subscription s = new Subscription { Target = target, Method = method, WorkItem = workItem, Thread = thread };
            lock (subscriptions) subscriptions.Add(s);
            return () => { lock (subscriptions) subscriptions.Remove(s); };
        }

        internal Action AddPublication(object publisher, EventInfo ev, WorkItem workItem, PublicationScope scope)
        {
            Relay relay = new Relay { Topic = this, WorkItem = workItem, Scope = scope };
            Delegate handler = Delegate.CreateDelegate(ev.EventHandlerType, relay, typeof(Relay).GetMethod("Handle"));
            MethodInfo add = ev.GetAddMethod(true), remove = ev.GetRemoveMethod(true);
            add.Invoke(publisher, new object[] { handler });
            return () => remove.Invoke(publisher, new object[] { handler });
        }

        sealed class Subscription
        {
            public object Target;
            public MethodInfo Method;
            public WorkItem WorkItem;
            public ThreadOption Thread;
        }

        /// <summary>Turns a raised [EventPublication] event into a Fire of the topic.</summary>
        public sealed class Relay
        {
            internal EventTopic Topic;
            internal WorkItem WorkItem;
            internal PublicationScope Scope;

            public void Handle(object sender, object e) { Topic.Fire(sender, e as EventArgs, WorkItem, Scope); }
        }
    }
}
