namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaItem : oaBase {
        
        private string tp_costField;
        
        private string tp_compField;
        
        private string picklist_labelField;
        
        private string unitmField;
        
        private string currencyField;
        
        private string tp_notes_requiredField;
        
        private string cost_centeridField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
        private string costField;
        
        private string tax_location_idField;
        
        private string tp_unit_or_totalField;
        
        private string nameField;
        
        private string activeField;
        
        private string taxableField;
        
        private string externalidField;
        
        private string createdField;
        
        private string cost_is_fixedField;
        
        private string typeField;
        
        private oaBase[] attributesField;
        
        public string tp_cost {
            get {
                return this.tp_costField;
            }
            set {
                this.tp_costField = value;
            }
        }
        
        public string tp_comp {
            get {
                return this.tp_compField;
            }
            set {
                this.tp_compField = value;
            }
        }
        
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
            }
        }
        
        public string unitm {
            get {
                return this.unitmField;
            }
            set {
                this.unitmField = value;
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
        
        public string tp_notes_required {
            get {
                return this.tp_notes_requiredField;
            }
            set {
                this.tp_notes_requiredField = value;
            }
        }
        
        public string cost_centerid {
            get {
                return this.cost_centeridField;
            }
            set {
                this.cost_centeridField = value;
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
        
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public string tax_location_id {
            get {
                return this.tax_location_idField;
            }
            set {
                this.tax_location_idField = value;
            }
        }
        
        public string tp_unit_or_total {
            get {
                return this.tp_unit_or_totalField;
            }
            set {
                this.tp_unit_or_totalField = value;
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
        
        public string taxable {
            get {
                return this.taxableField;
            }
            set {
                this.taxableField = value;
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
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string cost_is_fixed {
            get {
                return this.cost_is_fixedField;
            }
            set {
                this.cost_is_fixedField = value;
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
