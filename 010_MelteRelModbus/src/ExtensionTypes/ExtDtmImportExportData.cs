/*
 * Carries a single IsIpv6 flag through custom serialization. GetObjectData writes it under the key
 * "IsIpv6" and the deserialization constructor reads it back under the same key, so the two keys
 * must stay identical.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace MelteRel.Modbus.ExtensionTypes
{
    [Serializable]
    public class ExtDtmImportExportData : ISerializable
    {
        public ExtDtmImportExportData()
        { }
        public ExtDtmImportExportData(SerializationInfo info, StreamingContext context)
        {
            this.IsIpv6 = info.GetBoolean("IsIpv6");
        }

        public bool IsIpv6 { get; set; }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsIpv6", IsIpv6);
        }

        #endregion
    }
}
