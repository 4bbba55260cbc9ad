namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaLeave_accrual_transaction : oaBase {
        
        private string useridField;
        
        private string dateField;
        
        private string taskidField;
        
        private string leave_accrual_ruleidField;
        
        private string createdField;
        
        private string amountField;
        
        private string notesField;
        
        private string typeField;
        
        private string idField;
        
        private string updatedField;
        
        private string from_runField;
        
        private oaBase[] attributesField;
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string taskid {
            get {
                return this.taskidField;
            }
            set {
                this.taskidField = value;
            }
        }
        
        public string leave_accrual_ruleid {
            get {
                return this.leave_accrual_ruleidField;
            }
            set {
                this.leave_accrual_ruleidField = value;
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
        
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        
        public string from_run {
            get {
                return this.from_runField;
            }
            set {
                this.from_runField = value;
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
