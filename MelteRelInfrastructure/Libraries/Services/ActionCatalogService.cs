// This program's own infrastructure layer: the action catalog.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;

namespace MelteRel.Infrastructure.Libraries.Services
{
    /// <summary>
    /// Finds the [ActionProvider] classes of the loaded assemblies (looking again at newly loaded
    /// ones when an id is unknown). Those of a loaded module that subscribe to events or handle
    /// commands are built as the module loads, unless marked BuiltOnExecute; any other is built on
    /// its first Execute. An action is built once per work item, kept in its Items under its id (so
    /// its services are injected), and run through its Execute(object, object); one marked
    /// BuiltOnExecute leaves the Items when its run ends, and the next Execute builds it again.
    /// </summary>
    public class ActionCatalogService : IActionCatalogService
    {
        readonly object sync = new object();
        readonly Dictionary<string, Type> actionTypes = new Dictionary<string, Type>();
        readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        readonly List<IActionCondition> conditions = new List<IActionCondition>();
        readonly Dictionary<string, List<object>> built = new Dictionary<string, List<object>>();
        readonly Dictionary<string, int> running = new Dictionary<string, int>();

        /// <summary>The work item holding the service: used when a caller gives none.</summary>
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        /// <summary>The module loader: each module it loads gets its listening actions built at once.</summary>
        [ServiceDependency]
        public IModuleLoaderService ModuleLoader
        {
            set { value.ModuleLoaded += (s, e) => BuildListeners(e.Data.Assembly); }
        }

        public void Execute(string actionId, WorkItem workItem)
        {
            Execute(actionId, workItem, null, null);
        }

        public void Execute(string actionId, WorkItem workItem, object caller, object args)
        {
            WorkItem context = workItem ?? WorkItem;
            IActionCondition[] asked;
            lock (sync) asked = conditions.ToArray();
            foreach (IActionCondition condition in asked)
            {
                if (!condition.CanExecute(actionId, context, caller, args)) return;
            }

            object action = GetAction(actionId, context);
            if (action == null)
            {
                Trace.TraceWarning("No action provides '{0}'.", actionId);
                return;
            }

            MethodInfo execute = action.GetType().GetMethod("Execute", new[] { typeof(object), typeof(object) });
            lock (sync) running[actionId] = Count(actionId) + 1;
            try
            {
                execute.Invoke(action, new[] { caller, args });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                bool ended;
                lock (sync)
                {
                    running[actionId] = Count(actionId) - 1;
                    ended = Count(actionId) == 0 && BuiltOnExecute(action.GetType(), actionId) && built[actionId].Remove(action);
                }
                // An action built on execute hears events only during its own run: it leaves the work item.
                if (ended) context.Items.Remove(action);
            }
        }

        /// <summary>True while the catalog runs the action, or while a built instance says IsExecuting.</summary>
        public bool IsActionRunning(string actionId)
        {
            List<object> instances;
            lock (sync)
            {
                if (Count(actionId) > 0) return true;
                if (!built.TryGetValue(actionId, out instances)) return false;
                instances = new List<object>(instances);
            }
            foreach (object action in instances)
            {
                PropertyInfo executing = action.GetType().GetProperty("IsExecuting", typeof(bool));
                if (executing != null && (bool)executing.GetValue(action, null)) return true;
            }
            return false;
        }

        public void RegisterGeneralCondition(IActionCondition condition)
        {
            lock (sync) conditions.Add(condition);
        }

        int Count(string actionId)
        {
            int n;
            return running.TryGetValue(actionId, out n) ? n : 0;
        }

        static bool BuiltOnExecute(Type type, string actionId)
        {
            return type.GetCustomAttributes(typeof(ActionProviderAttribute), false).Cast<ActionProviderAttribute>().Any(p => p.ActionId == actionId && p.BuiltOnExecute);
        }

        object GetAction(string actionId, WorkItem context)
        {
            object action = context.Items.Get(actionId);
            if (action != null) return action;
            Type type = FindType(actionId);
            return type == null ? null : Build(type, actionId, context);
        }

        object Build(Type type, string actionId, WorkItem context)
        {
            object action = context.Items.AddNew(type, actionId);
            PropertyInfo id = type.GetProperty("ActionId", typeof(string));
            if (id != null && id.CanWrite) id.SetValue(action, actionId, null);
            lock (sync)
            {
                if (!built.ContainsKey(actionId)) built[actionId] = new List<object>();
                built[actionId].Add(action);
            }
            return action;
        }

        Type FindType(string actionId)
        {
            lock (sync)
            {
                Type type;
                if (actionTypes.TryGetValue(actionId, out type)) return type;
                string self = typeof(ActionProviderAttribute).Assembly.GetName().Name;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!scanned.Add(assembly) || assembly.IsDynamic) continue;
                    if (assembly != typeof(ActionProviderAttribute).Assembly
                        && Array.FindIndex(assembly.GetReferencedAssemblies(), n => n.Name == self) < 0) continue;
                    foreach (Type t in TypesOf(assembly))
                    {
                        foreach (ActionProviderAttribute provider in t.GetCustomAttributes(typeof(ActionProviderAttribute), false))
                        {
                            if (!actionTypes.ContainsKey(provider.ActionId)) actionTypes[provider.ActionId] = t;
                        }
                    }
                }
                actionTypes.TryGetValue(actionId, out type);
                return type;
            }
        }

        /// <summary>The assembly's types that load (those that don't are left out).</summary>
        static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            return types.Where(t => t != null);
        }

        /// <summary>
        /// Builds, in the catalog's work item, the actions of a loaded module that hear the
        /// program's events or handle its commands, so they do so from the start, not only once
        /// they have been executed.
        /// </summary>
        void BuildListeners(Assembly module)
        {
            foreach (Type t in TypesOf(module))
            {
                ActionProviderAttribute provider = (ActionProviderAttribute)Attribute.GetCustomAttribute(t, typeof(ActionProviderAttribute), false);
                if (provider == null || provider.BuiltOnExecute || WorkItem.Items.Get(provider.ActionId) != null) continue;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.IsDefined(typeof(EventSubscriptionAttribute), true) || m.IsDefined(typeof(CommandHandlerAttribute), true))
                    {
                        Build(t, provider.ActionId, WorkItem);
                        break;
                    }
                }
            }
        }
    }
}
