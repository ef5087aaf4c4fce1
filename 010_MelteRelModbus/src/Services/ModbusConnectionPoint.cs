/*
 * Adds no behavior of its own: it builds a ConnectionPoint by passing the given DTM list item to
 * the base constructor.
 */
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using OEMFDTContainer.Runtime;

namespace MelteRel.Modbus.Services
{
    public class ModbusConnectionPoint : ConnectionPoint
    {
        public ModbusConnectionPoint(IDTMListItem dtmListItem)
            : base(dtmListItem)
        {
            
        }
    }
}
