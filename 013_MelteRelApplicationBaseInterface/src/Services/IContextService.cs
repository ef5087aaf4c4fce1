namespace MelteRel.ApplicationBase.Interface.Services
{
    using System;

    using MelteRel.ApplicationBase.Interface.PropertyManagement;

    /// <summary>
    /// Defines behavior of a context service.
    /// </summary>
    public interface IContextService
    {
        /// <summary>
        /// Occurs when a context is added.
        /// </summary>
        event EventHandler<ContextEventArgs> ContextAdded;
        
        /// <summary>
        /// Occurs when a context is to be removed.
        /// </summary>
        event EventHandler<ContextEventArgs> ContextRemoving;

        /// <summary>
        /// Occurs when a context is removed.
        /// </summary>
        event EventHandler<ContextEventArgs> ContextRemoved;

        /// <summary>
        /// Registers a context.
        /// </summary>
        /// <param name="context">Context to be registered.</param>
        void RegisterContext(IContext context);

        /// <summary>
        /// Un registers an already registered context.
        /// </summary>
        /// <param name="context">Context to be unregistered.</param>
        /// <returns>Gets a value indicating whether operation is successful or not.</returns>
        bool UnRegisterContext(string context);

        /// <summary>
        /// Determines if a context exists.
        /// </summary>
        /// <param name="context">Context to be checked for.</param>
        /// <returns>Gets a value indicating whether context to be checked for exists 
        /// on the context service or not.</returns>
        bool ContextExists(string context);

        /// <summary>
        /// Gets the context from the context service.
        /// </summary>
        /// <param name="contextName">Context to be retrieved.</param>
        /// <returns>Gets the context object.</returns>
        IContext GetContext(string contextName);

        /// <summary>
        /// Gets the non fdt context
        /// <remarks>
        /// This is done because as of today there is no concept of a non fdt project
        /// </remarks>
        /// </summary>
        /// <returns>Non DTM Context</returns>
        IContext GetNonFdtContext();
    }
}
