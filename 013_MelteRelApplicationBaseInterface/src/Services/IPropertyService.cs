namespace MelteRel.ApplicationBase.Interface.Services
{
    #region Using Directives
    using MelteRel.ApplicationBase.Interface.PropertyManagement;

    #endregion

    /// <summary>
    /// Defines behvaior of a property service.
    /// </summary>
    public interface IPropertyService
    {
        /// <summary>
        /// Gets a value indicating whether there is any changes to be saved or not.
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Registers a property to be subscribed for notification from an execution provider.
        /// </summary>
        /// <param name="subscriberDomain">Subscriber of the property, Identification of the caller.</param>
        /// <param name="publisherDomain">Publisher of the property, Identification of the property provider.</param>
        /// <param name="propertyName">Name of property to be subscribed for notification.</param>
        /// <returns>Operation status</returns>
        int RegisterCallback(
            string subscriberDomain, string publisherDomain, string propertyName);

        /// <summary>
        /// Un registers a property.
        /// </summary>
        /// <param name="subscriberDomain">Subscriber of the property, Identification of the caller.</param>
        /// <param name="propertyName">Name of the property to be unregistered from subscription.</param>
        /// <returns>Operation status</returns>
        int UnRegisterCallback(
            string subscriberDomain, string propertyName);
        
        /// <summary>
        /// Un registers a property.
        /// </summary>
        /// <param name="subscriberDomain">Subscriber of the property, Identification of the caller.</param>
        /// <param name="publisherDomain">Publisher of the property, Identification of the property provider.</param>
        /// <param name="propertyName">Name of the property to be unregistered from subscription.</param>
        /// <returns>Operation status</returns>
        int UnRegisterCallback(
            string subscriberDomain, string publisherDomain,
            string propertyName);

        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <param name="targetDomain">Domain where property is supposed to be stored.</param>
        /// <param name="property">Name of the property whose value is to be fetched.</param>
        /// <returns>Value of the property.</returns>
        string GetProperty(string targetDomain, string property);

        /// <summary>
        /// Notifies a changed value for a property.
        /// </summary>
        /// <param name="publisherDomain">Identification of the property provider.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">Current value of the property.</param>
        void NotifyChange(string publisherDomain, 
            string propertyName, string value);
    }
}
