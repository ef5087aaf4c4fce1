#region Using Directives
using OEMFDTContainer.Runtime;
#endregion

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Defines behavior which are necessary for all connection points;
    /// in addition to what comes with <see cref="IDeviceBase"/>.
    /// </summary>
    public interface IConnectionPoint:IDeviceBase
    {
        /// <summary>
        /// Marks this point as the project's default connection; IProject.DefaultConnection also
        /// stores one.
        /// </summary>
        bool IsDefault { get; set; }

        /// <summary>
        /// Tests if the connection point is working.
        /// </summary>
        /// <returns>Status of the operation.</returns>
        bool TestConnection(bool checkDeviceSupported);

        /// <summary>
        /// Sets the bus address.
        /// </summary>
        /// <returns>Status of the operation.</returns>
        bool SetBusAddress();

        /// <summary>
        /// Retrives the device information.
        /// </summary>
        /// <returns>Status of the operation.</returns>
        string GetDeviceInformation();

        /// <summary>
        /// Gets the communication channels.
        /// </summary>
        /// <returns>Status of the operation.</returns>
        ICommChannelProxyList GetCommunicationChannels();

        /// <summary>
        /// Connects a connection point.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects a connection point.
        /// </summary>
        /// <param name="force">
        /// <para>When true, it forces the connection point to reset all the setup
        /// like folders, cell groups, cells, triggers, events, etc.</para>
        /// <para>When false, it doesn't reset the setup.</para>
        /// </param>
        void DisConnect( bool force );

        /// <summary>
        /// Determines if communication channels are supported by the device.
        /// </summary>
        bool HasChannels { get; }

        /// <summary>
        /// Selects IPv6 addressing for this connection point, alongside the project-wide
        /// IProject.IsIPV6.
        /// </summary>
        bool IsIPV6 { get; set; }
    }
}
