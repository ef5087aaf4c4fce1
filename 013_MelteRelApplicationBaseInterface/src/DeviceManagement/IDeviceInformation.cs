#region Using Directives
#endregion

namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    /// <summary>
    /// Defines properties to identify a device uniquely.
    /// </summary>
    public interface IDeviceInformation
    {
        /// <summary>
        /// Name of the device / device category.
        /// </summary>
        string DeviceName { get; }
    }
}
