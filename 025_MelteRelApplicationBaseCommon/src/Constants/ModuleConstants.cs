using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Constants
{
    /// <summary>
    /// WizardPageEnum
    /// </summary>
    public enum WizardPageEnum
    {
        /// <summary>
        /// Devices
        /// </summary>
        Devices,
        /// <summary>
        /// Topology
        /// </summary>
        Topology,
    }
    /// <summary>
    /// ModuleConstants
    /// </summary>
    public static class ModuleConstants
    {

        #region Constants

        #region DataDictionary
        /// <summary>
        /// Path to FDTDataTypeSchema.xml file
        /// </summary>
        public const string FDT_DATA_TYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";

        #endregion //DataDictionary

        #region Project
        /// <summary>
        /// Temp path for opening new project
        /// </summary>
        public const string PROJECT_TEMP_PATH = @"\Temp\Untitled Project.psx";
        #endregion //Project
        #region Topology
        /// <summary>
        /// Fdt root node
        /// </summary>
        public const string FDT_ROOTNODE_NAME = "fdt";
        /// <summary>
        /// Topology Function ID
        /// </summary>
        public const string TOPOLOGY_FUNCTION_ID = "0";

        /// <summary>
        /// Parameter Function ID
        /// </summary>
        public const string PARAMETER_FUNCTION_ID = "2";
        #endregion
        #region External Tools
        /// <summary>
        /// External tools toolbar name
        /// </summary>
        public const string EXTERNALTOOLS_TOOLBAR = "ExternalToolsToolBar";
        #endregion //External Tools

        #region Device Management

        /// <summary>
        /// Backslash separator, so paths built with it are Windows-style; joining with this
        /// constant yields paths like "folder\DeviceCatalogInfo.xml".
        /// </summary>
        public const string DIR_SEPERATOR = @"\";

        /// <summary>
        /// File name only, with no directory; callers prepend a folder using the separator above.
        /// </summary>
        public const string DEVICE_CATALOG_INFO = @"DeviceCatalogInfo.xml";

        /// <summary>
        /// ModbusRTU FDT device type UUID
        /// </summary>
        public const string MODBUS_FDT_UUID = "59629A40-285F-11DB-A98B-0800200C9A66";
        /// <summary>
        /// Modbus TCP DTM type UUID
        /// </summary>
        public const string MODBUS_TCP_UUID = "59629A41-285F-11DB-A98B-0800200C9A66";

        /// <summary>
        /// CANOpen DTM type UUID
        /// </summary>
        public const string CANOPEN_UUID = "5ACF9421-8950-4D76-845D-0DBA019A4944";

        /// <summary>
        /// FDT device group Modbus Serial protocol name
        /// </summary>
        public const string MBSL_PROTOCOL = "Modbus Serial";
        /// <summary>
        /// FDT device group Modbus TCP protocol name
        /// </summary>
        public const string MBTCP_PROTOCOL = "Modbus TCP";
        /// <summary>
        /// FDT device group Etherneth protocol name
        /// </summary>
        public const string ETH_PROTOCOL = "Ethernet";
        /// <summary>
        /// FDT device group CANOpen protocol name
        /// </summary>
        public const string CAN_PROTOCOL = "CANopen";

        #endregion //Device Management

        #endregion //Constants
    }
}
