  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class AttachableRef {
        
        private ReferenceType entityRefField;
        
        private string lineInfoField;
        
        private bool includeOnSendField;
        
        private bool includeOnSendFieldSpecified;
        
        private CustomField[] customFieldField;
        
        private IntuitAnyType attachableRefExField;
        
        public ReferenceType EntityRef {
            get {
                return this.entityRefField;
            }
            set {
                this.entityRefField = value;
            }
        }
        
        public string LineInfo {
            get {
                return this.lineInfoField;
            }
            set {
                this.lineInfoField = value;
            }
        }
        
        public bool IncludeOnSend {
            get {
                return this.includeOnSendField;
            }
            set {
                this.includeOnSendField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeOnSendSpecified {
            get {
                return this.includeOnSendFieldSpecified;
            }
            set {
                this.includeOnSendFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CustomField")]
        public CustomField[] CustomField {
            get {
                return this.customFieldField;
            }
            set {
                this.customFieldField = value;
            }
        }
        
        public IntuitAnyType AttachableRefEx {
            get {
                return this.attachableRefExField;
            }
            set {
                this.attachableRefExField = value;
            }
        }
    }
}
