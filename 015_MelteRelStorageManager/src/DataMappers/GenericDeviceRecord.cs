/*
 * Adds a device configuration stream, a protocol id and a stream identifier to the generic record.
 * DataStream copies on get and set in the same way as EngineeringData. FlattenedDataStream renders
 * the stream as an uppercase hex string and parses one back. DataGuid is a read-only view of Id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using System;

namespace MelteRel.StorageManager.DataMappers
{

    /// <summary>
    /// This class defines the machine's specific information i.e. Storage format for XML serialization.
    /// This include information for both hard wired system and components.
    /// </summary>
    public abstract class GenericDeviceRecord : GenericDataRecord
    {
        private byte[] dataStream;
        private string protocolId = null;
        private string flattenedDataStreamId;


        protected GenericDeviceRecord()
        {
        }

        protected GenericDeviceRecord(string id) : base(id)
        {
        }

        [XmlIgnore]
        public virtual byte[] DataStream
        {
            get
            {
                //this to avoid the binding of internal variable to outside world.                
                if (dataStream == null)
                    return new byte[0];

                byte[] dataCopy = new byte[dataStream.Length];
                dataStream.CopyTo(dataCopy, 0);
                return dataCopy;
            }
            set
            {
                // A null value is ignored, keeping the old stream; any other array is copied so
                // the caller's later changes do not reach the record.
                if (value != null)
                {
                    dataStream = new byte[value.Length];
                    value.CopyTo(dataStream, 0);
                }
            }
        }

        [XmlElement(ElementName = "DataStreamId")]
        public string FlattenedDataStreamId
        {
            get { return flattenedDataStreamId; }
            set { flattenedDataStreamId = value; }
        }

        [XmlIgnore]
        [XmlElement("DeviceData")]
        public virtual string FlattenedDataStream
        {
            get
            {
                if (dataStream == null)
                    return string.Empty;

                // Two uppercase hex digits per byte, so {0x01, 0x2C} gives "012C".
                StringBuilder stringBuff = new StringBuilder(dataStream.Length);
                foreach (byte value in dataStream)
                {
                    stringBuff.AppendFormat("{0:X2}", value);
                }
                return stringBuff.ToString();
            }
            set
            {
                // Unlike the DataStream setter, this assigns the parsed array directly. The array
                // is newly created, so nothing else refers to it. An empty string yields an empty
                // array, which replaces the old stream.
                byte[] data = ConvertStringToByteArray(value);
                dataStream = data;
            }
        }

        [XmlElement("DataGuid")]
        public virtual string DataGuid
        {
            get { return Id; }
        }

        [XmlElement("ProtocolId")]
        public virtual string ProtocolID
        {
            get { return protocolId; }
            set { protocolId = value; }
        }
    }
}
