using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace MelteRel.Modbus.ExtensionTypes
{
    /// <summary>
    /// wrapper class so can be serialized without interface cannot be serialized . Not a very good idea to have serializable in Frame/ Core. 
    /// </summary>
    [Serializable]
    public class FrameProject : ISerializable
    {
        public FrameProject()
        {}
        /// <summary>
        /// Kept as object so any project can be wrapped. The runtime value must itself be
        /// serializable, or serialization fails.
        /// </summary>
        public object Project { get; set; }

        public FrameProject(SerializationInfo info, StreamingContext context)
        {
            // The "Project" key must match the one written in GetObjectData.
            this.Project = info.GetValue("Project", typeof(object));
        }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Project", Project);
        }

        #endregion
    }
}
