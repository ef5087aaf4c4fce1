using System.Xml.Serialization;

namespace MelteRel.ApplicationBase.Module.DataObjects.DeviceConversionData
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SupportedConversions {
        
        private SupportedConversionsDeviceType[] sourceDeviceTypesField;
        
        private SupportedConversionsApplicationType[] applicationTypesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DeviceType", IsNullable=false)]
        public SupportedConversionsDeviceType[] SourceDeviceTypes {
            get {
                return this.sourceDeviceTypesField;
            }
            set {
                this.sourceDeviceTypesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ApplicationType", IsNullable=false)]
        public SupportedConversionsApplicationType[] ApplicationTypes {
            get {
                return this.applicationTypesField;
            }
            set {
                this.applicationTypesField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SupportedConversionsDeviceType {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SupportedConversionsApplicationType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LocalizedInfo")]
        public SupportedConversionsApplicationTypeLocalizedInfo[] LocalizedInfo { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SupportedConversionsApplicationTypeLocalizedInfo {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int id { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
