namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("Status", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class Status : IntuitEntity {
        
        private string requestIdField;
        
        private string batchIdField;
        
        private string objectTypeField;
        
        private string stateCodeField;
        
        private string stateDescField;
        
        private string messageCodeField;
        
        private string messageDescField;
        
        public string RequestId {
            get {
                return this.requestIdField;
            }
            set {
                this.requestIdField = value;
            }
        }
        
        public string BatchId {
            get {
                return this.batchIdField;
            }
            set {
                this.batchIdField = value;
            }
        }
        
        public string ObjectType {
            get {
                return this.objectTypeField;
            }
            set {
                this.objectTypeField = value;
            }
        }
        
        public string StateCode {
            get {
                return this.stateCodeField;
            }
            set {
                this.stateCodeField = value;
            }
        }
        
        public string StateDesc {
            get {
                return this.stateDescField;
            }
            set {
                this.stateDescField = value;
            }
        }
        
        public string MessageCode {
            get {
                return this.messageCodeField;
            }
            set {
                this.messageCodeField = value;
            }
        }
        
        public string MessageDesc {
            get {
                return this.messageDescField;
            }
            set {
                this.messageDescField = value;
            }
        }
    }
}
