using System;
using System.Xml.Serialization;
namespace MelteRel.ApplicationBase.Common.DataObjects.DeviceHelpData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum HelpItemTypeFileItemFileType
    {
        
        /// <remarks/>
        chm,
        
        /// <remarks/>
        pdf,
        
        /// <remarks/>
        html,
    }
}
