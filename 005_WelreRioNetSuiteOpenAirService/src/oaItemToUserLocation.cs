namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaItemToUserLocation : oaBase {
        
        private string createdField;
        
        private string itemidField;
        
        private string user_locationidField;
        
        private string idField;
        
        private string updatedField;
        
        private string tax_locationidField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }
        
        public string user_locationid {
            get {
                return this.user_locationidField;
            }
            set {
                this.user_locationidField = value;
            }
        }
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        public string tax_locationid {
            get {
                return this.tax_locationidField;
            }
            set {
                this.tax_locationidField = value;
            }
        }
        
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
