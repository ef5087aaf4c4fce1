/*
 * Serializable machine record that owns the device and topology lists and gives keyed and indexed
 * access to them. Devices and topology entries each get matching methods. Add returns the existing
 * entry for a known id instead of duplicating it, and remove ignores unknown ids. Get by id
 * returns null when the id is absent, and get by index throws outside the list. Every id-based
 * method rejects a null or empty id with ArgumentNullException. Lookups scan the whole list
 * linearly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MelteRel.StorageManager.Properties;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.StorageManager.DataMappers
{

    /// <summary>
    /// This class defines the machine's specific information i.e. Storage format for XML serialization.
    /// This include information for both hard wired system and components.
    /// </summary>
    [XmlRoot(ElementName = "Machine", IsNullable = true, Namespace = null)]
    public class MachineDataRecord : GenericDataRecord
    {
        /// <summary>
        /// Exposed through a getter only. Callers can change the returned list directly, which
        /// bypasses the duplicate check that AddDevice applies.
        /// </summary>
        private readonly List<DeviceDataRecord> devices = new List<DeviceDataRecord>();

        private readonly List<TopologyDataRecord> topologyEntries = new List<TopologyDataRecord>();

        /// <summary>
        /// Every new machine gets a fresh random GUID string as Id. Deserialization runs this
        /// constructor first and then overwrites the Id with the stored ID attribute when one is
        /// present.
        /// </summary>
        public MachineDataRecord()
        {
            //Create an ID
            Id = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Acquires the collection of harwired systems configured in this machine.
        /// </summary>
        public List<DeviceDataRecord> Devices
        {
            get { return devices; }
        }

        public void RemoveDevice(string deviceID)
        {
            if (string.IsNullOrEmpty(deviceID))
            {
                throw new System.ArgumentNullException();
            }

            DeviceDataRecord dataRecord = GetDeviceRecordByKey(deviceID);
            
            // A null lookup result means there is nothing to remove, so an unknown id is not an
            // error.
            if (dataRecord != null)
            {
                devices.Remove(dataRecord);
            }
        }

        public DeviceDataRecord AddDevice(string deviceID)
        {
            if (string.IsNullOrEmpty(deviceID))
            {
                throw new System.ArgumentNullException();
            }
            
            DeviceDataRecord dataRecord = GetDeviceRecordByKey(deviceID);
            
            // Looking up first keeps ids unique: adding "A" twice returns the same record and the
            // list still holds one entry.
            if (dataRecord == null)
            {
                dataRecord = new DeviceDataRecord(deviceID);
                devices.Add(dataRecord);
            }

            return dataRecord;
        }

        public DeviceDataRecord GetDevice(string deviceID)
        {
            if (string.IsNullOrEmpty(deviceID))
            {
                throw new System.ArgumentNullException();
            }
           
            // Returns null when no device has this id; DTMTableProxy and GetDeviceData rely on
            // that null.
            return GetDeviceRecordByKey(deviceID);
        }

        public DeviceDataRecord GetDeviceByIndex(int index)
        {
            // The index must lie between 0 and Count - 1. With three devices, index 3 or -1 throws
            // ArgumentOutOfRangeException.
            if (index < 0 || index >= devices.Count)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            if (devices.Count == 0)
            {
                throw new DBAdapterException(Resources.Exception_RecordNotFound);
            }
            return devices[index];
        }

        public List<TopologyDataRecord> Topology
        {
            get { return topologyEntries; }
        }

        public void RemoveTopologyEntry(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                throw new System.ArgumentNullException();
            }

            TopologyDataRecord dataRecord = GetTopologyRecordByKey(entryId);
            if (dataRecord != null)
            {
                topologyEntries.Remove(dataRecord);
            }
        }

        public TopologyDataRecord AddTopologyEntry(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                throw new System.ArgumentNullException();
            }

            TopologyDataRecord dataRecord = GetTopologyRecordByKey(entryId);

            // Same add-or-return rule as AddDevice, creating a TopologyDataRecord for a new id.
            if (dataRecord == null)
            {
                dataRecord = new TopologyDataRecord(entryId);
                topologyEntries.Add(dataRecord);
            }

            return dataRecord;
        }

        public TopologyDataRecord GetTopologyEntry(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                throw new System.ArgumentNullException();
            }

            return GetTopologyRecordByKey(entryId);
        }

        public TopologyDataRecord GetTopologyEntryByIndex(int index)
        {
            // Same range rule as GetDeviceByIndex, applied to the topology list.
            if (index < 0 || index >= topologyEntries.Count)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            if (topologyEntries.Count == 0)
            {
                throw new DBAdapterException(Resources.Exception_RecordNotFound);
            }
            return topologyEntries[index];
        }


        #region "Helper Functions"
        /// <returns>Could be null in case a record with the Guid could not be found.</returns>
        private DeviceDataRecord GetDeviceRecordByKey(string deviceId)
        {
            DeviceDataRecord deviceDataRecord = null;
            // The loop has no break, so if the list ever held two records with the same id, the
            // last one is returned.
            foreach (DeviceDataRecord device in devices)
            {
                if (device.Id == deviceId)
                {
                    deviceDataRecord = device;
                }
                //no else needed.
            }
            return deviceDataRecord;
        }

        private TopologyDataRecord GetTopologyRecordByKey(string entryID)
        {
            TopologyDataRecord topologyDataRecord = null;
            // Has no early exit either; the last match wins, and null is returned when there is no
            // match.
            foreach (TopologyDataRecord topologyEntry in topologyEntries)
            {
                if (topologyEntry.Id == entryID)
                {
                    topologyDataRecord = topologyEntry;
                }
                    //no else needed.
            }

            return topologyDataRecord;
        }
        #endregion
    }
}
