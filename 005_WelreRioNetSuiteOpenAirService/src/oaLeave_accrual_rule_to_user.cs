namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaLeave_accrual_rule_to_user : oaBase {
        
        private string transfer_balance_toField;
        
        private string useridField;
        
        private string leave_accrual_ruleidField;
        
        private string createdField;
        
        private string end_dateField;
        
        private string idField;
        
        private string start_dateField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string transfer_balance_to {
            get {
                return this.transfer_balance_toField;
            }
            set {
                this.transfer_balance_toField = value;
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
        
        public string end_date {
            get {
                return this.end_dateField;
            }
            set {
                this.end_dateField = value;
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
        
        public string start_date {
            get {
                return this.start_dateField;
            }
            set {
                this.start_dateField = value;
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
