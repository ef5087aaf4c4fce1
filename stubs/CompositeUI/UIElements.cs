// Stand-in for the Composite UI Application Block, written from this repository's callers:
// UI extension sites (named places such as menus and tool strips that items are added to) and
// the adapters that put items into the real UI element.
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI.WinForms;

namespace Microsoft.Practices.CompositeUI.UIElements
{
    public interface IUIElementAdapter
    {
        object Add(object uiElement);
        void Remove(object uiElement);
    }

    /// <summary>Typed adapter base.</summary>
    public abstract class UIElementAdapter<TUIElement> : IUIElementAdapter
    {
        public object Add(object uiElement) { return Add((TUIElement)uiElement); }
        public void Remove(object uiElement) { Remove((TUIElement)uiElement); }
        protected abstract TUIElement Add(TUIElement uiElement);
        protected abstract void Remove(TUIElement uiElement);
    }

    public interface IUIElementAdapterFactory
    {
        bool Supports(object uiElement);
        IUIElementAdapter GetAdapter(object uiElement);
    }

    public interface IUIElementAdapterFactoryCatalog
    {
        IList<IUIElementAdapterFactory> Factories { get; }
        IUIElementAdapterFactory GetFactory(object element);
        void RegisterFactory(IUIElementAdapterFactory factory);
    }

    /// <summary>Factories tried newest first; the Windows Forms tool strip factory is always there.</summary>
    public class UIElementAdapterFactoryCatalog : IUIElementAdapterFactoryCatalog
    {
        readonly List<IUIElementAdapterFactory> factories = new List<IUIElementAdapterFactory> { new ToolStripUIAdapterFactory() };

        public IList<IUIElementAdapterFactory> Factories { get { return factories.AsReadOnly(); } }

        public IUIElementAdapterFactory GetFactory(object element)
        {
            for (int i = factories.Count - 1; i >= 0; i--) if (factories[i].Supports(element)) return factories[i];
            throw new ArgumentException("No UI element adapter factory supports " + (element == null ? "null" : element.GetType().FullName));
        }

        public void RegisterFactory(IUIElementAdapterFactory factory) { factories.Add(factory); }
    }

    /// <summary>A named place items are added to.</summary>
    public class UIExtensionSite : IEnumerable<object>
    {
        readonly IUIElementAdapter adapter;
        readonly List<object> items = new List<object>();

        public UIExtensionSite(IUIElementAdapter adapter) { this.adapter = adapter; }

        public int Count { get { return items.Count; } }

        public TElement Add<TElement>(TElement uiElement)
        {
            TElement added = (TElement)adapter.Add(uiElement);
            items.Add(added);
            return added;
        }

        public bool Contains(object uiElement) { return items.Contains(uiElement); }

        public void Remove(object uiElement)
        {
            if (!items.Remove(uiElement)) return;
            adapter.Remove(uiElement);
        }

        public void Clear() { foreach (object o in items.ToArray()) Remove(o); }

        public IEnumerator<object> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The sites of a work item; names registered in parent work items are seen too.</summary>
    public class UIExtensionSiteCollection : IEnumerable<string>
    {
        readonly WorkItem owner;
        readonly Dictionary<string, UIExtensionSite> sites = new Dictionary<string, UIExtensionSite>();

        internal UIExtensionSiteCollection(WorkItem owner) { this.owner = owner; }

        public UIExtensionSite this[string siteName]
        {
            get
            {
                for (WorkItem w = owner; w != null; w = w.Parent)
                {
                    UIExtensionSite s;
                    if (w.UIExtensionSites.sites.TryGetValue(siteName, out s)) return s;
                }
                throw new KeyNotFoundException("No UI extension site named '" + siteName + "'.");
            }
        }

        public int Count { get { return sites.Count; } }

        public bool Contains(string siteName)
        {
            for (WorkItem w = owner; w != null; w = w.Parent)
                if (w.UIExtensionSites.sites.ContainsKey(siteName)) return true;
            return false;
        }

        /// <summary>Registers a UI element (tool strip, menu strip, drop-down item, item collection) under a name.</summary>
        public void RegisterSite(string siteName, object uiElement)
        {
            IUIElementAdapter adapter = uiElement as IUIElementAdapter;
            if (adapter == null)
            {
                IUIElementAdapterFactoryCatalog catalog = owner.Services.Get<IUIElementAdapterFactoryCatalog>() ?? new UIElementAdapterFactoryCatalog();
                adapter = catalog.GetFactory(uiElement).GetAdapter(uiElement);
            }
            RegisterSite(siteName, adapter);
        }

        public void RegisterSite(string siteName, IUIElementAdapter adapter)
        {
            if (sites.ContainsKey(siteName)) throw new ArgumentException("UI extension site '" + siteName + "' is already registered.");
            sites[siteName] = new UIExtensionSite(adapter);
        }

        public void UnregisterSite(string siteName) { sites.Remove(siteName); }

        public IEnumerator<string> GetEnumerator() { return sites.Keys.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
