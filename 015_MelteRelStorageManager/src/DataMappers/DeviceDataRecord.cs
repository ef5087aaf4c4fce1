using System.Xml.Serialization;

namespace MelteRel.StorageManager.DataMappers
{
    /// <summary>
    /// This class defines the storage format of Device information in XML.
    /// This subclasses the GenericdataRecord class.
    /// </summary>
    [XmlRoot(ElementName = "LogicalDevice", IsNullable = true, Namespace = null)]
    public class DeviceDataRecord : GenericDeviceRecord
    {
        public DeviceDataRecord()
        {
        }

        public DeviceDataRecord(string id) : base(id)
        {
        }
    }
}
