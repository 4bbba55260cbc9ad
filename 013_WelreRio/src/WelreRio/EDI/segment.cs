using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class segment : mappingnode {
        
        private field[] fieldField;
        
        private segment[] segment1Field;
        
        private int minOccursField;
        
        private int maxOccursField;
        
        private string segcodeField;
        
        private bool truncatableField;
        
        private string segnameField;
        private string segidField;
        
        public segment() {
            this.minOccursField = System.Convert.ToInt32(1);
            this.maxOccursField = System.Convert.ToInt32(1);
            this.truncatableField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("field")]
        public field[] field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("segment")]
        public segment[] segment1 {
            get {
                return this.segment1Field;
            }
            set {
                this.segment1Field = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(1)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int minOccurs {
            get {
                return this.minOccursField;
            }
            set {
                this.minOccursField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(1)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int maxOccurs {
            get {
                return this.maxOccursField;
            }
            set {
                this.maxOccursField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string segcode {
            get {
                return this.segcodeField;
            }
            set {
                this.segcodeField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string segname {
            get {
                return this.segnameField;
            }
            set {
                this.segnameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string segid {
            get {
                return this.segidField;
            }
            set {
                this.segidField = value;
            }
        }
    }
}
