#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesTrackingNumber : BusinessObject {
        
        private SalesTrackingNumberKey keyField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        public SalesTrackingNumberKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
}

#pragma warning restore 1591
