namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaResourceAttachment : oaBase {
        
        private string createdField;
        
        private string attachment_idField;
        
        private string latest_attachment_idField;
        
        private string useridField;
        
        private string idField;
        
        private string typeField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string attachment_id {
            get {
                return this.attachment_idField;
            }
            set {
                this.attachment_idField = value;
            }
        }
        
        /// <remarks/>
        public string latest_attachment_id {
            get {
                return this.latest_attachment_idField;
            }
            set {
                this.latest_attachment_idField = value;
            }
        }
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
}
