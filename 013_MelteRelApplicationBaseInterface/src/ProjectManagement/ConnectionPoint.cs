/*
 * A device connection point that opens its DTM proxy once, in the constructor. Channel lookup and
 * going online or offline all delegate to that one proxy.
 */
using OEMFDTContainer.Runtime;
using System;

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    public abstract class ConnectionPoint : DeviceBase, IConnectionPoint
    {
        private IDTMProxy proxy;
        /// <summary>
        /// New connection points start out as the default.
        /// </summary>
        private bool isDefault = true;

        protected ConnectionPoint(IDTMListItem dtmListItem)
            : base(dtmListItem)
        {
            // The proxy is opened before any other member runs. If OpenDTM throws, construction
            // fails.
            proxy = dtmListItem.OpenDTM();
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        public bool TestConnection(bool checkDeviceSupported)
        {
            throw new NotImplementedException();
        }

        public bool SetBusAddress()
        {
            throw new NotImplementedException();
        }

        public string GetDeviceInformation()
        {
            throw new NotImplementedException();
        }

        public ICommChannelProxyList GetCommunicationChannels()
        {
            return proxy.CommChannels;
        }

        /// <summary>
        /// This cast throws InvalidCastException when the proxy does not implement
        /// IProxyBaseOnline. DisConnect has the same requirement.
        /// </summary>
        public void Connect()
        {
            ((IProxyBaseOnline)proxy).GoOnline();
        }

        public void DisConnect(bool force)
        {
            ((IProxyBaseOnline)proxy).GoOffline(force);
        }

        public bool HasChannels
        {
            get
            {
                return this.proxy.HasCommChannels;
            }
        }

        public bool IsIPV6
        {
            get;
            set;
        }
    }
}
