using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class delimiters {
        
        private string segmentField;
        
        private string fieldField;
        
        private string componentField;
        
        private string subcomponentField;
        
        public delimiters() {
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string segment {
            get {
                return this.segmentField;
            }
            set {
                this.segmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string component {
            get {
                return this.componentField;
            }
            set {
                this.componentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("sub-component")]
        public string subcomponent {
            get {
                return this.subcomponentField;
            }
            set {
                this.subcomponentField = value;
            }
        }
    }
}
