namespace MelteRel.ApplicationBase.Common.DataObjects.DeviceHelpData {
    using System.Xml.Serialization;
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System;
    using System.ComponentModel;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpItemType {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("FileItem", typeof(HelpItemTypeFileItem))]
        [System.Xml.Serialization.XmlElementAttribute("MenuItem", typeof(HelpItemTypeMenuItem))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
