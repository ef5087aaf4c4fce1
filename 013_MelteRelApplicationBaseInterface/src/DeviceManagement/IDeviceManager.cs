#region Using Directives
using System;
#endregion

namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    /// <summary>
    /// Defines the behaviour to be exposed for managing devices.
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Opens the device for use.
        /// </summary>
        /// <param name="deviceInfo">Information about the device to be opened.</param>
        /// <returns>Operation status</returns>
        bool OpenDevice( IDeviceInformation deviceInfo );

        /// <summary>
        /// Releases resources held by the device.
        /// </summary>
        /// <param name="deviceInfo">Information about the device to be closed.</param>
        /// <returns>Operation status</returns>
        bool CloseDevice( IDeviceInformation deviceInfo );

        /// <summary>
        /// Closes all active devices.
        /// </summary>
        /// <returns>Operation status</returns>
        bool CloseAll( );

        /// <summary>
        /// Checks if an action is currently supported.
        /// </summary>
        /// <param name="actionName">Action to be checked.</param>
        /// <returns>Boolean status of the action.</returns>
        bool ActionSupported( string actionName );

        /// <summary>
        /// Executes an action.
        /// </summary>
        /// <param name="actionName">Action to be executed.</param>
        /// <returns>Operation status</returns>
        bool ExecuteAction( string actionName );

        /// <summary>
        /// Gets all the open devices.
        /// </summary>
        /// <returns>Collection of objects supporting <see cref="IDeviceInformation"/>.</returns>
        IDeviceInformation[] GetDevices( );
    }
}
