using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("sub-component", Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class subcomponent : mappingnode {
        
        private bool requiredField;
        
        public subcomponent() {
            this.requiredField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
    }
}
