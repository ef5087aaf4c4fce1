/*
 * Keeps properties of a context in memory and forwards changes to subscribers. PropertyProvider
 * maps each property id to one Property and keeps a separate set of subscribed ids. SetProperty
 * adds or updates a value and, for a subscribed id, reports the change to PropertyService under
 * the context's id, or "FDT" when there is no context. NotifyChange is the inbound path: it stores
 * a value that another context reports and raises the global InformationChanged event.
 * ContextProvider sets itself as the context of a PropertyProvider it wraps, so only properties
 * added after it is constructed carry that context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;

namespace MelteRel.ApplicationBase.Common.PropertyManagement
{
    /// <summary>
    /// Properties of a context held by the program itself (the local "FDT" context that DTMs and
    /// actions exchange settings through, e.g. "ImportExportFormat"). A change of a subscribed
    /// property is reported to the property service, which hands it to the subscribers.
    /// </summary>
    public class PropertyProvider : IPropertyProvider
    {
        /// <summary>
        /// Ids are compared case-sensitively, and each id holds one Property; a null id makes the
        /// dictionary throw.
        /// </summary>
        private readonly Dictionary<string, Property> properties = new Dictionary<string, Property>();
        /// <summary>
        /// Independent of the property map: an id can be subscribed before its property exists.
        /// </summary>
        private readonly HashSet<string> subscribed = new HashSet<string>();

        [ServiceDependency]
        public IPropertyService PropertyService { get; set; }

        /// <summary>The context holding these properties (set by ContextProvider).</summary>
        public IContext Context { get; set; }

        /// <summary>
        /// A duplicate id returns false and keeps the old value. The new Property takes the Context
        /// current at the time it is added.
        /// </summary>
        public bool AddProperty(string propertyID, string value)
        {
            if (properties.ContainsKey(propertyID)) return false;
            properties.Add(propertyID, new Property { Name = propertyID, Value = value, Context = Context });
            return true;
        }

        /// <summary>
        /// The subscription is dropped too, so a property that is added again is not reported until
        /// it is subscribed again.
        /// </summary>
        public bool RemoveProperty(string propertyID)
        {
            subscribed.Remove(propertyID);
            return properties.Remove(propertyID);
        }

        /// <summary>
        /// An unknown id gives an empty string, the same as a property whose value is empty.
        /// </summary>
        public string GetProperty(string propertyID)
        {
            Property property;
            return properties.TryGetValue(propertyID, out property) ? property.Value : string.Empty;
        }

        /// <summary>
        /// For example, the first SetProperty("ImportExportFormat", "X") adds the property and
        /// notifies if it is subscribed. Repeating "X" returns at the equality check without
        /// notifying, and "Y" updates the value and notifies.
        /// </summary>
        public void SetProperty(string propertyID, string value)
        {
            if (!AddProperty(propertyID, value))
            {
                if (properties[propertyID].Value == value) return;
                properties[propertyID].Value = value;
            }
            // Changes to ids that are not subscribed stay local; with no PropertyService injected,
            // nothing is reported.
            if (subscribed.Contains(propertyID) && PropertyService != null)
                PropertyService.NotifyChange(Context != null ? Context.ContextId : "FDT", propertyID, value);
        }

        public bool Subscribe(string propertyID)
        {
            subscribed.Add(propertyID);
            return true;
        }

        public bool UnSubscribe(string propertyID)
        {
            return subscribed.Remove(propertyID);
        }

        /// <summary>A property of another context changed, sent by that context (its id as sender).</summary>
        [EventPublication("InformationChanged", PublicationScope.Global)]
        public event EventHandler<MelteRel.Infrastructure.Interface.EventArgs<KeyValuePair<string, string>>> InformationChanged;

        /// <summary>A property of another context this one subscribed to has changed: keep its value and tell the program.</summary>
        public void NotifyChange(string source, string propertyID, string value)
        {
            // Unlike SetProperty, this stores the value and raises the event even when the value
            // is unchanged, and never calls PropertyService, so an incoming change is not sent
            // back out.
            if (!AddProperty(propertyID, value)) properties[propertyID].Value = value;
            var handler = InformationChanged;
            if (handler != null)
                handler(source, new MelteRel.Infrastructure.Interface.EventArgs<KeyValuePair<string, string>>(new KeyValuePair<string, string>(propertyID, value)));
        }

        /// <summary>
        /// A new list each call: later adds and removals do not change it, though its items are the
        /// live Property objects.
        /// </summary>
        public List<IProperty> Properties()
        {
            return properties.Values.Cast<IProperty>().ToList();
        }

        private class Property : IProperty
        {
            private string value;
            public event EventHandler<PropertyEventArgs> PropertyChanged;
            public string Name { get; set; }
            public IContext Context { get; set; }

            public string Value
            {
                get { return value; }
                set
                {
                    string old = this.value;
                    this.value = value;
                    // Old and new values are compared by string value, and the old value is passed
                    // in the event arguments.
                    if (PropertyChanged != null && old != value) PropertyChanged(this, new PropertyEventArgs(this, old));
                }
            }
        }
    }

    /// <summary>A context of the program itself, answering for its properties through a PropertyProvider.</summary>
    public class ContextProvider : IContext
    {
        private readonly IPropertyProvider propertyProvider;
        /// <summary>
        /// One proxy per registered type; RegisterProxy overwrites any earlier one.
        /// </summary>
        private readonly Dictionary<Type, object> proxies = new Dictionary<Type, object>();
        private readonly Dictionary<string, IContext> childContexts = new Dictionary<string, IContext>();

        public ContextProvider(IPropertyProvider propertyProvider)
        {
            this.propertyProvider = propertyProvider;
            PropertyProvider own = propertyProvider as PropertyProvider;
            // Providers of other types are held without being linked back to this context.
            if (own != null) own.Context = this;
        }

        public string ContextId { get; set; }

        public Dictionary<string, IContext> ChildContexts
        {
            // The live dictionary, so callers add and remove child contexts directly.
            get { return childContexts; }
        }

        /// <summary>
        /// T is used only as the lookup key; null when nothing was registered for it.
        /// </summary>
        public object GetImplementationProxy<T>()
        {
            object proxy;
            return proxies.TryGetValue(typeof(T), out proxy) ? proxy : null;
        }

        public void RegisterProxy(Type registerAs, object obj)
        {
            proxies[registerAs] = obj;
        }

        public IPropertyProvider GetPropertyProvider()
        {
            return propertyProvider;
        }
    }
}
