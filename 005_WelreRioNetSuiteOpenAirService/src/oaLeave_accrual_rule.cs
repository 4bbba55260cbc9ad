namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaLeave_accrual_rule : oaBase {
        
        private string project_task_filterField;
        
        private string category_filterField;
        
        private string updatedField;
        
        private string idField;
        
        private string lose_howField;
        
        private string capField;
        
        private string timetype_filterField;
        
        private string project_filterField;
        
        private string periodField;
        
        private string draw_down_whenField;
        
        private string nameField;
        
        private string activeField;
        
        private string grace_daysField;
        
        private string createdField;
        
        private string timingField;
        
        private string amountField;
        
        private string notesField;
        
        private oaBase[] attributesField;
        
        public string project_task_filter {
            get {
                return this.project_task_filterField;
            }
            set {
                this.project_task_filterField = value;
            }
        }
        
        public string category_filter {
            get {
                return this.category_filterField;
            }
            set {
                this.category_filterField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string lose_how {
            get {
                return this.lose_howField;
            }
            set {
                this.lose_howField = value;
            }
        }
        
        public string cap {
            get {
                return this.capField;
            }
            set {
                this.capField = value;
            }
        }
        
        public string timetype_filter {
            get {
                return this.timetype_filterField;
            }
            set {
                this.timetype_filterField = value;
            }
        }
        
        public string project_filter {
            get {
                return this.project_filterField;
            }
            set {
                this.project_filterField = value;
            }
        }
        
        public string period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        public string draw_down_when {
            get {
                return this.draw_down_whenField;
            }
            set {
                this.draw_down_whenField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public string grace_days {
            get {
                return this.grace_daysField;
            }
            set {
                this.grace_daysField = value;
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
        
        public string timing {
            get {
                return this.timingField;
            }
            set {
                this.timingField = value;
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
