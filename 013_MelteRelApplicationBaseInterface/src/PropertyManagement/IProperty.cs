namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    using System;

    /// <summary>
    /// defines a property for generalized property support
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Raised when the value of the property has changed
        /// </summary>
        event EventHandler<PropertyEventArgs> PropertyChanged;

        /// <summary>
        /// name of the property
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// value of the property
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Context for the property. Contains the domain name and execution provider
        /// </summary>
        IContext Context { get; set; }
    }
}
