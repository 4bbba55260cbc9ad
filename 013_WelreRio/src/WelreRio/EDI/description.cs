using System;
using System.Xml.Serialization;


namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class description {
        
        private string nameField;
        
        private string versionField;
        
        public description() {
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
}
