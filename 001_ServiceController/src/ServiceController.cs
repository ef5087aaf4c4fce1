/*
 * Controls one Windows service, named at construction. IsServiceAvailable searches the local
 * machine's services and, only when one matches, creates the system controller that StartService,
 * IsServiceRunning and Dispose act on. Until that happens, those methods return false or do
 * nothing. StartService starts a stopped service and waits up to the given number of milliseconds.
 * Timeouts and invalid operations are written to the event log and reported as false.
 */
using System;
using System.Linq;
using LogManager;
using System.Diagnostics;
namespace ServiceController
{
    public class ServiceController :IServiceController, IDisposable
    {
        private string serviceName;
        /// <summary>
        /// Null until IsServiceAvailable finds a service with a matching name.
        /// </summary>
        private System.ServiceProcess.ServiceController service;
        public ServiceController(string serviceName) 
        {
            this.serviceName = serviceName;
        }
        public bool IsServiceAvailable()
        {
            bool serviceExist = false;
            try
            {
                // "." names the local machine, and names are compared with exact, case-sensitive
                // string equality.
                serviceExist = System.ServiceProcess.ServiceController.GetServices(".").Any(s => s.ServiceName == serviceName);
                if (serviceExist)
                {
                    service = new System.ServiceProcess.ServiceController(serviceName);
                }

            }
            catch (InvalidOperationException ex)
            {
                EventLogManager.Write("SoMove.ServiceController", "IPV6ServiceLog",
                ex.Message, EventLogEntryType.Error, 10004);
            }
            return serviceExist;
        }
        public bool StartService(int timeout)
        {
            bool started = false;
            try
            {
                if (service != null)
                {
                    // For example, a timeout of 5000 gives a five-second wait for the Running
                    // status.
                    TimeSpan serviceTimeout = TimeSpan.FromMilliseconds(timeout);
                    // A service that is already running counts as started without calling Start or
                    // waiting.
                    if (service.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        service.Start();
                        service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, serviceTimeout);
                    }
                    // Reached only when Start and WaitForStatus returned without throwing.
                    started = true;
                }
                
            }
            catch (System.ServiceProcess.TimeoutException ex)
            {
                EventLogManager.Write("SoMove.ServiceController", "IPV6ServiceLog",
                ex.Message, EventLogEntryType.Error, 10003);
                started = false;
            }
            catch (InvalidOperationException ex)
            {
                EventLogManager.Write("SoMove.ServiceController", "IPV6ServiceLog",
                ex.Message, EventLogEntryType.Error, 10003);
                started = false;
            }
            return started;
        }
        public bool IsServiceRunning()
        {
            bool started = false;
            // Returns false when IsServiceAvailable has not found the service.
            if (service != null)
            {
                started = service.Status == System.ServiceProcess.ServiceControllerStatus.Running;
            }
            return started;
        }
        public void Dispose()
        {
            if(service != null)
            {
                service.Dispose();
            }
            
        }
    }
}
