using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="mapping-node", Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    public partial class mappingnode {
        
        private string xmltagField;
        
        public mappingnode() {
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string xmltag {
            get {
                return this.xmltagField;
            }
            set {
                this.xmltagField = value;
            }
        }
    }
}
