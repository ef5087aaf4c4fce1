/*
 * Declares the duplex WCF service contract for client processes. Clients pass their process ID to
 * start and stop device discovery, and pass a device's loopback address string to query or
 * configure that device. Through INotifyDeviceFoundCallback the service can call back into a
 * client when a device is found. Operations marked with FaultContract may send an
 * IPV6ServiceException fault detail to the caller instead of a generic fault.
 */
using System.ServiceModel;


namespace SoMoveIPV6Service
{
    /// <summary>
    /// Naming a callback contract makes this a duplex contract, so any endpoint exposing it needs a
    /// binding that supports calls back to the client.
    /// </summary>
    [ServiceContract(CallbackContract=typeof(INotifyDeviceFoundCallback))]
    public interface IIPV6Gateway
    {
        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool        Start(int processId);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool StopAll();

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool Stop(int processId);

        [OperationContract]
        int Refresh();

        [OperationContract]
        System.Collections.Generic.List<string> GetDevices();

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        DeviceInfo GetDeviceInfo(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool LocateDevice(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool RestartDevice(string loopBackAddress);

        /// <summary>
        /// SetEmbIPAddress and SetOptIPAddress take identical parameters, and EIPMode picks fixed,
        /// BOOTP or DHCP addressing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool SetEmbIPAddress(string loopBackAddress, EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool SetOptIPAddress(string loopBackAddress, EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool SetDeviceName(string loopBackAddress,string name);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string[] GetEmbDeviceInfo(string loopbkAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string[] GetOptDeviceInfo(string loopbkAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        EStatus     GetDeviceStatus(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string     GetDeviceName(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string GetDiscoveredDeviceName(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string     GetDeviceReference(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        string     GetFirmwareVersion(string loopBackAddress);

        [OperationContract]
        [FaultContract(typeof(IPV6ServiceException))]
        bool        IsOptionBoardPresent(string loopBackAddress);


        /// <summary>
        /// The process IDs passed here and to Start, Stop and StopDiscovery identify the calling
        /// client process, which IServiceConsumerManager watches by the same ID.
        /// </summary>
        [OperationContract]
        void RegisterOperationContext(int processId);

        [OperationContract]
        void UnRegisterOperationContext(int processId);


        [OperationContract]
        void SetConnectedDeviceAddres(string ipAddress, int processId);

        [OperationContract]
        void UnSetConnectedDeviceAddres(string ipAddress, int processId);


        [OperationContract]
        void StopDiscovery(int processId);
    }
    /// <summary>
    /// Implemented on the client side and invoked by the service over the duplex channel.
    /// </summary>
    public interface INotifyDeviceFoundCallback
    {
        /// <summary>
        /// Not marked one-way, so each callback is request-reply and the service waits for the
        /// client's bool answer.
        /// </summary>
        [OperationContract]
        bool OnDeviceFoundCallback(DeviceInfo device);
    }
}
