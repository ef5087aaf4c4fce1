using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI;
using System.Collections.Generic;
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Module.Services
{
    /// <summary>
    /// Use for IPreConfigService protocols asscoiation...
    /// </summary>
    [Service(typeof(ICommunicationProtocolService))]
    public class CommunicationProtocolService : ICommunicationProtocolService
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationProtocolService()
        {
        }

        #region IPreConfigurationProtocolService

        /// <summary>
        /// Holds a collection of communication protocols
        /// </summary>
        private readonly List<BusProtocolInfo> protocols = new List<BusProtocolInfo>();

        public List<BusProtocolInfo> BusProtocols
        {
            get { return this.protocols; }
        }

        /// <summary>
        /// Gets and sets the default communication protocol.
        /// </summary>
        private BusProtocolInfo defaultProtocol;

        public BusProtocolInfo DefaultBusProtocol
        {
            get { return this.defaultProtocol; }
            set { this.defaultProtocol = value; }
        }

        #endregion
    }
}
