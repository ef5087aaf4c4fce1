using Microsoft.Practices.CompositeUI;

namespace MelteRel.Modbus
{
    /// <summary>
    /// CAB module of the Modbus connection part (SoMove.Modbus in the module catalog). Loading it
    /// adds its [Service] classes (ScannerService, IPV6UIScanManager) to the root work item; the
    /// action catalog finds its actions (ConfigureDefaultConnectionPointAction,
    /// EditMonoDropConnectionAction) in the loaded assembly.
    /// </summary>
    public class ModbusModule : ModuleInit
    {
    }
}
