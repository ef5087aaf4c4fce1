/*
 * Base for the XML-serialized project, machine, device and topology records, holding id, name,
 * description, custom attributes, attachments and engineering data. Engineering data lives in a
 * private byte array. EngineeringData copies it on both get and set, and FlattenedEngineeringData
 * converts it to and from an uppercase hex string through ConvertStringToByteArray. Id and Name
 * serialize as attributes, and the text fields as elements. The visitor methods accept any
 * argument and return true; ProjectRecord overrides them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Globalization;
using MelteRel.ApplicationBase.Interface.ProjectManagement;


namespace MelteRel.StorageManager.DataMappers
{
    /// <summary>
    /// Class describes the storage format of Project information in XML.
    /// This maps to the root XML file which has all the project information.
    /// This acts as the base class for Project and Machines Record.
    /// </summary>
    public abstract class GenericDataRecord : IVisitable
    {
        private string id;
        private string name;
        private byte[] engineeringData;
        private string customAttributes;
        private string description;
        private string flattenedEngineeringDataId;

        /// <summary>
        /// Starts as an empty list so a freshly built record has no null Attachments; the setter
        /// can still replace it with another list or null.
        /// </summary>
        private List<AttachmentInfo> attachments = new List<AttachmentInfo>();

        [XmlElement("Attachments")]
        public List<AttachmentInfo> Attachments
        {
            get { return attachments; }
            set { attachments = value; }
        }


        protected GenericDataRecord()
        {
        }

        protected GenericDataRecord(string id)
        {
            this.id = id;
        }

        [XmlAttribute(AttributeName = "ID")]
        public virtual string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute(AttributeName = "Name")]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlIgnore]
        public virtual byte[] EngineeringData
        {
            get
            {
                //Return a copy to avoid binding the internal variable to the outside world.
                byte[] dataCopy;
                // When nothing is stored, a new empty array is returned, so this getter never
                // returns null.
                if (engineeringData != null)
                {
                    dataCopy = new byte[engineeringData.Length];
                    engineeringData.CopyTo(dataCopy, 0);
                }
                else
                {
                    dataCopy = new byte[0];
                }
                return dataCopy;
            }
            set
            {
                // A null value is ignored rather than clearing the data, so the earlier bytes
                // remain. An empty array does replace them.
                if (value != null)
                {
                    engineeringData = new byte[value.Length];
                    value.CopyTo(engineeringData, 0);
                }
            }
        }

        /// <summary>
        /// Holds an identifier string serialized as the EngineeringDataId element; it is set
        /// independently and not derived from the bytes.
        /// </summary>
        [XmlElement(ElementName = "EngineeringDataId")]
        public string FlattenedEngineeringDataId
        {
            get { return flattenedEngineeringDataId; }
            set { flattenedEngineeringDataId = value; }
        }

        [XmlIgnore]
        [XmlElement("CustomData")]
        public virtual string FlattenedEngineeringData
        {
            get
            {
                if (engineeringData != null)
                {
                    // Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
                    // The capacity is only a starting size, and the text grows to twice the byte
                    // count.
                    StringBuilder stringBuff = new StringBuilder(engineeringData.Length);
                    foreach (byte value in engineeringData)
                    {
                        stringBuff.AppendFormat("{0:X2}", value);
                    }
                    return stringBuff.ToString();
                }
                else
                    return string.Empty;
            }
            set
            {
                // Goes through the EngineeringData setter, so the freshly parsed array is copied
                // once more into the field.
                byte[] data = ConvertStringToByteArray(value);
                EngineeringData = data;
            }
        }


        [XmlElement("CustomAttributes")]
        public virtual string CustomAttributes
        {
            get { return customAttributes; }
            set { customAttributes = value; }
        }

        [XmlElement("Description")]
        public virtual string Description
        {
            get { return description; }
            set { description = value; }
        }

        // This member is not serialized into the Project.xml file
        
        [XmlIgnore]
        [XmlAttribute("ProjectTempPath")]
        public virtual string ProjectTempPath { get; set; }



        protected static byte[] ConvertStringToByteArray(String dataString)
        {
            // Integer division drops an odd trailing character, so "0AF" yields the single byte
            // 0x0A. A non-hex pair makes byte.Parse throw FormatException, and a null string
            // throws on Length.
            int bufferSize = (dataString.Length) / 2;
            byte[] bufferElement = new byte[bufferSize];
            for (int index = 0; index < bufferSize; ++index)
            {
                byte value = byte.Parse(dataString.Substring(index * 2, 2), NumberStyles.HexNumber);
                bufferElement[index] = value;
            }
            return bufferElement;
        }

        #region IVisitable Members

        /// <summary>
        /// The base versions copy nothing and report success.
        /// </summary>
        public virtual bool VisitForUpdate(object data)
        {
            return true;
        }

        public virtual bool VisitToUpdate(object data)
        {
            return true;
        }

        #endregion
    }
}
