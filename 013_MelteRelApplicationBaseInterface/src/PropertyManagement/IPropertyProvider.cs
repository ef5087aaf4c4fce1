namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines the behaviour of property provider.
    /// </summary>
    public interface IPropertyProvider
    {
        /// <summary>
        /// Adds a new property
        /// </summary>
        /// <param name="propertyID">Name of the property to add</param>
        /// <param name="value">Initial value for the property</param>
        /// <returns>Gets a value indicating whether operation is successful or not.</returns>
        bool AddProperty(string propertyID, string value);

        /// <summary>
        /// Removes an existing property
        /// </summary>
        /// <param name="propertyID">Name of the property to remove</param>
        /// <returns>Gets a value indicating whether operation is successful or not.</returns>
        bool RemoveProperty(string propertyID);

        /// <summary>
        /// Gets the value of a property
        /// </summary>
        /// <param name="propertyID">Name of the property whose value is to be fetched</param>
        /// <returns>value of the property</returns>
        string GetProperty(string propertyID);

        /// <summary>
        /// Sets the value of a property
        /// </summary>
        /// <param name="propertyID">Name of the property whose value is to be set</param>
        /// <param name="value">Value of the property to be set</param>
        void SetProperty(string propertyID, string value);

        /// <summary>
        /// Subscribes to a property
        /// </summary>
        /// <param name="propertyID">Name of the property which is to be subscribed to</param>
        /// <returns>Gets a value indicating whether operation is successful or not.</returns>
        bool Subscribe(string propertyID);

        /// <summary>
        /// UnSubscribes to a property
        /// </summary>
        /// <param name="propertyID">Name of the property which is to be subscribed to</param>
        /// <returns>Gets a value indicating whether operation is successful or not.</returns>
        bool UnSubscribe(string propertyID);

        /// <summary>
        /// Notifies subscribers for changes in value of a property
        /// </summary>
        /// <param name="source">Name of property provider which raised this notification.</param>
        /// <param name="propertyID">Name of the property changed</param>
        /// <param name="value">Current value of the property</param>
        void NotifyChange(string source, string propertyID, string value);

        /// <summary>
        /// A method rather than a property, so callers get a list and not a live view, and should
        /// not rely on changes to it reaching the provider.
        /// </summary>
        List<IProperty> Properties();
    }
}
