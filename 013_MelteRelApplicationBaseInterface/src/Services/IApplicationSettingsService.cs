#region Using Directives
using System;
using System.Configuration;
using System.Windows.Forms;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines the behaviour of an application settings service.
    /// </summary>
    public interface IApplicationSettingsService
    {
        /// <summary>
        /// Saves the user UI settings.
        /// </summary>
        void SaveUILayout( );

        /// <summary>
        /// Load saved user UI settings
        /// </summary>
        void LoadUILayout( );

        /// <summary>
        /// Determines whether any changes should be persisted.
        /// </summary>
        /// <returns>True if changes have to be persisted, False otherwise.</returns>
        bool SaveRequired( );

        /// <summary>
        /// Adds an entry for persistence as a UI setting on close.
        /// </summary>
        /// <param name="ctrl">Control to be persisted.</param>
        /// <param name="key">Identifier to be used.</param>
        /// <returns>Operations status.</returns>
        bool AddPersistentEntry(Control ctrl, string key);

        /// <summary>
        /// Adds a persistent entry for application data.
        /// </summary>
        /// <param name="key">Key to identify the data.</param>
        /// <param name="data">Data to be persisted.</param>
        /// <returns>Operation status.</returns>
        /// <remarks>
        /// This function to be used sparingly to ensure persistence
        /// only for necessary data.
        /// </remarks>
        bool AddInformation(string key, string data);

        /// <summary>
        /// Get a persistent information.
        /// </summary>
        /// <typeparam name="T">Type of the information to get.</typeparam>
        /// <param name="key">Key which identifies the information.</param>
        /// <returns>Value as the type supplied of given key.</returns>
        T GetInformation<T>(string key);

        /// <summary>
        /// Determines if an entry exists for the given key.
        /// </summary>
        /// <param name="key">Key to test for.</param>
        /// <returns>True if entry exists, False otherwise.</returns>
        bool ConsistsInformation(string key);

        /// <summary>
        /// Adds a settings store, from System.Configuration, that the service persists along with
        /// the UI layout.
        /// </summary>
        void AddProvider(SettingsBase settings);
    }
}
