#region Using Directives
#endregion

namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    /// <summary>
    /// Defines data which is used to track the progress.
    /// </summary>
    public enum DeviceProgressType
    {
        /// <summary>
        /// Direction of transfer whose progress is tracked.
        /// </summary>
        Download,
        Upload
    }
}
