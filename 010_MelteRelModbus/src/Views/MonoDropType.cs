namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Available monodrops for configuration view.
    /// </summary>
    public enum MonoDropType
    {
        /// <summary>
        /// Declaration order fixes the numbers: ModbusSerial is 0 and Ethernet is 5.
        /// </summary>
        ModbusSerial,
        Bluetooth,
        MBTCP,
        Canopen,
        RemoteGateway,
        Ethernet,
        None
    }
}
