using System;
using System.Xml.Serialization;

namespace WelreRio.EDI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable=false)]
    public partial class options {
        
        private bool skipNewlineField;
        
        private bool undefinedFailField;
        
        private string skipCharactersField;
        
        private string escapeField;
        
        public options() {
            this.skipNewlineField = false;
            this.undefinedFailField = true;
            this.skipCharactersField = ((string)("\u001a"));
            this.escapeField = string.Empty;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool skipNewline {
            get {
                return this.skipNewlineField;
            }
            set {
                this.skipNewlineField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool undefinedFail {
            get {
                return this.undefinedFailField;
            }
            set {
                this.undefinedFailField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\u001a")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string skipCharacters {
            get {
                return this.skipCharactersField;
            }
            set {
                this.skipCharactersField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string escape {
            get {
                return this.escapeField;
            }
            set {
                this.escapeField = value;
            }
        }
    }
}
