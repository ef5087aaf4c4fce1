namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines methods which are intentionally internal to a specific project.
    /// </summary>
    internal interface IIpv6Service
    {
        /// <summary>
        /// Defines a process of locating a device among all the connection points of a given project.
        /// </summary>
        /// <param name="loopBackAddress">Address to identify a device with.</param>
        void LocateDevice(string loopBackAddress);

        /// <summary>
        /// Defines a process of setting a name to a local device.
        /// </summary>
        /// <param name="loopBackAddress">Address to identify a device with.</param>
        /// <param name="name">Name to be set.</param>
        void SetDeviceName(string loopBackAddress, string name);
    }
}
