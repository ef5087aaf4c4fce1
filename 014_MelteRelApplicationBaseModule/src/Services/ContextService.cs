/*
 * Keeps a registry of IContext objects keyed by their ContextId and announces each change through
 * the CAB event broker. RegisterContext stores or replaces a context and then raises ContextAdded.
 * UnRegisterContext raises ContextRemoving while the entry is still present, removes it, then
 * raises ContextRemoved. The lookup methods read the same dictionary, and GetNonFdtContext scans
 * it for an entry whose key is not "FDT".
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;

using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Exceptions;

namespace MelteRel.ApplicationBase.Module.Services
{
    /// <summary>
    /// Encapsulates functionality required to register and unregister
    /// DeviceContext classes with the application.
    /// </summary>
    public sealed class ContextService : IContextService
    {
        /// <summary>
        /// Holds one context per ContextId; because keys are unique, registering the same id again
        /// replaces the earlier context.
        /// </summary>
        private readonly Dictionary<string, IContext> contexts;

        [InjectionConstructor]
        public ContextService()
        {
            // The 5 is only an initial capacity; the dictionary grows as more contexts are
            // registered.
            this.contexts = new Dictionary<string, IContext>(5);
        }

        /// <summary>
        /// Subscribers can listen to this event to be notified when a new
        /// context has been created.
        /// </summary>
        [EventPublication("DeviceContextAdded")]
        public event EventHandler<ContextEventArgs> ContextAdded = delegate { };

        /// <summary>
        /// Published before the context leaves the dictionary, so handlers can still find it with
        /// GetContext.
        /// </summary>
        [EventPublication("DeviceContextRemoving")]
        public event EventHandler<ContextEventArgs> ContextRemoving = delegate { };

        /// <summary>
        /// Published after removal. Like the other two events, it starts with an empty handler, so
        /// the On methods can invoke it with no subscribers without a null check.
        /// </summary>
        [EventPublication("DeviceContextRemoved")]
        public event EventHandler<ContextEventArgs> ContextRemoved = delegate { };

        #region IContextService Members

        public void RegisterContext(IContext context)
        {
            // A null context is rejected before its ContextId is read.
            if(context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            // remove the context if it has already been registered
            if (contexts.ContainsKey(context.ContextId))
            {
                this.contexts.Remove(context.ContextId);
            }

            // Add throws on a duplicate key, which is why the removal above is needed.
            // ContextAdded fires for both new and replaced contexts, and no removing events fire
            // on replacement.
            this.contexts.Add(context.ContextId, context);
            OnContextAdded(context);
        }
        public bool UnRegisterContext(string contextId)
        {
            // Null and empty ids both throw ArgumentNullException.
            if(string.IsNullOrEmpty(contextId))
            {
                throw new System.ArgumentNullException("contextId");
            }

            IContext context;
            this.contexts.TryGetValue(contextId, out context);
            // TryGetValue leaves context null when the id is absent, and that case throws
            // ContextNotRegisteredException, so a completed call only ever returns true.
            if (context == null)
            {
                throw new ContextNotRegisteredException();
            }

            // Order matters: Removing fires while the context is still registered, and Removed
            // fires after it is gone.
            OnContextRemoving(context);
            this.contexts.Remove(contextId);
            OnContextRemoved(contextId);
            return true;
        }
        public bool ContextExists(string contextId)
        {
            if (string.IsNullOrEmpty(contextId))
            {
                throw new System.ArgumentNullException("contextId");
            }

            return this.contexts.ContainsKey(contextId);
        }

        public IContext GetContext(string contextId)
        {
            if (string.IsNullOrEmpty(contextId))
            {
                throw new System.ArgumentNullException("contextId");
            }
            
            // first check if the context is in the collection of registred contexts
            if (!this.contexts.ContainsKey(contextId))
            {
                // An unknown id yields null here, whereas UnRegisterContext throws for one.
                return null;
            }

            return this.contexts[contextId];
        }

        public IContext GetNonFdtContext()
        {
            // get the last registered context that is not the FDT context
            IContext foundContext = null;

            // Each entry not keyed "FDT" overwrites foundContext, so the result is the last such
            // entry the enumeration reaches. It is null if the dictionary is empty or holds only
            // "FDT".
            foreach (KeyValuePair<string, IContext> deviceContext in this.contexts)
            {
                if (deviceContext.Key != "FDT")
                {
                    foundContext = deviceContext.Value;
                }
            }

            return foundContext;
        }

        #endregion

        #region Private Methods

        private void OnContextAdded(IContext context)
        {
            // Handlers receive a null sender and the added context inside ContextEventArgs.
            this.ContextAdded(null, new ContextEventArgs(context));
        }
        private void OnContextRemoving(IContext context)
        {
            this.ContextRemoving(null, new ContextEventArgs(context));
        }
        private void OnContextRemoved(string context)
        {
            // The args are built without a context, so ContextRemoved handlers get no reference to
            // what was removed.
            this.ContextRemoved(null, new ContextEventArgs());
        }

        #endregion
    }
}
