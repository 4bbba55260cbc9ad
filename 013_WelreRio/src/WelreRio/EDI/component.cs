using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class component : mappingnode {
        
        private subcomponent[] subcomponentField;
        
        private bool requiredField;
        
        private bool truncatableField;
        
        public component() {
            this.requiredField = false;
            this.truncatableField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sub-component")]
        public subcomponent[] subcomponent {
            get {
                return this.subcomponentField;
            }
            set {
                this.subcomponentField = value;
            }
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
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool truncatable {
            get {
                return this.truncatableField;
            }
            set {
                this.truncatableField = value;
            }
        }
    }
}
