namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaCustField : oaBase {
        
        private string hidden_data_entryField;
        
        private string pick_sourceField;
        
        private string useridField;
        
        private string never_copyField;
        
        private string rowsField;
        
        private string sizeField;
        
        private string valuelistField;
        
        private string requiredField;
        
        private string pickerField;
        
        private string decposField;
        
        private string urlField;
        
        private string associationField;
        
        private string idField;
        
        private string updatedField;
        
        private string seqField;
        
        private string maxlengthField;
        
        private string divider_textField;
        
        private string moverField;
        
        private string nameField;
        
        private string activeField;
        
        private string next_seqField;
        
        private string descriptionField;
        
        private string force_uniqueField;
        
        private string defnowField;
        
        private string createdField;
        
        private string checkedField;
        
        private string hintField;
        
        private string titleField;
        
        private string dividerField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string hidden_data_entry {
            get {
                return this.hidden_data_entryField;
            }
            set {
                this.hidden_data_entryField = value;
            }
        }
        
        /// <remarks/>
        public string pick_source {
            get {
                return this.pick_sourceField;
            }
            set {
                this.pick_sourceField = value;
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
        public string never_copy {
            get {
                return this.never_copyField;
            }
            set {
                this.never_copyField = value;
            }
        }
        
        /// <remarks/>
        public string rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
            }
        }
        
        /// <remarks/>
        public string size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public string valuelist {
            get {
                return this.valuelistField;
            }
            set {
                this.valuelistField = value;
            }
        }
        
        /// <remarks/>
        public string required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
        
        /// <remarks/>
        public string picker {
            get {
                return this.pickerField;
            }
            set {
                this.pickerField = value;
            }
        }
        
        /// <remarks/>
        public string decpos {
            get {
                return this.decposField;
            }
            set {
                this.decposField = value;
            }
        }
        
        /// <remarks/>
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        /// <remarks/>
        public string association {
            get {
                return this.associationField;
            }
            set {
                this.associationField = value;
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
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string seq {
            get {
                return this.seqField;
            }
            set {
                this.seqField = value;
            }
        }
        
        /// <remarks/>
        public string maxlength {
            get {
                return this.maxlengthField;
            }
            set {
                this.maxlengthField = value;
            }
        }
        
        /// <remarks/>
        public string divider_text {
            get {
                return this.divider_textField;
            }
            set {
                this.divider_textField = value;
            }
        }
        
        /// <remarks/>
        public string mover {
            get {
                return this.moverField;
            }
            set {
                this.moverField = value;
            }
        }
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        /// <remarks/>
        public string next_seq {
            get {
                return this.next_seqField;
            }
            set {
                this.next_seqField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string force_unique {
            get {
                return this.force_uniqueField;
            }
            set {
                this.force_uniqueField = value;
            }
        }
        
        /// <remarks/>
        public string defnow {
            get {
                return this.defnowField;
            }
            set {
                this.defnowField = value;
            }
        }
        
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
        public string @checked {
            get {
                return this.checkedField;
            }
            set {
                this.checkedField = value;
            }
        }
        
        /// <remarks/>
        public string hint {
            get {
                return this.hintField;
            }
            set {
                this.hintField = value;
            }
        }
        
        /// <remarks/>
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public string divider {
            get {
                return this.dividerField;
            }
            set {
                this.dividerField = value;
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
