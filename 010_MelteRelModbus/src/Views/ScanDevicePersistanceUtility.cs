#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using OEMFDTContainer.Runtime;
using MelteRel.Modbus.Properties;

#endregion

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Utility class to track last scanned information.
    /// This information is used to display the list of scanned devices
    /// in the supported profiles. This allow the capability to reload
    /// the last scanned devices and display the same to the user whenever
    /// user open the scan devices dialog again.
    /// </summary>
    public class ScanDevicePersistanceUtility
    {
        /// <summary>
        /// One list is shared by the whole process. Load and save both read and write this static
        /// field.
        /// </summary>
        static ScanDevicesPersistantInfoList _scanDevicesPersistantInfoList= new ScanDevicesPersistantInfoList();

        /// <summary>
        /// writes the last scanned device information into a file
        /// </summary>
        public static void SaveLastScanDeviceInformation()
        {
            Stream streamWriter = null;
            try
            {
                string folderPath = MelteRel.ApplicationBase.Common.Utility.ProgramDataDirectory ;
                string filenamewithpath =  Path.Combine(folderPath,"PersistedDeviceInfo.xml");


                // Nothing is written when the folder does not exist. The folder is never created
                // here, and all write errors are swallowed.
                if (Directory.Exists(folderPath))
                {
                    streamWriter = File.Open(filenamewithpath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(streamWriter, ScanDevicesPersistantInfoList);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Sets the last Connected DeviceInformation
        /// This is done because scandevice dialog does a Batch request to fetch the IDs of all the 
        /// listed devices. This matching the saved ID is done in the dialog class.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="scanIdentificationInfo"></param>
        public static void SetLastConnectedDeviceInformation(string connectionPoint, ScanIdentificationInfo scanIdentificationInfo)
        {
            // ScannedDeviceInfo adds an empty entry for an unknown connection point, so this check
            // never fails for a non-null list.
            ScanDevicesPersistantInfo  scanDeviceInfo = ScanDevicesPersistantInfoList.ScannedDeviceInfo(connectionPoint);
            if (scanDeviceInfo != null)            
            scanDeviceInfo.LastSelectedDevice = scanIdentificationInfo;
        }

        /// <summary>
        /// Loads the information about the scanned devices for all the supported profiles
        /// first time when the scan is done. This information is not refreshed or 
        /// not been done after any rescans.
        /// </summary>
        /// <returns>returns whether reloaded</returns>
        public static bool LoadLastScanDeviceInformation()
        {
            Stream streamWriter = null;
            bool reloaded = false;
            try
            {
                // Once a load has succeeded, the file is not read again, so changes made to the
                // file from outside are not seen until restart.
                if (ScanDevicesPersistantInfoList != null && ScanDevicesPersistantInfoList.Loaded)
                {
                    reloaded = true;
                    return reloaded;
                }
                string filenamewithpath =
                    Path.Combine(MelteRel.ApplicationBase.Common.Utility.ProgramDataDirectory,
                                 "PersistedDeviceInfo.xml");

                if (File.Exists(filenamewithpath))
                {
                    // Opened read-only with read sharing, so other readers can still open the file
                    // during the load.
                    streamWriter = File.Open(filenamewithpath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new PersistedDeviceInfoBinder();
                    // Replaces the whole list. Any entries added in memory before the first
                    // successful load are dropped.
                    ScanDevicesPersistantInfoList = (ScanDevicesPersistantInfoList)formatter.Deserialize(streamWriter);
                    // Marks the list so later calls skip the file. This is set after reading,
                    // whatever value was stored in the file.
                    if (ScanDevicesPersistantInfoList != null)
                        ScanDevicesPersistantInfoList.Loaded = true;
                    reloaded = true;
                }
            }
            catch (Exception)
            {
                // A missing file is not an error and returns false without touching the list. A
                // corrupt or rejected file also returns false.
                reloaded = false;
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            return reloaded;

        }      
        /// <summary>
        /// gets or sets the list of scanned ids, information and devices for each protocol.
        /// not used in the context of saving the last connected device id.
        /// </summary>
        public static ScanDevicesPersistantInfoList ScanDevicesPersistantInfoList
        {
            get { return _scanDevicesPersistantInfoList; }
            set { _scanDevicesPersistantInfoList = value; }
        }

        /// <summary>
        /// returns the list of recently scanned devices by returning the 
        /// devices with valid ids.
        /// </summary>
        /// <param name="scanIdentificationInfos"></param>
        /// <returns></returns>
        public static ScanIdentificationInfo[] GetDevicesWithValidId(ScanIdentificationInfo[] scanIdentificationInfos)
        {
            // A null input returns null, not an empty array. A non-null input always returns an
            // array, which may be empty.
            ScanIdentificationInfo[] devicesWithValidIds = null;
            if (scanIdentificationInfos != null)
            {
                List<ScanIdentificationInfo> tempdevicesWithValidIds = new List<ScanIdentificationInfo>();

                foreach (var scanInfo in scanIdentificationInfos)
                {
                    // Devices whose IdType text is empty are left out. The order of the rest is
                    // kept.
                    if (!string.IsNullOrEmpty(scanInfo.IdType.ToString()))
                        tempdevicesWithValidIds.Add(scanInfo);
                }
                devicesWithValidIds = tempdevicesWithValidIds.ToArray();
            }

            return devicesWithValidIds;
        }

        /// <summary>
        /// returns the last connected device info irrespective of connection point.
        /// </summary>
        /// <param name="connectionPoint">returns the connection point</param>
        /// <returns>Last connected device info.</returns>
        public static ScanIdentificationInfo GetLastConnectedDeviceInfo(out string connectionPoint)
        {
            var identificationInfo = default(ScanIdentificationInfo);
            connectionPoint = string.Empty;
            // Loads lazily, so this can be called before LoadLastScanDeviceInformation has run.
            if (ScanDevicesPersistantInfoList == null || !ScanDevicesPersistantInfoList.Loaded)
            {
                LoadLastScanDeviceInformation();
            }
            if (ScanDevicesPersistantInfoList != null)
            {
                var scanDevicesPersistantInfo = ScanDevicesPersistantInfoList.GetLastConnectedDevice();

                if (scanDevicesPersistantInfo != null)
                {
                    // The stored key is turned into a display name. A key not listed in
                    // GetTranslatedString yields an empty string while the device info is still
                    // returned.
                    connectionPoint = GetTranslatedString(scanDevicesPersistantInfo.ConnectionPoint);
                    identificationInfo = scanDevicesPersistantInfo.LastSelectedDevice;
                }
            }
            return identificationInfo;
        }

        /// <summary>
        /// Gets the string to be displayed/sent in the event.
        /// This is to overcome the issue of scandevice dialog having 
        /// the last connected device persisted and if the user selects
        /// RemoteGateway,ModbusTCP or Other which have been configured only in the
        /// scan devices dialog,throws an "App has stopped working" issue.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <returns></returns>
        private static string GetTranslatedString(string connectionPoint)
        {
            string returnString = string.Empty;
            // Keys are matched case-sensitively. Any other key, including null, returns an empty
            // string.
            switch (connectionPoint)
            {
                case "Bluetooth":
                    returnString = Resources.Message_Bluetooth;
                    break;
                case "Canopen":
                    returnString = Resources.Message_CANOpen;
                    break;
                case "ModbusSerial":
                    returnString = Resources.Message_ModbusSerial;
                    break;
                case "MBTCP":
                    returnString = Resources.Message_ModbusTCP;
                    break;
                case "Ethernet":
                    returnString = Resources.Message_ModbusIPV6;
                    break;
                case "RemoteGateway":
                    returnString = Resources.Message_Remotegateway;
                    break;
                default:
                    returnString = string.Empty;
                    break;
            }
            return returnString;
        }

        /// <summary>
        /// saves the information about the last communicated device.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="scanInfo"></param>
        public static void SaveLastCommunicatedDeviceInfo(string connectionPoint, ScanIdentificationInfo scanInfo)
        {
            // The file is loaded before this entry is changed. Otherwise the save below would
            // write a list holding only this entry and lose the stored scans for every connection
            // point.
            if (ScanDevicesPersistantInfoList == null ||
                !ScanDevicesPersistantInfoList.Loaded)
                LoadLastScanDeviceInformation();
            if (ScanDevicesPersistantInfoList != null)
            {
                // GetLastConnectedDevice never returns null, because it adds the entry when it is
                // missing, so no null check is needed here.
                var existingDevice = ScanDevicesPersistantInfoList.GetLastConnectedDevice();
                existingDevice.ConnectionPoint = connectionPoint;
                existingDevice.LastSelectedDevice = scanInfo;
                SaveLastScanDeviceInformation();
            }
        }

        /// <summary>
        /// returns the protocol name
        /// </summary>
        /// <param name="protocolId"></param>
        /// <returns></returns>
        public static string GetProtocolName(string protocolId)
        {
            // Maps a communication component ID to its display name. The match is exact and
            // case-sensitive, and an unknown ID gives an empty string.
            switch (protocolId)
            {
                case "59629A40-285F-11DB-A98B-0800200C9A66":
                    return "Modbus Serial Communication DTM";
                case "59629A41-285F-11DB-A98B-0800200C9A66":
                    return "Modbus TCP Communication DTM";
                case "5ACF9421-8950-4D76-845D-0DBA019A4944":
                    return "CANopen CommunicationDTM";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Restricts the types that may be read back from the persisted device information file
        /// and from the additional connection settings file.
        /// </summary>
        public sealed class PersistedDeviceInfoBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves each type named in the file and throws for any type that fails IsAllowed.
            /// The exception escapes Deserialize and is caught by the reader: for example,
            /// LoadLastScanDeviceInformation then returns false and keeps the in-memory list unchanged.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in persisted device information: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // An array is judged by its element type, so ScanIdentificationInfo[] passes
                // exactly when ScanIdentificationInfo does.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Every generic argument must pass as well. For example, Dictionary<string,
                // ScanDevicesPersistantInfo> is allowed because string and
                // ScanDevicesPersistantInfo both pass.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                    return false;
                Assembly assembly = type.Assembly;
                if (assembly == typeof(ScanDevicesPersistantInfoList).Assembly ||
                    assembly == typeof(ScanIdentificationInfo).Assembly)
                    return true;
                // From the core library, only types in the System and System.Collections.Generic
                // namespaces are accepted. Delegates and the delegate serialization holder are
                // excluded even inside those namespaces.
                return assembly == typeof(object).Assembly &&
                       !typeof(Delegate).IsAssignableFrom(type) &&
                       type.Name != "DelegateSerializationHolder" &&
                       (type.Namespace == "System" || type.Namespace == "System.Collections.Generic");
            }
        }
    }


    /// <summary>
    /// Class to maintain the information about the scanned devices and the IDs
    /// </summary>
    [Serializable]
    public class ScanDevicesPersistantInfo
    {
        ScanIdentificationInfo lastSelectedDevice;
        ScanIdentificationInfo[] scanInfos;

        public string LastScanDateTime { get; set; }
        public string ConnectionPoint { get; set; }

        /// <summary>
        /// Stores the last scanned device info
        /// </summary>
        public ScanIdentificationInfo LastSelectedDevice
        {
            get
            {
                // An entry whose IdType text is empty reads back as null, so callers see "no
                // device" rather than a device without an ID.
                if (lastSelectedDevice != null && !string.IsNullOrEmpty(lastSelectedDevice.IdType.ToString()))
                    return lastSelectedDevice;
                else
                    return null;
            }
            set { lastSelectedDevice = value; }
        }

        /// <summary>
        /// Stores the list of scanned devices for the connection point.
        /// </summary>
        public ScanIdentificationInfo[] ScanInfos
        {
            get { return scanInfos; }
            set { scanInfos = value; }
        }

    }

    [Serializable]
    public class ScanDevicesPersistantInfoList
    {

        /// <summary>
        /// Starts empty with Loaded false, so the first lazy access tries to read the file.
        /// </summary>
        public ScanDevicesPersistantInfoList()
        {
            ScannedDevicesList = new Dictionary<string, ScanDevicesPersistantInfo>();
        }
        //List of recently scanned devices. the first node along will be the 
        //information about the last connected device across all protocols
        private Dictionary<string, ScanDevicesPersistantInfo> ScannedDevicesList { get; set; }

        public bool Loaded { get; set; }

        /// <summary>
        /// returns the recently scanned devices list for each connection point
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <returns></returns>
        public ScanDevicesPersistantInfo ScannedDeviceInfo(string connectionPoint)
        {
            ScanDevicesPersistantInfo scanDeviceInfo;
            if (ScannedDevicesList.ContainsKey(connectionPoint))
            {
                scanDeviceInfo = ScannedDevicesList[connectionPoint];
            }
            else
            {
                var persistantInfo = new ScanDevicesPersistantInfo();
                persistantInfo.ConnectionPoint = connectionPoint;
                // New entries are stored in the dictionary at once, so repeated lookups for the
                // same key return the same object.
                ScannedDevicesList.Add(connectionPoint, persistantInfo);
                scanDeviceInfo = persistantInfo;
            }
            return scanDeviceInfo;
        }

        /// <summary>
        /// returns the last connected dveice information.
        /// this is irrespective of the connection point.
        /// </summary>
        /// <returns></returns>
        public ScanDevicesPersistantInfo GetLastConnectedDevice()
        {
            ScanDevicesPersistantInfo scanDeviceInfo;
            // The "LAST_CONNECTED" key shares the dictionary with the connection-point keys.
            // ScannedDeviceInfo("LAST_CONNECTED") would therefore return this same entry.
            if (ScannedDevicesList.ContainsKey("LAST_CONNECTED"))
            {
                scanDeviceInfo = ScannedDevicesList["LAST_CONNECTED"];
            }
            else
            {

                // Unlike connection-point entries, this entry leaves ConnectionPoint null until
                // SaveLastCommunicatedDeviceInfo sets it.
                var persistantInfo = new ScanDevicesPersistantInfo();
                ScannedDevicesList.Add("LAST_CONNECTED", persistantInfo);
                scanDeviceInfo = persistantInfo;
            }
            return scanDeviceInfo;
        }


    }

}
