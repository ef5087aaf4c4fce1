namespace MelteRel.Modbus.Ipv6HelperService {
    using System;
    
    /// <summary>
    /// <see cref="T:MelteRel.Modbus.Ipv6HelperService.IIPV6GatewayCallback" /> represents the callback interface of the services
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Ipv6HelperService.IIPV6Gateway", CallbackContract=typeof(IIPV6GatewayCallback))]
    public interface IIPV6Gateway {
            
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/Start", ReplyAction="http://tempuri.org/IIPV6Gateway/StartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/StartIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool Start(int processId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/StopAll", ReplyAction="http://tempuri.org/IIPV6Gateway/StopAllResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/StopAllIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool StopAll();
            
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/Stop", ReplyAction="http://tempuri.org/IIPV6Gateway/StopResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/StopIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool Stop(int processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/Refresh", ReplyAction="http://tempuri.org/IIPV6Gateway/RefreshResponse")]
        int Refresh();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDevices", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDevicesResponse")]
        string[] GetDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDeviceInfo", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDeviceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetDeviceInfoIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        SoMoveIPV6Service.DeviceInfo GetDeviceInfo(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/LocateDevice", ReplyAction="http://tempuri.org/IIPV6Gateway/LocateDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/LocateDeviceIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool LocateDevice(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/RestartDevice", ReplyAction="http://tempuri.org/IIPV6Gateway/RestartDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/RestartDeviceIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool RestartDevice(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/SetEmbIPAddress", ReplyAction="http://tempuri.org/IIPV6Gateway/SetEmbIPAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/SetEmbIPAddressIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool SetEmbIPAddress(string loopBackAddress, SoMoveIPV6Service.EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/SetOptIPAddress", ReplyAction="http://tempuri.org/IIPV6Gateway/SetOptIPAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/SetOptIPAddressIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool SetOptIPAddress(string loopBackAddress, SoMoveIPV6Service.EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/SetDeviceName", ReplyAction="http://tempuri.org/IIPV6Gateway/SetDeviceNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/SetDeviceNameIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool SetDeviceName(string loopBackAddress, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetEmbDeviceInfo", ReplyAction="http://tempuri.org/IIPV6Gateway/GetEmbDeviceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetEmbDeviceInfoIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string[] GetEmbDeviceInfo(string loopbkAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetOptDeviceInfo", ReplyAction="http://tempuri.org/IIPV6Gateway/GetOptDeviceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetOptDeviceInfoIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string[] GetOptDeviceInfo(string loopbkAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDeviceStatus", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDeviceStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetDeviceStatusIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        SoMoveIPV6Service.EStatus GetDeviceStatus(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDeviceName", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDeviceNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetDeviceNameIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string GetDeviceName(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDiscoveredDeviceName", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDiscoveredDeviceNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetDiscoveredDeviceNameIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string GetDiscoveredDeviceName(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetDeviceReference", ReplyAction="http://tempuri.org/IIPV6Gateway/GetDeviceReferenceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetDeviceReferenceIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string GetDeviceReference(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/GetFirmwareVersion", ReplyAction="http://tempuri.org/IIPV6Gateway/GetFirmwareVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/GetFirmwareVersionIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        string GetFirmwareVersion(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/IsOptionBoardPresent", ReplyAction="http://tempuri.org/IIPV6Gateway/IsOptionBoardPresentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SoMoveIPV6Service.IPV6ServiceException), Action="http://tempuri.org/IIPV6Gateway/IsOptionBoardPresentIPV6ServiceExceptionFault", Name="IPV6ServiceException", Namespace="http://schemas.datacontract.org/2004/07/SoMoveIPV6Service")]
        bool IsOptionBoardPresent(string loopBackAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/RegisterOperationContext", ReplyAction="http://tempuri.org/IIPV6Gateway/RegisterOperationContextResponse")]
        void RegisterOperationContext(int processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/UnRegisterOperationContext", ReplyAction="http://tempuri.org/IIPV6Gateway/UnRegisterOperationContextResponse")]
        void UnRegisterOperationContext(int processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/SetConnectedDeviceAddres", ReplyAction="http://tempuri.org/IIPV6Gateway/SetConnectedDeviceAddresResponse")]
        void SetConnectedDeviceAddres(string ipAddress, int processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/UnSetConnectedDeviceAddres", ReplyAction="http://tempuri.org/IIPV6Gateway/UnSetConnectedDeviceAddresResponse")]
        void UnSetConnectedDeviceAddres(string ipAddress, int processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/StopDiscovery", ReplyAction="http://tempuri.org/IIPV6Gateway/StopDiscoveryResponse")]
        void StopDiscovery(int processId);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IIPV6GatewayCallback {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIPV6Gateway/OnDeviceFoundCallback", ReplyAction="http://tempuri.org/IIPV6Gateway/OnDeviceFoundCallbackResponse")]
        bool OnDeviceFoundCallback(SoMoveIPV6Service.DeviceInfo device);
    }
}
