/*
 * Holds one data item in read-only fields that are set once in the constructor: an id, a
 * timestamp, quality bits, an error flag and its text, a value and its declared Type. Callers read
 * these through the getters. GetXmlElement turns the quality bits into a DtmItem element, with
 * TimeStamp and Quality children, inside a document the caller supplies.
 */
using System;
using System.Xml;

namespace MelteRel.ApplicationBase.Interface.Data
{
    public class DtmItemData
    {
        readonly string id; 
        readonly DateTime dateTime;
        readonly string qualityBits;
        readonly bool hasError;
        readonly string errorDescription;
        /// <summary>
        /// Value is held as object, so value types arrive boxed. DataType records whatever Type the
        /// caller passes, and nothing checks that it matches the value.
        /// </summary>
        readonly object value;
        readonly Type dataType;

        /// <summary>
        /// Stores each argument unchanged with no checks, so a null id, qualityBits or value
        /// reaches the getters as is.
        /// </summary>
        public DtmItemData(string errorDescription, DateTime dateTime, string id, string qualityBits, bool hasError, object value, Type dataType)
        {
            this.errorDescription = errorDescription;
            this.dataType = dataType;
            this.value = value;
            this.hasError = hasError;
            this.qualityBits = qualityBits;
            this.id = id;
            this.dateTime = dateTime;
        }

        public DtmItemData(string xmlBuffer, Type dataType)
        {
            ParseXml();
            
            this.dataType = dataType;
        }

        void ParseXml()
        {
        }

        #region properties

        public string Id
        {
            get { return id; }
        }

        public DateTime DateTime
        {
            get { return dateTime; }
        }

        public string QualityBits
        {
            get { return qualityBits; }
        }

        public bool HasError
        {
            get { return hasError; }
        }

        public string ErrorDescription
        {
            get { return errorDescription; }
        }

        public Object Value
        {
            get { return value; }
        }

        public Type DataType
        {
            get { return dataType; }
        }

        #endregion

        /// <summary>
        /// The returned element is created by doc but not appended to it, so the caller must insert
        /// it where it belongs.
        /// </summary>
        public XmlElement GetXmlElement(XmlDocument doc)
        {
            XmlElement dtmItemElement = doc.CreateElement("DtmItem");

            XmlElement timestampElement = doc.CreateElement("TimeStamp");
            
            string dtmTimeStamp = System.DateTime.Now.ToString(@"yyyy-MM-ddThh:mm:ss");

            XmlAttribute dtmTimeStampAttribute = doc.CreateAttribute("fdt:time");
            dtmTimeStampAttribute.Value = dtmTimeStamp;
            timestampElement.Attributes.Append(dtmTimeStampAttribute);

            XmlElement qualityElement = doc.CreateElement("Quality");
            XmlAttribute qualityBitsAttribute = doc.CreateAttribute("qualityBits");
            qualityBitsAttribute.Value = qualityBits;
            qualityElement.Attributes.Append(qualityBitsAttribute);

            // This append order puts TimeStamp before Quality in the output.
            dtmItemElement.AppendChild(timestampElement);
            dtmItemElement.AppendChild(qualityElement);

            return dtmItemElement;
        }

        public string GetXmlBuffer()
        {
            return string.Empty;
        }
    }
}
