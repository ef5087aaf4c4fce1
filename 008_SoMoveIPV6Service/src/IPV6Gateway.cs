/*
 * Runs one shared WCF service instance, open to concurrent calls, that discovers devices for
 * client processes and exposes each one on its own loopback address. A caller registers with its
 * process id, which starts a discovery client for that process. Each device it reports gets the
 * next address 127.0.0.N, a TCPServer on that address aimed at the device's IPv6 address, and an
 * entry in m_DiscoveredDevices keyed by that address string. Device details are then pushed to
 * every registered caller over its duplex callback channel. Later calls name a device by its
 * loopback string, and process exits or StopAll remove the shared state.
 */
namespace SoMoveIPV6Service
{
    using System.ServiceModel;
    using System;
    using DiscoveryService;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Collections;
    using System.ServiceModel.Channels;

    /// <summary>
    /// IPV6 gateway WCF service which performs discovery and communicate with devices
    /// In charge of services
    /// - Device discovery
    /// - Device configuration
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class IPV6Gateway : IIPV6Gateway
    {
        #region members
        private const byte MAXDEVICECOUNT = 255;
        /// <summary>
        /// Slot positions in the four-element arrays built by GetEmbDeviceInfo and GetOptDeviceInfo
        /// and read back by CopyDeviceInfo. Slot 0 holds the IP mode text, 1 the address, 2 the
        /// subnet mask and 3 the gateway. The writers and the reader must keep the same layout.
        /// </summary>
        private const byte IP_MODE_INDX = 0;
        private const byte IP_ADDRESS_INDX = 1;
        private const byte SUBNET_MASK_INDX = 2;
        private const byte GATEWAY_INDX = 3;

        /// <summary>
        /// Holds the TCP servers, each server will point to local host with different IP
        /// </summary>
        private List<KeyValuePair<IPAddress, TCPServer>> m_srvList = new List<KeyValuePair<IPAddress, TCPServer>>();
        /// <summary>
        /// Contains IPs which are known devices, either from previous discoveries, or
        /// added per user request. IPs will be erased per user request or connection broke
        /// </summary>
        private List<string> m_AddedDevices = new List<string>();
        /// <summary>
        /// Discovery clients object which discover existing devices
        /// </summary>
        private IList<KeyValuePair<int, DiscoveryClient>> m_DiscoveryClients = new List<KeyValuePair<int, DiscoveryClient>>();
        /// <summary>
        /// Maps the IPV6 address of a device to its loopback IP
        /// </summary>
        private Dictionary<string, string> m_Ipv6to4Mapping = new Dictionary<string, string>();
        /// <summary>
        /// Number of devices discovered
        /// </summary>
        private int m_DeviceCount = 1;
        /// <summary>
        /// Devices collection, the key represent the IP
        /// </summary>
        private Dictionary<string, IDPWSDevice> m_DiscoveredDevices = new Dictionary<string, IDPWSDevice>();

        /// <summary>
        /// For each loopback address string, the ids of the processes that have been told about
        /// that device. NotifyNewItemClbk adds ids. IPV6Gateway_OnProcessExited removes them and
        /// drops an address once its list is empty.
        /// </summary>
        private IList<KeyValuePair<string, IList<int>>> ipAddressToProcessIdMapping = new List<KeyValuePair<string, IList<int>>>();

        /// <summary>
        /// Event which will indicate thew UI to update
        /// </summary>
        private AutoResetEvent m_UpdateUI = new AutoResetEvent(false);
        /// <summary>
        /// Operation context, used by WCF library for client/server communication
        /// </summary>
        private IDictionary<int, OperationContext> currentOperationContexts = new Dictionary<int, OperationContext>();

        private IDictionary<OperationContext, TCPServer> listofOperaionContextAndServers = new Dictionary<OperationContext, TCPServer>();

        /// <summary>
        /// Object used to lock when discovering new devices and adding to the discovered devices collection
        /// </summary>
        private object lockingObject = new object();

        /// <summary>
        /// Pairs of process id and device address recorded by SetConnectedDeviceAddres.
        /// IPV6Gateway_OnProcessExited removes the pair of an exited process, and
        /// UnSetConnectedDeviceAddres removes a pair by address.
        /// </summary>
        private IList<KeyValuePair<int, string>> m_ConnectedIpAddresses = new List<KeyValuePair<int, string>>();

        private IList<int> processList = new List<int>();

        public static int rxCount;
        public static int txCount;
        public static int cnxCount;
        private int refCounter = 0;
        /// <summary>
        /// Created by Start or by a RegisterOperationContext call that finds it null. Its
        /// OnProcessExited and NoMoveInstanceOnIPV6 events drive the cleanup handlers below.
        /// </summary>
        private IServiceConsumerManager consumerManager = null;
        
        #endregion

        #region methods

        /// <summary>
        /// Names the current thread and creates a new consumer manager, replacing any earlier one.
        /// processId is not used and the result is always true. Subscribing to the manager's events
        /// happens in RegisterOperationContext, not here.
        /// </summary>
        public bool Start(int processId)
        {
            Thread.CurrentThread.Name = "IPV6Gateway";
            consumerManager = new ServiceConsumerManager();   
            return true;
        }

        /// <summary>
        /// Should be called when outside process is using the server
        /// </summary>
        /// <param name="processId"></param>
        public void RegisterOperationContext(int processId)
        {
            // When no manager exists, one is created and nothing is subscribed or polled on that
            // call. Only a call that finds a manager already present wires the two events and
            // starts polling. Each handler is removed before it is added, so repeated
            // registrations leave exactly one subscription per event instead of stacking duplicate
            // handlers.
            if (consumerManager == null)
            {
                consumerManager = new ServiceConsumerManager();   
            }
            else 
            {
                ((ServiceConsumerManager)consumerManager).OnProcessExited -= IPV6Gateway_OnProcessExited;
                ((ServiceConsumerManager)consumerManager).OnProcessExited += IPV6Gateway_OnProcessExited;

                ((ServiceConsumerManager)consumerManager).NoMoveInstanceOnIPV6 -= IPV6Gateway_NoMoveInstanceOnIPV6;
                ((ServiceConsumerManager)consumerManager).NoMoveInstanceOnIPV6 += IPV6Gateway_NoMoveInstanceOnIPV6;

                // Hands processId to the manager's state polling; the OnProcessExited handler
                // wired above removes this process's entries.
                consumerManager.PollForProcessState(processId);
            }

            // Discovery start and context storage happen under the same lock InvokeCallback takes,
            // so a device broadcast never enumerates currentOperationContexts while it is being
            // changed. A repeat registration for the same process reuses its discovery client and
            // replaces the stored context with the current call's, so callbacks go to the newest
            // channel. If starting discovery faults, the context is not stored.
            lock (currentOperationContexts)
            {
                DiscoverDevices(processId);
                if (currentOperationContexts != null && !currentOperationContexts.ContainsKey(processId))
                {
                    currentOperationContexts.Add(processId , OperationContext.Current);
                }
                else 
                {
                    currentOperationContexts[processId] = OperationContext.Current;
                }
            }            
        }

        /// <summary>
        /// Handler for the manager's NoMoveInstanceOnIPV6 event. It tears down all discovery
        /// clients, devices, servers and mappings through StopAll.
        /// </summary>
        void IPV6Gateway_NoMoveInstanceOnIPV6(object sender, EventArgs e)
        {
            StopAll();
        }

        void IPV6Gateway_OnProcessExited(object sender, ProcessEventArgs e)
        {
            // Cleanup for the exited process runs in three steps: drop its connected-address pair,
            // remove its id from every address's process list, then unregister its callback
            // context so later broadcasts skip it. A null argument does nothing.
            if (e != null) 
            {
                string ipAddress=string.Empty;
                lock (m_ConnectedIpAddresses)
                {
                    if (m_ConnectedIpAddresses.Any(itm => itm.Key == e.ProcessId))
                    {
                        var keyValuePair = m_ConnectedIpAddresses.First(itm => itm.Key == e.ProcessId);
                        ipAddress = keyValuePair.Value;
                        m_ConnectedIpAddresses.Remove(keyValuePair);
                    }
                }

                lock (ipAddressToProcessIdMapping)
                {
                    List<KeyValuePair<string, IList<int>>> tempipAddressToProcessIdMapping = ipAddressToProcessIdMapping.ToList();
                    foreach (var keyPair in tempipAddressToProcessIdMapping)
                    {
                        // The process list is fetched from the live collection by key, so the id
                        // is removed from the stored list itself, not from a copy.
                        IList<int> processes = ipAddressToProcessIdMapping.First(itm => itm.Key == keyPair.Key).Value;
                        if (processes != null && processes.Contains(e.ProcessId))
                        {
                            processes.Remove(e.ProcessId);
                        }

                        if (processes != null && processes.Count == 0)
                        {
                            ipAddressToProcessIdMapping.Remove(keyPair);
                        }
                    }
                    tempipAddressToProcessIdMapping.Clear();
                }
                UnRegisterOperationContext(e.ProcessId);
            }
        }

        /// <summary>
        /// Should be called when outside process does not use the server
        /// </summary>
        /// <param name="processId"></param>
        public void UnRegisterOperationContext(int processId)
        {
            // Removing an unknown id does nothing. Taking the same lock as
            // RegisterOperationContext and InvokeCallback keeps a removal from overlapping a
            // broadcast.
            lock (currentOperationContexts)
            {
                if (currentOperationContexts != null && currentOperationContexts.ContainsKey(processId))
                {
                    currentOperationContexts.Remove(processId);
                }
            }
        }

        /// <summary>
        /// Find devices
        /// </summary>
        private void DiscoverDevices(int processId)
        {
            // Only one DiscoveryClient exists per process id. The first call creates it with
            // CreateDevice as the device factory and NotifyNewItemClbk as the found-device
            // callback. Later calls for the same id reuse it and simply start it again.
            if (m_DiscoveryClients != null && !m_DiscoveryClients.Any(itm => itm.Key.Equals(processId)))
            {
                m_DiscoveryClients.Add(
                    new KeyValuePair<int,DiscoveryClient>(                    
                    processId, new DiscoveryClient(
                        new DiscoveryClient.DelCreateDevice(CreateDevice),
                        new DiscoveryClient.NotifyNewItemClbk(NotifyNewItemClbk)) { ProcessId = processId } ));
            }

            DiscoveryClient discoveryClient = m_DiscoveryClients.First(itm => itm.Key == processId).Value;
            // The handler is assigned, not added, so calling this again still leaves a single
            // handler on the client.
            discoveryClient.ErrorHandler = new UnhandledExceptionEventHandler(DiscoveryClient_ErrorHandler);
            // A start failure is rethrown as a typed WCF fault, so the calling client receives the
            // message and stack trace instead of a generic service error.
            try
            {                
                discoveryClient.Start();
            }
            catch (Exception ex)
            {
                IPV6ServiceException exception = new IPV6ServiceException();
                exception.Details = ex.StackTrace;
                exception.Id = 10001;
                exception.Message = ex.Message;
                throw new FaultException<IPV6ServiceException>(exception);
            }            
        }

        /// <summary>
        /// Stops the discovery of the given process
        /// </summary>
        /// <param name="processId"></param>
        public void StopDiscovery(int processId)
        {
            // Faults from Stop are caught here and not passed on, so this call returns normally
            // even when stopping fails. DeviceInfoReceivedCallback calls it from an async
            // completion.
            try
            {
                Stop(processId);
            }
            catch (Exception ex)
            {
                IPV6ServiceException exception = new IPV6ServiceException();
                exception.Details = ex.StackTrace;
                exception.Id = 10001;
                exception.Message = ex.Message;
            }
        }

        /// <summary>
        /// Assigned as the ErrorHandler of each discovery client in DiscoverDevices. It receives
        /// the client's unhandled exception as an object and looks at it only when that object is
        /// an Exception.
        /// </summary>
        private void DiscoveryClient_ErrorHandler(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                IPV6ServiceException exceptionService = new IPV6ServiceException();
                exceptionService.Details = exception.StackTrace;
                exceptionService.Id = 20001;
                exceptionService.Message = exception.Message;
            }
        }

        private void RegisterCaller(int processId)
        {
        }

        public bool StopTCPClientByProcessId(int processId)
        {
            try
            {
                if (m_srvList != null)
                {
                    foreach (var server in m_srvList)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10002,
                    Message = ex.Message
                });
            }
            return true;
        }


        /// <summary>
        /// Stops all discovery and special TCP servers
        /// </summary>
        /// <returns></returns>
        public bool StopAll()
        {
            try
            {
                if (m_DiscoveryClients != null)
                {
                    // Clients are stopped and removed while walking a copy, since
                    // m_DiscoveryClients itself shrinks during the loop. A later
                    // RegisterOperationContext then builds a fresh client for its process.
                    List<KeyValuePair<int, DiscoveryClient>> clients = m_DiscoveryClients.ToList();
                    foreach (KeyValuePair<int, DiscoveryClient> client in clients)
                    {
                        client.Value.Stop();
                        m_DiscoveryClients.Remove(client);
                    }
                    clients.Clear();
                }

                // Each device's connection is closed and the object disposed before its entry is
                // removed. The keys are copied first because the dictionary is modified inside the
                // loop.
                List<string> keyNames = m_DiscoveredDevices.Keys.ToList();
                foreach (string mappedIP in keyNames)
                {
                    m_DiscoveredDevices[mappedIP].CloseConnection();
                    m_DiscoveredDevices[mappedIP].Dispose();
                    m_DiscoveredDevices.Remove(mappedIP);

                    if (m_DeviceCount > 0)
                    {
                        m_DeviceCount--;
                    }
                }

                // Servers are stopped from the last index down, so RemoveAt never shifts an entry
                // that has not been visited yet. Example with three servers: indexes 2, 1 and then
                // 0 are stopped and removed.
                for (int indx = m_srvList.Count; indx > 0; indx--)
                {
                    m_srvList[indx - 1].Value.StopServer();
                    m_srvList.RemoveAt(indx - 1);
                }

                // Each loopback value is mapped back to its IPv6 key, and that key is removed.
                // Each loopback address is added once per new device, so the values are unique and
                // First finds the matching entry.
                foreach (var address in m_Ipv6to4Mapping.Values.ToList())
                {                    
                    var key = m_Ipv6to4Mapping.First(a => a.Value == address).Key;

                    if (!string.IsNullOrEmpty(key))
                    {
                        m_Ipv6to4Mapping.Remove(key);
                    }                    
                }
                m_DeviceCount = 1;
            }
            catch (Exception ex)
            {
                // A failure part way through leaves the remaining state as it is and reaches the
                // caller as a fault.
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10003,
                    Message = ex.Message
                });
            }
            return true;
        }

        public bool Stop(int processId)
        {
            try
            {
                // Only this process's discovery client is stopped. It stays in m_DiscoveryClients,
                // so a later DiscoverDevices for the same id calls Start on the same object.
                // Devices, servers and mappings stay in place for other processes.
                if (m_DiscoveryClients.Any(itm => itm.Key == processId))
                {
                    DiscoveryClient client = m_DiscoveryClients.First(itm => itm.Key == processId).Value;
                    if (client != null)
                    {
                        client.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10003,
                    Message = ex.Message
                });
            }
            return true;
        }

        /// <summary>
        /// Provide the list of the devices
        /// </summary>
        /// <returns></returns>
        public int Refresh()
        {
            // Returns the next octet to be handed out rather than a device count. After a reset
            // with no removals and three devices found, the value is 4.
            return m_DeviceCount;
        }        

        /// <summary>
        /// Callback for discovered services
        /// </summary>
        /// <param name="item"></param>
        /// <param name="processId"></param>
        private void NotifyNewItemClbk(IDPWSDevice item, int processId)
        {
            try
            {
                // lockingObject serialises discovery callbacks. Without it, two clients reporting
                // the same device could both pass the not-yet-mapped test and claim two loopback
                // addresses.
                lock (lockingObject)
                {
                    Device deviceItem = item as Device;
                    IPAddress ip;
                    // A device is treated as new only when its IPv6 address is in neither map and
                    // the object is a Device. Otherwise the else branch handles it as already
                    // mapped.
                    if (m_DiscoveredDevices != null && !m_DiscoveredDevices.ContainsKey(item.IPV6Address) && !m_Ipv6to4Mapping.ContainsKey(item.IPV6Address) && deviceItem != null)
                    {
                        // Once the cap is passed, a new device is dropped without an address,
                        // server or callback.
                        if (m_DeviceCount <= IPV6Gateway.MAXDEVICECOUNT)
                        {
                            ip = new IPAddress(new byte[] { 127, 0, 0, (byte)m_DeviceCount++ });
                            // A server already bound to this address is reused. Otherwise one is
                            // created toward the device's IPv6 address, started and recorded.
                            TCPServer server = FindServer(ip);
                            if (server == null)
                            {
                                server = CreateTCPServer(ip, item);
                                server.StartServer();
                                m_srvList.Add(new KeyValuePair<IPAddress, TCPServer>(ip, server));
                            }
                                                        
                            // Order matters here. The device is stored under its loopback string
                            // before InvokeCallback runs, because CopyDeviceInfo reads name,
                            // firmware, IP settings and status through methods that look the
                            // device up in m_DiscoveredDevices and return default values for
                            // unknown addresses. The IPv6 mapping is added before the callback
                            // too, so a repeat report of this device takes the else branch.
                            ipAddressToProcessIdMapping.Add(new KeyValuePair<string, IList<int>>(ip.ToString(), new List<int> { processId }));
                            m_DiscoveredDevices.Add(ip.ToString(), item);
                            deviceItem.OpenConnection();
                            m_Ipv6to4Mapping.Add(item.IPV6Address, ip.ToString());
                            InvokeCallback(item, ip, server, processId);
                        }                        
                    }
                    else
                    {
                        // For a known device, the stored loopback string is parsed back into an
                        // address. This process is added once to that address's process list,
                        // which is created if missing. The stored device object is then broadcast
                        // again to every registered context, so a newly registered process also
                        // learns about it.
                        IPAddress ipAddress = null;
                        if (IPAddress.TryParse(m_Ipv6to4Mapping[item.IPV6Address], out ipAddress) && ipAddress != null && m_DiscoveredDevices.ContainsKey(ipAddress.ToString()))
                        {
                            IList<int> value = ipAddressToProcessIdMapping.FirstOrDefault(itm => itm.Key.Equals(ipAddress.ToString())).Value;
                            if (value == null)
                            {
                                value = new List<int>();
                                ipAddressToProcessIdMapping.Add(new KeyValuePair<string, IList<int>>(ipAddress.ToString(), value));
                            }
                            if (value != null && !value.Contains(processId))
                            {
                                value.Add(processId);
                            }

                            IDPWSDevice deviceObj = m_DiscoveredDevices[ipAddress.ToString()];                            
                            if (deviceObj != null)
                            {
                                InvokeCallback(deviceObj, ipAddress, FindServer(ipAddress), processId);
                            }

                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10004,
                    Message = ex.Message
                });
            }
        }

        private TCPServer FindServer(IPAddress ipAddress)
        {
            // List.Find returns a default pair when nothing matches, so the result is null for an
            // address with no server. IPAddress.Equals compares address values, not object
            // identity.
            return m_srvList.Find(a => a.Key.Equals(ipAddress)).Value;
        }

        /// <summary>
        /// Invokes the callbacks for all clients
        /// </summary>        
        /// <param name="item"></param>
        /// <param name="mappedIP"></param>
        /// <param name="server"></param>
        /// <param name="processId"></param>
        private void InvokeCallback(IDPWSDevice item, IPAddress mappedIP, TCPServer server, int processId)
        {
            // DeviceInfo is built once per broadcast, which performs several reads on the device.
            // The same object is then sent to every registered context.
            DeviceInfo deviceInfo = CopyDeviceInfo(item, mappedIP.ToString());
            INotifyDeviceFoundCallback notificationClbk = null;
            #region Raise callback for the discovered devices
            try
            {
                if (currentOperationContexts != null)
                {
                    lock (currentOperationContexts)
                    {
                        foreach (var itm in currentOperationContexts)
                        {
                            // GetCallbackChannel returns the duplex callback proxy of the client
                            // whose registering call stored this context.
                            notificationClbk = itm.Value.GetCallbackChannel<INotifyDeviceFoundCallback>();
                            if (notificationClbk != null)
                            {
                                NotifyDeviceFoundDelegate del = new NotifyDeviceFoundDelegate(notificationClbk.OnDeviceFoundCallback);
                                // The callback runs asynchronously, so a slow or dead client
                                // cannot block discovery while the context lock is held. The id of
                                // the client being called travels as the async state, so a dead
                                // channel stops that client's discovery.
                                del.BeginInvoke(deviceInfo, new AsyncCallback(DeviceInfoReceivedCallback), itm.Key);
                                if (listofOperaionContextAndServers != null && listofOperaionContextAndServers.ContainsKey(itm.Value))
                                {
                                    listofOperaionContextAndServers.Add(itm.Value, server);
                                }
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10020,
                    Message = ex.Message
                });
            }
            #endregion
        }

        private delegate bool NotifyDeviceFoundDelegate(DeviceInfo deviceInfo);

        private void DeviceInfoReceivedCallback(IAsyncResult ar)
        {
            // A delegate's BeginInvoke returns the remoting AsyncResult type, which carries the
            // delegate needed to call EndInvoke.
            System.Runtime.Remoting.Messaging.AsyncResult result = ar as System.Runtime.Remoting.Messaging.AsyncResult;

            if (ar != null)//Get Channel
            {
                int processId = 0;
                // The async state is the client's processId passed to BeginInvoke. If it fails to parse,
                // the value stays 0.
                int.TryParse(ar.AsyncState.ToString(), out processId);
                NotifyDeviceFoundDelegate asyncDelegate = result.AsyncDelegate as NotifyDeviceFoundDelegate;
                //Call back is valid for the same operation which register
                if (asyncDelegate != null)
                {
                    // EndInvoke is always called. If it fails and the channel is no longer
                    // open, discovery for that process is stopped.
                    try
                    {
                        asyncDelegate.EndInvoke(result);
                    }
                    catch (Exception)
                    {
                        // The delegate was built from the callback proxy's method, so its Target
                        // is that proxy. A failure on a channel that is still Opened is swallowed,
                        // and discovery keeps running.
                        ICommunicationObject channel = asyncDelegate.Target as ICommunicationObject;
                        if (channel != null && channel.State != CommunicationState.Opened)
                        {
                            StopDiscovery(processId);
                        }
                    }                   
                }
            }
        }

        /// <summary>
        /// Copy device information from the specific device
        /// </summary>
        /// <param name="item"></param>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        private DeviceInfo CopyDeviceInfo(IDPWSDevice item, string mappedIP)
        {
            // When the item is not a Device, an empty DeviceInfo is returned. Name, firmware, IP
            // settings and status are read live through the loopback lookups. Friendly name, HMI,
            // manufacturer, model and serial come from properties already on the object.
            DeviceInfo deviceInfo = new DeviceInfo();
            Device deviceItem = item as Device;
            if (deviceItem != null)
            {
                deviceInfo.DeviceName = GetDeviceName(mappedIP);
                deviceInfo.FirmwareVersion = GetFirmwareVersion(mappedIP);
                deviceInfo.FriendlyName = deviceItem.FriendlyName;
                deviceInfo.HMI = deviceItem.HMI;

                //Embedded IP
                string[] embedInfo = GetEmbDeviceInfo(mappedIP);
                // Length > 3 ensures all four slots exist. A null array from a failed read leaves
                // the embedded fields at their defaults, and a null mode slot makes ParseIpMode
                // fall back to DHCP.
                if (embedInfo != null && embedInfo.Length > 3)
                {
                    deviceInfo.Emb_IPMode = ParseIpMode(embedInfo[IP_MODE_INDX]);
                    deviceInfo.Emb_IP = embedInfo[IP_ADDRESS_INDX];
                    deviceInfo.Emb_Mask = embedInfo[SUBNET_MASK_INDX];
                    deviceInfo.Emb_Gateway = embedInfo[GATEWAY_INDX];
                }

                //Option IP
                string[] optionInfo = GetOptDeviceInfo(mappedIP);
                // OptPresent reflects only whether the option read returned an array, not the
                // result of IsOptionBoardPresent.
                if (optionInfo != null && optionInfo.Length > 3)
                {
                    deviceInfo.Opt_IPMode = ParseIpMode(optionInfo[IP_MODE_INDX]);
                    deviceInfo.Opt_IP = optionInfo[IP_ADDRESS_INDX];
                    deviceInfo.Opt_Mask = optionInfo[SUBNET_MASK_INDX];
                    deviceInfo.Opt_Gateway = optionInfo[GATEWAY_INDX];
                    deviceInfo.OptPresent = true;
                }
                else
                {
                    deviceInfo.OptPresent = false;
                }

                deviceInfo.Manufacturer = deviceItem.Manufacturer;
                deviceInfo.ModelName = deviceItem.ModelName;
                deviceInfo.ModelNumber = deviceItem.ModelNumber;
                deviceInfo.SerialNumber = deviceItem.SerialNumber;
                deviceInfo.Status = GetDeviceStatus(mappedIP);
                deviceInfo.MappedIP = mappedIP;
            }
            return deviceInfo;
        }

        private EIPMode ParseIpMode(string value)
        {
            try
            {
                // Parsing ignores case, so "dhcp" maps to DHCP. Any failure, including a null or
                // unknown value, falls back to DHCP instead of throwing.
                return (EIPMode)Enum.Parse(typeof(EIPMode), value, true);
            }
            catch (Exception)
            {
                return EIPMode.DHCP;
            }
        }

        /// <summary>
        /// This function will create the TCP servere for each mapping
        /// </summary>
        /// <param name="loopbackIp"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private TCPServer CreateTCPServer(IPAddress loopbackIp, IDPWSDevice item)
        {
            // The server target is the device's IPv6 address with its interface id after a percent
            // sign, the zone-index form of an IPv6 address. For example, address fe80::1 on
            // interface 12 becomes "fe80::1%12".
            return new TCPServer(loopbackIp, item.IPV6Address + "%" + item.InterfaceID);
        }

        private IDPWSDevice CreateDevice(string CommRef)
        {
            // Factory handed to every DiscoveryClient. The CommRef argument is not consulted, so
            // every device object it creates is an ATVDevice.
            return new ATVDevice();
        }

        /// <summary>
        /// Gets the list of devices
        /// </summary>
        /// <returns></returns>
        public List<string> GetDevices()
        {
            // Returns the field's list instance itself rather than a copy.
            return m_AddedDevices;
        }

        /// <summary>
        /// Localize the devices, user may want to identify the device
        /// </summary>
        /// <param name="loopBackAddress"></param>
        /// <returns></returns>
        public bool LocateDevice(string loopBackAddress)
        {
            bool retValue = false;
            try
            {
                // The loopback string selects a device from m_DiscoveredDevices. An unknown
                // address or a non-Device entry gives false, and true comes only from a device
                // return code of 0.
                if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            retValue = (deviceObj.LocalizeProduct() == 0 ? true : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This and the following device operations turn exceptions into an
                // IPV6ServiceException fault carrying their own Id, so the WCF client receives the
                // message and the stack trace or a fixed details text.
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10005,
                    Message = ex.Message
                });
            }
            return retValue;
        }

        /// <summary>
        /// Restarts the device
        /// </summary>
        /// <param name="loopBackAddress"></param>
        /// <returns></returns>
        public bool RestartDevice(string loopBackAddress)
        {
            bool retValue = false;
            try
            {
                if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            retValue = (deviceObj.ResetDevice() == 0 ? true : false);
                                                        
                            // Blocks the calling request for five seconds after the reset command,
                            // whatever its return code.
                            Thread.Sleep(5000);                        
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10006,
                    Message = ex.Message
                });
            }
            return retValue;
        }

        /// <summary>
        /// Removal requires the address both as a device key and as a mapping value. The device
        /// entry, its server and its IPv6 mapping are removed. m_DeviceCount drops by one, so with
        /// the counter at 4 the next new device gets 127.0.0.3.
        /// </summary>
        private bool RemoveDiscoveredItem(string loopBackAddress)
        {
            bool retValue = false;
            if (m_DiscoveredDevices != null && m_DiscoveredDevices.ContainsKey(loopBackAddress) &&
                                                m_Ipv6to4Mapping.ContainsValue(loopBackAddress))
            {
                m_DiscoveredDevices.Remove(loopBackAddress);                
                m_DeviceCount--;

                //Removing the tcp server!
                var tempSrvList = m_srvList.ToList();
                // Both loops walk copies and stop at the first match, since each loopback address
                // has at most one server and one mapping.
                foreach (var itm in tempSrvList)
                {
                    if (itm.Key.ToString() == loopBackAddress)
                    {
                        itm.Value.StopServer();
                        m_srvList.Remove(itm);
                        break;
                    }               
                }
                tempSrvList.Clear();


                //Removing the mapping
                var tempipv6to4Mapping = m_Ipv6to4Mapping.ToList();
                foreach (var itm in tempipv6to4Mapping)
                {
                    if (itm.Value.ToString() == loopBackAddress)
                    {
                        m_Ipv6to4Mapping.Remove(itm.Key);
                        break;
                    }                                
                }
                tempipv6to4Mapping.Clear();
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Sets the embedded IP address
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <param name="ipMode"></param>
        /// <param name="newIpv4Address"></param>
        /// <param name="submetMask"></param>
        /// <param name="gatwayAddress"></param>
        /// <returns></returns>
        public bool SetEmbIPAddress(string loopBackAddress, EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress)
        {
            bool retValue = false;
            try
            {
                if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            // The mode enum reaches the device as its byte value. The address,
                            // mask and gateway strings are passed through as given, with no format
                            // check in this method.
                            retValue = (deviceObj.WriteEmbIPSettings((byte)ipMode, newIpv4Address, submetMask, gatwayAddress) == 0 ? true : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10007,
                    Message = ex.Message
                });
            }
            return retValue;
        }

        /// <summary>
        /// Sets the IP address of the option board
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <param name="ipMode"></param>
        /// <param name="newIpv4Address"></param>
        /// <param name="submetMask"></param>
        /// <param name="gatwayAddress"></param>
        /// <returns></returns>
        public bool SetOptIPAddress(string loopBackAddress, EIPMode ipMode, string newIpv4Address, string submetMask, string gatwayAddress)
        {
            bool retValue = false;
            try
            {
                if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            // Same flow as SetEmbIPAddress, but the values are written to the
                            // option board's IP settings.
                            retValue = (deviceObj.WriteOptIPSettings((byte)ipMode, newIpv4Address, submetMask, gatwayAddress) == 0 ? true : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10008,
                    Message = ex.Message
                });
            }
            return retValue;
        }

        /// <summary>
        /// Sets the device name
        /// </summary>
        /// <param name="mappedID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool SetDeviceName(string loopBackAddress, string name)
        {
            bool retValue = false;
            try
            {
                if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            retValue = (deviceObj.WriteDeviceName(name) == 0 ? true : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = ex.StackTrace,
                    Id = 10009,
                    Message = ex.Message
                });
            }
            return retValue;
        }

        /// <summary>
        /// Check if option board is present
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public bool IsOptionBoardPresent(string loopBackAddress)
        {
            bool bRetVal = false;
            // The address is read outside the try, so a null argument throws straight to the
            // caller. Inside the try, a non-Device entry raises a plain FaultException, which the
            // catch rewraps with this method's Id and a fixed details text. An unknown address
            // returns false.
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            bRetVal = deviceObj.IsOptionBoardPresent();
                        }
                        else
                        {
                            throw new FaultException();
                        }
                    }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = "Failed during IsOptionBoardPresent()",
                    Id = 10010,
                    Message = ex.Message
                });
            }
        }
            return bRetVal;
        }

        /// <summary>
        /// Gets the device status
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public EStatus GetDeviceStatus(string loopBackAddress)
        {
            // Status starts as DISCONNECTED, which is what an unknown address returns. For a known
            // device, ReadStatus refreshes the value before the property is copied.
            EStatus retStatus = EStatus.DISCONNECTED;
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            deviceObj.ReadStatus();
                            retStatus = deviceObj.Status;
                        }
                        else
                        {
                            throw new FaultException();
                        }
                    }
            }
            catch (Exception ex)
            {
                throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                {
                    Details = "Failed during GetDeviceStatus()",
                    Id = 10011,
                    Message = ex.Message
                });
            }
        }
            return retStatus;
        }

        /// <summary>
        /// Gets the device name
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string GetDeviceName(string loopBackAddress)
        {
            string deviceName = string.Empty;
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            // ReadDeviceName loads the name from the device into DeviceName before
                            // it is copied. An unknown address gives an empty string.
                            deviceObj.ReadDeviceName();
                            deviceName = deviceObj.DeviceName;
                        }
                        else
                        {
                            throw new FaultException();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = "Failed during GetDeviceName()",
                        Id = 10012,
                        Message = ex.Message
                    });
                }
            }
            return deviceName;
        }

        /// <summary>
        /// Gets the dicsoverd name, this name will be used to support the model which does not supply a name
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string GetDiscoveredDeviceName(string loopBackAddress)
        {
            string deviceName = string.Empty;
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        // No device read happens here. The DeviceName left by an earlier read is
                        // used if it is non-empty; otherwise the discovery friendly name is
                        // returned, which also covers entries that are not Device objects.
                        if (deviceObj != null && !string.IsNullOrEmpty(deviceObj.DeviceName))
                        {
                            deviceName = deviceObj.DeviceName;
                        }
                        else
                        {
                            deviceName = device.FriendlyName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = ex.StackTrace,
                        Id = 10013,
                        Message = ex.Message
                    });
                }
            }
            return deviceName;
        }

        /// <summary>
        /// Gets the device reference.
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string GetDeviceReference(string loopBackAddress)
        {
            string ratingInfo = string.Empty;
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            // ReadCommercialRef refreshes ModelNumber, which is the value this
                            // method returns.
                            deviceObj.ReadCommercialRef();
                            ratingInfo = deviceObj.ModelNumber;
                        }
                        else
                        {
                            throw new FaultException();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = "Failed to UDP cleint in DiscoveryClient.Start()",
                        Id = 10014,
                        Message = ex.Message
                    });
                }
            }
            return ratingInfo;
        }        

        /// <summary>
        /// Gets the device firmware
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string GetFirmwareVersion(string loopBackAddress)
        {
            string firmwareInfo = string.Empty;
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            // ReadSwVersion refreshes FirmwareVersion before it is copied. A
                            // non-Device entry returns an empty string instead of a fault.
                            deviceObj.ReadSwVersion();
                            firmwareInfo = deviceObj.FirmwareVersion;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = ex.StackTrace,
                        Id = 10015,
                        Message = ex.Message
                    });
                }
            }
            return firmwareInfo;
        }

        /// <summary>
        /// Gets the embedded device information
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string[] GetEmbDeviceInfo(string loopbkAddress)
        {
            LogWriter.LogWrite("GetEmbDeviceInfo");
            
            // An unknown address or a non-Device entry gives a four-slot array of nulls, and a
            // negative read result gives null. On success the slots are filled in the index
            // layout. The key is used without ToString, so a null address throws from ContainsKey
            // outside the try.
            string[] embArrInformation = new string[4];
            if (m_DiscoveredDevices.ContainsKey(loopbkAddress))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopbkAddress, out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            if (deviceObj.ReadEmbIPSettings() > -1)
                            {
                                embArrInformation[IP_MODE_INDX] = deviceObj.IPMode.ToString();
                                embArrInformation[IP_ADDRESS_INDX] = deviceObj.IP;
                                embArrInformation[SUBNET_MASK_INDX] = deviceObj.Mask;
                                embArrInformation[GATEWAY_INDX] = deviceObj.Gateway;
                            }
                            else
                            {
                                embArrInformation = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = ex.StackTrace,
                        Id = 10016,
                        Message = ex.Message
                    });
                }
            }
            return embArrInformation;
        }

        /// <summary>
        /// Get the option device information
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public string[] GetOptDeviceInfo(string loopbkAddress)
        {
            LogWriter.LogWrite("GetOptDeviceInfo");
            
            string[] optArrInformation = new string[4];
            if (m_DiscoveredDevices.ContainsKey(loopbkAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopbkAddress.ToString(), out device);
                    if (device != null)
                    {
                        Device deviceObj = device as Device;
                        if (deviceObj != null)
                        {
                            if (deviceObj.ReadOptIPSettings() > -1)
                            {
                                // The option read fills the same IPMode, IP, Mask and Gateway
                                // properties as the embedded read. Each copy must therefore follow
                                // its own read directly; interleaving the two would mix their
                                // values.
                                optArrInformation[IP_MODE_INDX] = deviceObj.IPMode.ToString();
                                optArrInformation[IP_ADDRESS_INDX] = deviceObj.IP;
                                optArrInformation[SUBNET_MASK_INDX] = deviceObj.Mask;
                                optArrInformation[GATEWAY_INDX] = deviceObj.Gateway;
                            }
                            else
                            {
                                optArrInformation = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = ex.StackTrace,
                        Id = 10017,
                        Message = ex.Message
                    });
                }
            }
            return optArrInformation;
        }
        
        /// <summary>
        /// Gets the device information
        /// </summary>
        /// <param name="mappedIP"></param>
        /// <returns></returns>
        public DeviceInfo GetDeviceInfo(string loopBackAddress)
        {
            DeviceInfo deviceInfo = new DeviceInfo();
            if (m_DiscoveredDevices.ContainsKey(loopBackAddress.ToString()))
            {
                try
                {
                    IDPWSDevice device;
                    m_DiscoveredDevices.TryGetValue(loopBackAddress.ToString(), out device);
                    if (device != null)
                    {
                        // A known device's info comes from CopyDeviceInfo, the same builder used
                        // for discovery callbacks. An unknown address returns an empty DeviceInfo.
                        deviceInfo = CopyDeviceInfo(device, loopBackAddress);
                    }
                }
                catch (Exception ex)
                {
                    throw new FaultException<IPV6ServiceException>(new IPV6ServiceException()
                    {
                        Details = "Failed during GetDeviceInfo()",
                        Id = 10018,
                        Message = ex.Message
                    });
                }
            }
            return deviceInfo;
        }

        public void SetConnectedDeviceAddres(string ipAddress, int processId)
        {
            lock (m_ConnectedIpAddresses)
            {
                // A pair is added only when the process has none. Otherwise the existing pair for
                // that process is kept, so each process has at most one recorded address.
                if (m_ConnectedIpAddresses.Any(itm => itm.Key == processId) == false)
                {
                    m_ConnectedIpAddresses.Add(new KeyValuePair<int, string>(processId, ipAddress)); 
                }
                else
                {
                    var keyValuePair = m_ConnectedIpAddresses.First(itm => itm.Key == processId);

                    if (keyValuePair.Key != processId)
                    {
                        m_ConnectedIpAddresses.Remove(keyValuePair);
                        m_ConnectedIpAddresses.Add(new KeyValuePair<int, string>(processId, ipAddress));
                    }
                }               
            }            
        }

        public void UnSetConnectedDeviceAddres(string ipAddress, int processId)
        {
            lock (m_ConnectedIpAddresses)
            {
                try
                {
                    // Matching is by address alone, so the first pair with this address is removed
                    // whichever process owns it; processId only appears in the error text. When
                    // nothing matches, FirstOrDefault yields a pair with a null Value, which the
                    // check below detects.
                    KeyValuePair<int, string> keyValuePair = m_ConnectedIpAddresses.FirstOrDefault(itm => itm.Value.Equals(ipAddress));
                    if (keyValuePair.Value != null)
                    {
                        m_ConnectedIpAddresses.Remove(keyValuePair);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are printed to the console and not rethrown, so the caller always
                    // returns normally.
                    Console.WriteLine(string.Format("Error while UnSetConnectedDeviceAddres for IPAddress={0}, ProcessId={1}, Exception:Message= {2}, Exception:Stacktrace={3}", ipAddress, processId, ex.Message, ex.StackTrace));
                }                
            }            
        }        
        #endregion
    }
}
