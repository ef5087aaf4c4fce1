#region Using Directives
using OEMFDTContainer.Runtime.Callbacks;
using System;
#endregion

namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    /// <summary>
    /// Defines behavior which are necessary for device to be 
    /// exposed to 3rd party.
    /// </summary>
    public interface IDevice
    {
        #region Events
        /// <summary>
        /// Occurs when device is usable.
        /// </summary>
        event EventHandler DeviceActivated;

        /// <summary>
        /// Occurs when device is not usable.
        /// </summary>
        event EventHandler DeviceDeactivated;

        /// <summary>
        /// Occurs when device details are already removed from DeviceManager.
        /// </summary>
        event EventHandler Disposed;
        #endregion

        #region Methods
        /// <summary>
        /// Opens a non-modal window for the device; when captionIsApplicationId is true, the
        /// caption is treated as an application id, not literal text.
        /// </summary>
        IEnvironmentWindow DisplayWindow( string caption, bool captionIsApplicationId,
           bool sizable, IEnvironmentWindowCallback callback );

        /// <summary>
        /// Same arguments as DisplayWindow, but returns a dialog.
        /// </summary>
        IEnvironmentDialog DisplayDialog( string caption, bool captionIsApplicationId,
            bool sizable, IEnvironmentWindowCallback callback );
        #endregion 
    }
}
