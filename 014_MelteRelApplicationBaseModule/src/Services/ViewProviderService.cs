namespace MelteRel.ApplicationBase.Module.Services
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.UIElements;

    using MelteRel.ApplicationBase.Interface.Services;

    /// <summary>
    /// Summary description for ViewProviderService.
    /// </summary>
    [Service(typeof(IViewProviderService))]
    public class ViewProviderService : IViewProviderService, IViewProvider
    {
        /// <summary>
        /// Providers are searched in registration order, so the first provider that reports a view
        /// name wins.
        /// </summary>
        private readonly List<IViewProvider> viewProviders = new List<IViewProvider>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewProviderService"/> class.
        /// </summary>
        public ViewProviderService()
        {
        }

        #region IViewProviderService Members
        /// <summary>
        /// Gets the type of the View by passing the name.
        /// </summary>
        /// <param name="viewName">View Name.</param>
        /// <returns></returns>
        public Type GetView(string viewName)
        {
            foreach (IViewProvider viewProvider in this.viewProviders)
            {
                if (viewProvider.Exists(viewName))
                {
                    return viewProvider.GetView(viewName);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified view name exists.
        /// </summary>
        /// <param name="viewName">Name of the view.</param>
        /// <returns></returns>
        public bool Exists(string viewName)
        {
            foreach (IViewProvider viewProvider in this.viewProviders)
            {
                if (viewProvider.Exists(viewName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs to be inherited. Reserved for Future use.
        /// </summary>
        /// <typeparam name="T">Any generic Type</typeparam>
        /// <param name="viewName">View Name</param>
        public void RegisterView<T>(string viewName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Registers the provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <returns></returns>
        public bool RegisterProvider(IViewProvider provider)
        {
            // Registering the same provider twice throws instead of adding a second entry.
            if (this.viewProviders.Contains(provider))
            {
                throw new Exception("Provider Allready Registered");
            }

            this.viewProviders.Add(provider);
            return true;
        }

        #endregion
    }
}
