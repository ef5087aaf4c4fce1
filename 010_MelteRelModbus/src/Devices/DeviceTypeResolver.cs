/*
 * Creates a device of type T for the given IP address, sets its IP, opens its connection and
 * returns it as a Device.
 */
using MelteRel.Modbus.src.Views.IPV6;
using SoMoveIPV6Service;

namespace MelteRel.Modbus.src.Devices
{
    public class DeviceTypeResolver<T> where T : Device, new()
    {
        public static Device Create(string ip)
        {
            T obj = new T();
            obj.IP = ip;
            obj.OpenConnection();
            return (Device)obj;
        }
    }
}
