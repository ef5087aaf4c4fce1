/*
 * Holds an address and an EStatus value; outside code can fill them only through SetStatus, since
 * both setters are private.
 */
using SoMoveIPV6Service;

namespace MelteRel.Modbus.src.Views.IPV6
{
    public class IPV6DeviceStatus
    {
        public EStatus Status { get; private set; }
        public string Address { get; private set; }

        public static IPV6DeviceStatus SetStatus(string Address, EStatus eStatus)
        {
            IPV6DeviceStatus status = new IPV6DeviceStatus() { Address = Address, Status = eStatus };
            return status;
        }
    }
}
