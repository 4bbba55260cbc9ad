namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaPurchaser : oaBase {
        
        private string receivingidField;
        
        private string carrieridField;
        
        private string useridField;
        
        private string nameField;
        
        private string activeField;
        
        private string createdField;
        
        private string notesField;
        
        private string exportedField;
        
        private string accounts_payableidField;
        
        private string idField;
        
        private string updatedField;
        
        private string ship_complete_onlyField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string receivingid {
            get {
                return this.receivingidField;
            }
            set {
                this.receivingidField = value;
            }
        }
        
        /// <remarks/>
        public string carrierid {
            get {
                return this.carrieridField;
            }
            set {
                this.carrieridField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string exported {
            get {
                return this.exportedField;
            }
            set {
                this.exportedField = value;
            }
        }
        
        /// <remarks/>
        public string accounts_payableid {
            get {
                return this.accounts_payableidField;
            }
            set {
                this.accounts_payableidField = value;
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
        public string ship_complete_only {
            get {
                return this.ship_complete_onlyField;
            }
            set {
                this.ship_complete_onlyField = value;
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
