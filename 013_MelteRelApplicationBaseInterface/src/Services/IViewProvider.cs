namespace MelteRel.ApplicationBase.Interface.Services
{
    using System;
    /// <summary>
    /// Defines the behaviour of a view provider
    /// </summary>
    public interface IViewProvider
    {
        /// <summary>
        /// Gets the view for the given name
        /// </summary>
        /// <param name="viewName">Name of the view to get</param>
        /// <returns>The requested view</returns>
        Type GetView(string viewName);

        /// <summary>
        /// Check if the view exists on the provider
        /// </summary>
        /// <param name="viewName">Name of the view to check</param>
        /// <returns>true or false if it exists or not</returns>
        bool Exists(string viewName);

        /// <summary>
        /// Register a View with the ViewProvider
        /// </summary>
        /// <typeparam name="T">The Type to register</typeparam>
        /// <param name="viewName">The name to register it as</param>
        void RegisterView<T>(string viewName);
    }

    /// <summary>
    /// Service to manage multiple ViewProviders
    /// </summary>
    public interface IViewProviderService : IViewProvider
    {
        /// <summary>
        /// Register a view provider with the service
        /// </summary>
        /// <param name="provider">The view provider to register</param>
        /// <returns>success or failure</returns>
        bool RegisterProvider(IViewProvider provider);
    }
}
