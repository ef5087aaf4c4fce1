// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the WorkItem tree (services, items, smart parts, workspaces, child work items, commands,
// event topics, UI extension sites, state) and the object building it does (ObjectBuilder-like).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    public enum WorkItemStatus { Inactive, Active, Terminated }

    /// <summary>A node of the application's container tree.</summary>
    public class WorkItem : IDisposable
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly ConditionalWeakTable<object, WorkItem> owners = new ConditionalWeakTable<object, WorkItem>();

        readonly Dictionary<string, object> itemStore = new Dictionary<string, object>();
        readonly Dictionary<string, object> workspaceStore = new Dictionary<string, object>();
        readonly Dictionary<string, object> workItemStore = new Dictionary<string, object>();
        readonly HashSet<object> builtUp = new HashSet<object>(ReferenceComparer.Instance);
        readonly List<object> created = new List<object>();
        readonly List<Action> unwire = new List<Action>();
        readonly Dictionary<object, List<Action>> unwireByObject = new Dictionary<object, List<Action>>(ReferenceComparer.Instance);
        ManagedObjectCollection<Command> commands;
        ManagedObjectCollection<EventTopic> eventTopics;
        WorkItem parent;
        WorkItem activeChild;

        public WorkItem()
        {
            Services = new ServiceCollection(this);
            Items = new ManagedObjectCollection<object>(this, itemStore, null);
            // SmartParts uses the same store as Items and has no filter, so it holds and lists
            // every item, and adding to either one adds to both; in CAB, SmartParts shows only the
            // items whose type carries [SmartPart].
            SmartParts = new ManagedObjectCollection<object>(this, itemStore, null);
            // Workspaces are looked up in the parent work items too, as CAB does (a child work
            // item shows its views in the shell's workspaces).
            Workspaces = new ManagedObjectCollection<IWorkspace>(this, workspaceStore, null, id => parent == null ? null : parent.Workspaces[id]);
            WorkItems = new ManagedObjectCollection<WorkItem>(this, workItemStore, null);
            UIExtensionSites = new UIExtensionSiteCollection(this);
            State = new State();
        }

        public string ID { get; private set; }
        public WorkItemStatus Status { get; private set; }
        public WorkItem Parent { get { return parent; } }
        public WorkItem RootWorkItem { get { return parent == null ? this : parent.RootWorkItem; } }
        public ServiceCollection Services { get; }
        public ManagedObjectCollection<object> Items { get; }
        public ManagedObjectCollection<object> SmartParts { get; }
        public ManagedObjectCollection<IWorkspace> Workspaces { get; }
        public ManagedObjectCollection<WorkItem> WorkItems { get; }
        public UIExtensionSiteCollection UIExtensionSites { get; }
        public State State { get; }

        /// <summary>Commands by name, shared by the whole tree and created on first use.</summary>
        public ManagedObjectCollection<Command> Commands
        {
            get
            {
                WorkItem root = RootWorkItem;
                return root.commands ?? (root.commands = new ManagedObjectCollection<Command>(root, new Dictionary<string, object>(), id => new Command(id)));
            }
        }

        /// <summary>Event topics by name, shared by the whole tree and created on first use.</summary>
        public ManagedObjectCollection<EventTopic> EventTopics
        {
            get
            {
                WorkItem root = RootWorkItem;
                return root.eventTopics ?? (root.eventTopics = new ManagedObjectCollection<EventTopic>(root, new Dictionary<string, object>(), id => new EventTopic(id)));
            }
        }

        public event EventHandler Activated;
        public event EventHandler Deactivated;
        public event EventHandler Terminating;
        public event EventHandler RunStarted;

        public void Run() { OnRunStarted(); }

        protected virtual void OnRunStarted() { RunStarted?.Invoke(this, EventArgs.Empty); }

        /// <summary>Called once the work item is built and placed in the tree.</summary>
        protected virtual void OnBuiltUp(string id) { }

        /// <summary>Makes this work item the active one among its siblings (the previous one is deactivated).</summary>
        public void Activate()
        {
            if (Status == WorkItemStatus.Active) return;
            if (parent != null)
            {
                if (parent.activeChild != null && parent.activeChild != this) parent.activeChild.Deactivate();
                parent.activeChild = this;
                parent.Activate();
            }
            Status = WorkItemStatus.Active;
            Activated?.Invoke(this, EventArgs.Empty);
        }

        public void Deactivate()
        {
            if (Status != WorkItemStatus.Active) return;
            Status = WorkItemStatus.Inactive;
            if (parent != null && parent.activeChild == this) parent.activeChild = null;
            Deactivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Ends the work item: children first, then its wiring and the objects it built.</summary>
        public void Terminate()
        {
            if (Status == WorkItemStatus.Terminated) return;
            Terminating?.Invoke(this, EventArgs.Empty);
            foreach (object child in new List<object>(workItemStore.Values)) ((WorkItem)child).Terminate();
            Deactivate();
            foreach (Action a in unwire) a();
            unwire.Clear();
            unwireByObject.Clear();
            object[] built = created.ToArray();
            created.Clear();
            foreach (object o in built)
            {
                IDisposable d = o as IDisposable;
                if (d != null && !(o is WorkItem)) d.Dispose();
            }
            itemStore.Clear();
            if (parent != null)
            {
                parent.workItemStore.Remove(ID);
                if (parent.activeChild == this) parent.activeChild = null;
            }
            Status = WorkItemStatus.Terminated;
        }

        public void Dispose() { Terminate(); }

        /// <summary>The work item an object was added to, if any.</summary>
        internal static WorkItem OwnerOf(object item)
        {
            WorkItem wi;
            return item != null && owners.TryGetValue(item, out wi) ? wi : null;
        }

        #region building

        /// <summary>Creates an object: constructor injection, then <see cref="BuildUp"/>.</summary>
        internal object BuildNew(Type type)
        {
            ConstructorInfo ctor = null;
            foreach (ConstructorInfo c in type.GetConstructors())
                if (c.IsDefined(typeof(InjectionConstructorAttribute), true)) ctor = c;
            if (ctor == null)
            {
                ConstructorInfo[] all = type.GetConstructors();
                ctor = all.Length == 1 ? all[0] : type.GetConstructor(Type.EmptyTypes);
            }
            if (ctor == null) throw new InvalidOperationException("No constructor to build " + type.FullName);
            ParameterInfo[] ps = ctor.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = Resolve(ps[i].ParameterType, ps[i].Name,
                    (ServiceDependencyAttribute)Attribute.GetCustomAttribute(ps[i], typeof(ServiceDependencyAttribute)),
                    Attribute.IsDefined(ps[i], typeof(CreateNewAttribute)));
            object obj;
            try { obj = ctor.Invoke(args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            created.Add(obj);
            return obj;
        }

        object Resolve(Type wanted, string member, ServiceDependencyAttribute sd, bool createNew)
        {
            if (createNew) return Items.AddNew(wanted);
            if (typeof(WorkItem).IsAssignableFrom(wanted) && (sd == null || sd.Type == null))
            {
                for (WorkItem w = this; w != null; w = w.parent)
                    if (wanted.IsInstanceOfType(w)) return w;
            }
            Type serviceType = sd != null && sd.Type != null ? sd.Type : wanted;
            object service = Services.Get(serviceType);
            if (service == null && sd != null && sd.Required)
                throw new ServiceMissingException(serviceType, member);
            return service;
        }

        /// <summary>Injects [ServiceDependency]/[CreateNew] properties and wires publications,
        /// subscriptions and command handlers of an object (once per object and work item).</summary>
        internal void BuildUp(object obj)
        {
            if (obj == null || !builtUp.Add(obj)) return;
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                ServiceDependencyAttribute sd = (ServiceDependencyAttribute)Attribute.GetCustomAttribute(p, typeof(ServiceDependencyAttribute), true);
                bool createNew = Attribute.IsDefined(p, typeof(CreateNewAttribute), true);
                if (sd == null && !createNew) continue;
                object value = Resolve(p.PropertyType, p.Name, sd, createNew);
                if (value != null) p.SetValue(obj, value, null);
            }
            List<Action> undo = new List<Action>();
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (EventInfo ev in t.GetEvents(Declared))
                    foreach (EventPublicationAttribute a in ev.GetCustomAttributes(typeof(EventPublicationAttribute), true))
                        undo.Add(EventTopics[a.Topic].AddPublication(obj, ev, this, a.Scope));
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    foreach (EventSubscriptionAttribute a in m.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                        undo.Add(EventTopics[a.Topic].AddSubscription(obj, m, this, a.Thread));
                    foreach (CommandHandlerAttribute a in m.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                    {
                        Command cmd = Commands[a.CommandName];
                        EventHandler h = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), obj, m);
                        cmd.ExecuteAction += h;
                        undo.Add(() => cmd.ExecuteAction -= h);
                    }
                }
            }
            unwire.AddRange(undo);
            unwireByObject[obj] = undo;
        }

        /// <summary>Places an object in this work item: builds it up, looks into controls for
        /// workspaces and smart parts, and forgets a control when it is disposed.</summary>
        internal void Register(object obj, string id)
        {
            owners.Remove(obj);
            owners.Add(obj, this);
            WorkItem child = obj as WorkItem;
            if (child != null)
            {
                child.parent = this;
                child.ID = id;
                child.BuildUp(child);
                child.OnBuiltUp(id);
                return;
            }
            BuildUp(obj);
            Control control = obj as Control;
            if (control != null)
            {
                foreach (Control c in control.Controls) RegisterChildControl(c);
                control.Disposed += (s, e) => { if (itemStore.ContainsKey(id) && itemStore[id] == obj) Items.Remove(obj); };
            }
            IWorkspace ws = obj as IWorkspace;
            if (ws != null && obj is Control && !string.IsNullOrEmpty(((Control)obj).Name) && !Workspaces.Contains(((Control)obj).Name))
                Workspaces.Add(ws, ((Control)obj).Name);
        }

        void RegisterChildControl(Control c)
        {
            if (c is IWorkspace && !string.IsNullOrEmpty(c.Name) && !Workspaces.Contains(c.Name))
                Workspaces.Add((IWorkspace)c, c.Name);
            if (c.GetType().IsDefined(typeof(SmartPartAttribute), true))
            {
                if (!Items.ContainsObject(c)) Items.Add(c, string.IsNullOrEmpty(c.Name) ? null : c.Name);
                return;
            }
            foreach (Control inner in c.Controls) RegisterChildControl(inner);
        }

        /// <summary>Undoes the wiring made for an object when it leaves the work item.</summary>
        internal void Unregister(object obj)
        {
            List<Action> undo;
            if (unwireByObject.TryGetValue(obj, out undo))
            {
                foreach (Action a in undo) { a(); unwire.Remove(a); }
                unwireByObject.Remove(obj);
            }
            builtUp.Remove(obj);
            created.Remove(obj);
            WorkItem owner;
            if (owners.TryGetValue(obj, out owner) && owner == this) owners.Remove(obj);
            WorkItem child = obj as WorkItem;
            if (child != null && child.Status != WorkItemStatus.Terminated) child.Terminate();
        }

        #endregion
    }

    sealed class ReferenceComparer : IEqualityComparer<object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();
        public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
        public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
    }

    /// <summary>Services of a work item; lookups go on to the parent work items.</summary>
    public class ServiceCollection
    {
        readonly WorkItem owner;
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        readonly Dictionary<Type, Type> onDemand = new Dictionary<Type, Type>();

        internal ServiceCollection(WorkItem owner) { this.owner = owner; }

        public void Add<TService>(TService serviceInstance) { Add(typeof(TService), serviceInstance); }

        public void Add(Type serviceType, object serviceInstance)
        {
            if (serviceType == null) throw new ArgumentNullException("serviceType");
            if (serviceInstance == null) throw new ArgumentNullException("serviceInstance");
            if (services.ContainsKey(serviceType) || onDemand.ContainsKey(serviceType))
                throw new ArgumentException("A service of type " + serviceType.FullName + " is already registered.");
            services[serviceType] = serviceInstance;
            owner.BuildUp(serviceInstance);
        }

        public TService AddNew<TService>() { return (TService)AddNew(typeof(TService), typeof(TService)); }

        public TService AddNew<TService, TRegisterAs>() where TService : TRegisterAs
        {
            return (TService)AddNew(typeof(TService), typeof(TRegisterAs));
        }

        public object AddNew(Type serviceType) { return AddNew(serviceType, serviceType); }

        public object AddNew(Type serviceType, Type registerAs)
        {
            object instance = owner.BuildNew(serviceType);
            Add(registerAs, instance);
            return instance;
        }

        public void AddOnDemand<TService>() { AddOnDemand(typeof(TService), typeof(TService)); }

        public void AddOnDemand<TService, TRegisterAs>() { AddOnDemand(typeof(TService), typeof(TRegisterAs)); }

        /// <summary>The service is built the first time it is asked for.</summary>
        public void AddOnDemand(Type serviceType, Type registerAs)
        {
            if (services.ContainsKey(registerAs) || onDemand.ContainsKey(registerAs))
                throw new ArgumentException("A service of type " + registerAs.FullName + " is already registered.");
            onDemand[registerAs] = serviceType;
        }

        public TService Get<TService>() { return (TService)Get(typeof(TService), false); }

        public TService Get<TService>(bool ensureExists) { return (TService)Get(typeof(TService), ensureExists); }

        public object Get(Type serviceType) { return Get(serviceType, false); }

        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem w = owner; w != null; w = w.Parent)
            {
                object s = w.Services.GetLocal(serviceType);
                if (s != null) return s;
            }
            if (ensureExists) throw new ServiceMissingException(serviceType, null);
            return null;
        }

        object GetLocal(Type serviceType)
        {
            object s;
            if (services.TryGetValue(serviceType, out s)) return s;
            Type build;
            if (!onDemand.TryGetValue(serviceType, out build)) return null;
            onDemand.Remove(serviceType);
            s = owner.BuildNew(build);
            services[serviceType] = s;
            owner.BuildUp(s);
            return s;
        }

        public bool Contains<TService>() { return Contains(typeof(TService)); }

        public bool Contains(Type serviceType)
        {
            for (WorkItem w = owner; w != null; w = w.Parent)
                if (w.Services.ContainsLocal(serviceType)) return true;
            return false;
        }

        public bool ContainsLocal(Type serviceType) { return services.ContainsKey(serviceType) || onDemand.ContainsKey(serviceType); }

        public void Remove<TService>() { Remove(typeof(TService)); }

        public void Remove(Type serviceType)
        {
            object s;
            if (services.TryGetValue(serviceType, out s))
            {
                services.Remove(serviceType);
                if (!services.ContainsValue(s)) owner.Unregister(s);
            }
            onDemand.Remove(serviceType);
        }
    }

    /// <summary>A service that was asked for with Required = true (or ensureExists) is not registered.</summary>
    public class ServiceMissingException : Exception
    {
        public ServiceMissingException(Type serviceType, string member)
            : base("Service " + serviceType.FullName + " is not available" + (member == null ? "." : " for " + member + ".")) { }
    }

    /// <summary>Named values kept by a work item.</summary>
    [Serializable]
    public class State
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string key]
        {
            get { object v; return values.TryGetValue(key, out v) ? v : null; }
            set { values[key] = value; HasChanges = true; }
        }

        public bool HasChanges { get; set; }
        public ICollection<string> Keys { get { return values.Keys; } }
        public bool Contains(string key) { return values.ContainsKey(key); }
        public void Remove(string key) { values.Remove(key); HasChanges = true; }
    }
}

namespace Microsoft.Practices.CompositeUI.Collections
{
    /// <summary>Items of a work item by id. Adding builds the object up in the work item.</summary>
    public class ManagedObjectCollection<TItem> : IEnumerable<KeyValuePair<string, TItem>>
    {
        readonly WorkItem owner;
        readonly Dictionary<string, object> store;
        readonly Func<string, TItem> createOnDemand;
        readonly Func<string, TItem> parentLookup;

        internal ManagedObjectCollection(WorkItem owner, Dictionary<string, object> store, Func<string, TItem> createOnDemand, Func<string, TItem> parentLookup = null)
        {
            this.owner = owner;
            this.store = store;
            this.createOnDemand = createOnDemand;
            this.parentLookup = parentLookup;
        }

        public int Count { get { return store.Count; } }

        /// <summary>The item with this id (commands and event topics are created when missing).</summary>
        public TItem this[string id]
        {
            get
            {
                object o;
                if (store.TryGetValue(id, out o)) return (TItem)o;
                if (createOnDemand == null) return parentLookup == null ? default(TItem) : parentLookup(id);
                TItem item = createOnDemand(id);
                store[id] = item;
                return item;
            }
        }

        public void Add(TItem item) { Add(item, null); }

        public void Add(TItem item, string id)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString();
            if (store.ContainsKey(id)) throw new ArgumentException("An item with id '" + id + "' already exists.");
            store[id] = item;
            if (createOnDemand == null) owner.Register(item, id);
        }

        public TTypeToBuild AddNew<TTypeToBuild>() where TTypeToBuild : TItem { return (TTypeToBuild)AddNew(typeof(TTypeToBuild), null); }

        public TTypeToBuild AddNew<TTypeToBuild>(string id) where TTypeToBuild : TItem { return (TTypeToBuild)AddNew(typeof(TTypeToBuild), id); }

        public TItem AddNew(Type typeToBuild) { return AddNew(typeToBuild, null); }

        public TItem AddNew(Type typeToBuild, string id)
        {
            if (!string.IsNullOrEmpty(id) && store.ContainsKey(id)) throw new ArgumentException("An item with id '" + id + "' already exists.");
            TItem item = (TItem)owner.BuildNew(typeToBuild);
            Add(item, id);
            return item;
        }

        public TItem Get(string id) { object o; return id != null && store.TryGetValue(id, out o) && o is TItem ? (TItem)o : default(TItem); }

        public TTypeToGet Get<TTypeToGet>(string id) where TTypeToGet : TItem
        {
            object o;
            return id != null && store.TryGetValue(id, out o) && o is TTypeToGet ? (TTypeToGet)o : default(TTypeToGet);
        }

        public bool Contains(string id) { return id != null && store.ContainsKey(id); }

        public bool Contains(object item) { return item is string ? Contains((string)item) : ContainsObject(item); }

        public bool ContainsObject(object item) { return IdOf(item) != null; }

        public void Remove(TItem item)
        {
            string id = IdOf(item);
            if (id == null) return;
            store.Remove(id);
            if (createOnDemand == null) owner.Unregister(item);
        }

        public ICollection<TSearchType> FindByType<TSearchType>()
        {
            List<TSearchType> found = new List<TSearchType>();
            foreach (object o in store.Values) if (o is TSearchType) found.Add((TSearchType)o);
            return found;
        }

        public ICollection<TItem> FindByType(Type searchType)
        {
            List<TItem> found = new List<TItem>();
            foreach (object o in store.Values) if (searchType.IsInstanceOfType(o)) found.Add((TItem)o);
            return found;
        }

        public void Clear()
        {
            foreach (object o in new List<object>(store.Values)) Remove((TItem)o);
        }

        string IdOf(object item)
        {
            foreach (KeyValuePair<string, object> kv in store) if (ReferenceEquals(kv.Value, item)) return kv.Key;
            return null;
        }

        public IEnumerator<KeyValuePair<string, TItem>> GetEnumerator()
        {
            foreach (KeyValuePair<string, object> kv in new List<KeyValuePair<string, object>>(store))
                if (kv.Value is TItem) yield return new KeyValuePair<string, TItem>(kv.Key, (TItem)kv.Value);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
