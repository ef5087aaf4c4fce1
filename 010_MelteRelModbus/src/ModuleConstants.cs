namespace MelteRel.Modbus
{
    /// <summary>
    /// Constant values for domain module
    /// </summary>
    public static class ModuleConstants
    {
        //Vendor values
        public const string MODBUS_FDT_UUID = "59629A40-285F-11DB-A98B-0800200C9A66";
        /// <summary>
        /// Differs from the serial UUID only in its ninth hex digit, so copy these values exactly
        /// when matching.
        /// </summary>
        public const string MODBUS_TCP_UUID = "59629A41-285F-11DB-A98B-0800200C9A66";
        public const string CANOPEN_UUID = "5ACF9421-8950-4D76-845D-0DBA019A4944";
        /// <summary>
        /// Function codes are strings, not integers, so compare them with string equality.
        /// </summary>
        public const string CUSTOM_MODBUS_FUNC_MBSERIAL = "10101";
        public const string CUSTOM_MODBUS_FUNC_BLUETOOTH = "10102";
        /// <summary>
        /// Unlike the Modbus codes, this code has four digits.
        /// </summary>
        public const string CUSTOM_CANOPEN_FUNC = "1231";
        public const string DEFAULT_CONNECTION_STORAGE_FILE = "DefaultConnectSettings.xml";
        public const string PERSISTED_DEVICE_STORAGE_FILE = "PersistedDeviceInfo.xml";
        public const string MODBUS_SL_COMM_CONFIG = "ModbusSL.CommConfig";
        /// <summary>
        /// Manifest resource names are the root namespace plus folder path with dots, so moving or
        /// renaming the XML file breaks this lookup.
        /// </summary>
        public const string EMBED_MBSERIAL_CONFIG_PATH = "MelteRel.Modbus.data.Xml.ModbusSLCommConfig.xml";
        /// <summary>
        /// These display names must match the installed DTM names character for character; the
        /// CANopen one has no space before "CommunicationDTM".
        /// </summary>
        public const string MODBUS_SERIAL_CONNECTION = "Modbus Serial Communication DTM";
        public const string MODBUS_TCP_CONNECTION = "Modbus TCP Communication DTM";
        public const string CANOPEN_CONNECTION = "CANopen CommunicationDTM";
        
        ///<summary>
        ///string specifies the filename of the ModbusSerial DTM settings
        ///</summary>
        public const string MBSL_SETTINGS = "ModbusSerial.xml";

        ///<summary>
        ///string specifies the filename of the ModbusTCP DTM settings
        ///</summary>
        public const string MBTCP_SETTINGS = "ModbusTCP.xml";

        ///<summary>
        ///string specifies the filename of the CANopen DTM settings
        ///</summary>
        public const string CAN_OPEN_SETTINGS = "CanOpen.xml";

        ///<summary>
        ///string specifies the filename of the Ethernet DTM settings
        ///</summary>
        public const string ETHERNET_SETTINGS = "Ethernet.xml";

        ///<summary>
        ///string specifies the connection settings file of module
        ///</summary>
        public const string ADDL_CONNECTION_SETTINGS_FILE = "AdditionalConnectionSettings.xml";

        //IPV6 Data modal file embedded resource path
        public const string IPV6_SCANINFO_DATAMODAL_PATH = "MelteRel.Modbus.data.Xml.IPV6ScannedDeviceInfoDataModal.xml";

        // Protocol strings
        public const string MBSL_PROTOCOL = "Modbus Serial";
        /// <summary>
        /// Protocol names are plain text with spaces, unlike the settings file names.
        /// </summary>
        public const string MBTCP_PROTOCOL = "Modbus TCP";
        public const string ETH_PROTOCOL = "Ethernet";
        public const string CAN_PROTOCOL = "CANopen";

    }
}
