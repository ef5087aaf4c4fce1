namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using OEMFDTContainer.Runtime;

    #endregion
    /// <summary>
    /// Contains data necessary for a context to be registered on the context service
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Stores the Context name.Used to identify a context
        /// </summary>
        string ContextId { get; }

        /// <summary>
        /// Stores the child contexts
        /// </summary>
        Dictionary<string, IContext> ChildContexts { get; }

        /// <summary>
        /// Returns an object registered for type T through RegisterProxy.
        /// </summary>
        object GetImplementationProxy<T>();
        
        /// <summary>
        /// Registers obj under registerAs, so that GetImplementationProxy can find it later.
        /// </summary>
        void RegisterProxy(Type registerAs, object obj);

        /// <summary>
        /// Gives access to the properties held by this context.
        /// </summary>
        IPropertyProvider GetPropertyProvider();

    }
}
