namespace MelteRel.Modbus.Ipv6HelperService
{
    
    
    
    /// <summary>
    /// Generated duplex WCF client for the IPv6 gateway service; every call forwards straight to
    /// the channel, so faults and timeouts reach the caller unchanged.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IPV6GatewayClient : global::System.ServiceModel.DuplexClientBase<global::MelteRel.Modbus.Ipv6HelperService.IIPV6Gateway >, global::MelteRel.Modbus.Ipv6HelperService.IIPV6Gateway {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPV6GatewayClient"/> class.
        /// </summary>
        public IPV6GatewayClient(global::System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IPV6GatewayClient"/> class.
        /// </summary>
        public IPV6GatewayClient(global::System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IPV6GatewayClient"/> class.
        /// </summary>
        public IPV6GatewayClient(global::System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IPV6GatewayClient"/> class.
        /// </summary>
        public IPV6GatewayClient(global::System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IPV6GatewayClient"/> class.
        /// </summary>
        public IPV6GatewayClient(global::System.ServiceModel.InstanceContext callbackInstance, global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }

        /// <summary>
        /// Invokes the Start operation.
        /// </summary>
        public bool Start(int processId) {
            // Start, Stop and StopDiscovery take a process id so the service can keep separate
            // discovery sessions for each client process.
            return base.Channel.Start(processId);
        }
        
        /// <summary>
        /// Invokes the StopAll operation.
        /// </summary>
        public bool StopAll() {
            // StopAll takes no process id and so is not limited to this process's session.
            return base.Channel.StopAll();
        }
        
        /// <summary>
        /// Invokes the Stop operation.
        /// </summary>
        public bool Stop(int processId) {
            return base.Channel.Stop(processId);
        }
        
        /// <summary>
        /// Invokes the Refresh operation.
        /// </summary>
        public int Refresh() {
            return base.Channel.Refresh();
        }
        
        /// <summary>
        /// Invokes the GetDevices operation.
        /// </summary>
        public string[] GetDevices() {
            return base.Channel.GetDevices();
        }
        
        /// <summary>
        /// Invokes the GetDeviceInfo operation.
        /// </summary>
        public SoMoveIPV6Service.DeviceInfo GetDeviceInfo(string loopBackAddress) {
            return base.Channel.GetDeviceInfo(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the LocateDevice operation.
        /// </summary>
        public bool LocateDevice(string loopBackAddress) {
            return base.Channel.LocateDevice(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the RestartDevice operation.
        /// </summary>
        public bool RestartDevice(string loopBackAddress) {
            return base.Channel.RestartDevice(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the SetEmbIPAddress operation.
        /// </summary>
        public bool SetEmbIPAddress(string loopBackAddress, SoMoveIPV6Service.EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress) {
            // The IPv4 address, mask and gateway are passed as strings; no format check is done on
            // this side.
            return base.Channel.SetEmbIPAddress(loopBackAddress, ipMode, newIpv4Address, submetMask, gatwayAddress);
        }
        
        /// <summary>
        /// Invokes the SetOptIPAddress operation.
        /// </summary>
        public bool SetOptIPAddress(string loopBackAddress, SoMoveIPV6Service.EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress) {
            return base.Channel.SetOptIPAddress(loopBackAddress, ipMode, newIpv4Address, submetMask, gatwayAddress);
        }
        
        /// <summary>
        /// Invokes the SetDeviceName operation.
        /// </summary>
        public bool SetDeviceName(string loopBackAddress, string name) {
            return base.Channel.SetDeviceName(loopBackAddress, name);
        }
        
        /// <summary>
        /// Invokes the GetEmbDeviceInfo operation.
        /// </summary>
        public string[] GetEmbDeviceInfo(string loopbkAddress) {
            return base.Channel.GetEmbDeviceInfo(loopbkAddress);
        }
        
        /// <summary>
        /// Invokes the GetOptDeviceInfo operation.
        /// </summary>
        public string[] GetOptDeviceInfo(string loopbkAddress) {
            return base.Channel.GetOptDeviceInfo(loopbkAddress);
        }

        /// <summary>
        /// Invokes the GetDeviceStatus operation.
        /// </summary>
        public SoMoveIPV6Service.EStatus GetDeviceStatus(string loopBackAddress) {
            return base.Channel.GetDeviceStatus(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the GetDeviceName operation.
        /// </summary>
        public string GetDeviceName(string loopBackAddress) {
            return base.Channel.GetDeviceName(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the GetDiscoveredDeviceName operation.
        /// </summary>
        public string GetDiscoveredDeviceName(string loopBackAddress) {
            return base.Channel.GetDiscoveredDeviceName(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the GetDeviceReference operation.
        /// </summary>
        public string GetDeviceReference(string loopBackAddress) {
            return base.Channel.GetDeviceReference(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the GetFirmwareVersion operation.
        /// </summary>
        public string GetFirmwareVersion(string loopBackAddress) {
            return base.Channel.GetFirmwareVersion(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the IsOptionBoardPresent operation.
        /// </summary>
        public bool IsOptionBoardPresent(string loopBackAddress) {
            return base.Channel.IsOptionBoardPresent(loopBackAddress);
        }
        
        /// <summary>
        /// Invokes the RegisterOperationContext operation.
        /// </summary>
        public void RegisterOperationContext(int processId) {
            // The one-way-looking void operations return nothing, so a failure only shows up as a
            // channel exception.
            base.Channel.RegisterOperationContext(processId);
        }
        
        /// <summary>
        /// Invokes the UnRegisterOperationContext operation.
        /// </summary>
        public void UnRegisterOperationContext(int processId) {
            base.Channel.UnRegisterOperationContext(processId);
        }
        
        /// <summary>
        /// Invokes the SetConnectedDeviceAddres operation.
        /// </summary>
        public void SetConnectedDeviceAddres(string ipAddress, int processId) {
            // The connected device address is recorded per process id and must be unset with the
            // same address and id pair.
            base.Channel.SetConnectedDeviceAddres(ipAddress, processId);
        }
        
        /// <summary>
        /// Invokes the UnSetConnectedDeviceAddres operation.
        /// </summary>
        public void UnSetConnectedDeviceAddres(string ipAddress, int processId) {
            base.Channel.UnSetConnectedDeviceAddres(ipAddress, processId);
        }
        
        /// <summary>
        /// Invokes the StopDiscovery operation.
        /// </summary>
        public void StopDiscovery(int processId) {
            base.Channel.StopDiscovery(processId);
        }
    }
}
