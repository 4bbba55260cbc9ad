namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaLoadedCost : oaBase {
        
        private string costField;
        
        private string useridField;
        
        private string externalidField;
        
        private string projectidField;
        
        private string endField;
        
        private string createdField;
        
        private string currencyField;
        
        private string currentField;
        
        private string customeridField;
        
        private string idField;
        
        private string lc_levelField;
        
        private string updatedField;
        
        private string project_taskidField;
        
        private string startField;
        
        private oaBase[] attributesField;
        
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
            }
        }
        
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        public string end {
            get {
                return this.endField;
            }
            set {
                this.endField = value;
            }
        }
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        public string current {
            get {
                return this.currentField;
            }
            set {
                this.currentField = value;
            }
        }
        
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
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
        
        public string lc_level {
            get {
                return this.lc_levelField;
            }
            set {
                this.lc_levelField = value;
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
        
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }
        
        public string start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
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
