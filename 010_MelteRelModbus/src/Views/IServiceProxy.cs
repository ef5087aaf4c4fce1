/*
 * Starts and stops IPv6 discovery. Start reports success as a bool, and IsServiceStarted is a
 * settable started flag.
 */
using System.CodeDom.Compiler;
using System.ServiceProcess;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.Modbus.Views
{
    public interface IServiceProxy
    {
        bool StartIpv6Discovery();
        void StopIpv6Discovery();
        bool IsServiceStarted { get; set; }         
    }    
}
