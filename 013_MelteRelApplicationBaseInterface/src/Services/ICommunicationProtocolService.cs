namespace MelteRel.ApplicationBase.Interface.Services
{
    using System.Collections.Generic;
    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Defines behavior of an communication protocol service.
    /// </summary>
    public interface ICommunicationProtocolService
    {
        /// <summary>
        /// Stores the protocols available.
        /// </summary>
        List<BusProtocolInfo> BusProtocols
        {
            // Protocols known to the service.
            get;
        }

        /// <summary>
        /// Stores the default bus protocol.
        /// </summary>
        BusProtocolInfo DefaultBusProtocol
        {
            // The protocol used when no other is chosen.
            get;
            set;
        }
    }
}
