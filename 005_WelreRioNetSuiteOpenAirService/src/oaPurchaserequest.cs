namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaPurchaserequest : oaBase {
        
        private string numberField;
        
        private string dateField;
        
        private string useridField;
        
        private string request_items_fulfilledField;
        
        private string total_request_itemsField;
        
        private string ordered_request_itemsField;
        
        private string date_requiredField;
        
        private string attachmentidField;
        
        private string currencyField;
        
        private string quantity_fulfilledField;
        
        private string date_approvedField;
        
        private string idField;
        
        private string date_fulfilledField;
        
        private string updatedField;
        
        private string total_quantityField;
        
        private string date_submittedField;
        
        private string approval_statusField;
        
        private string nameField;
        
        private string projectidField;
        
        private string descriptionField;
        
        private string totalField;
        
        private string createdField;
        
        private string notesField;
        
        private string customeridField;
        
        private string exportedField;
        
        private string prefixField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        public string request_items_fulfilled {
            get {
                return this.request_items_fulfilledField;
            }
            set {
                this.request_items_fulfilledField = value;
            }
        }
        
        /// <remarks/>
        public string total_request_items {
            get {
                return this.total_request_itemsField;
            }
            set {
                this.total_request_itemsField = value;
            }
        }
        
        /// <remarks/>
        public string ordered_request_items {
            get {
                return this.ordered_request_itemsField;
            }
            set {
                this.ordered_request_itemsField = value;
            }
        }
        
        /// <remarks/>
        public string date_required {
            get {
                return this.date_requiredField;
            }
            set {
                this.date_requiredField = value;
            }
        }
        
        /// <remarks/>
        public string attachmentid {
            get {
                return this.attachmentidField;
            }
            set {
                this.attachmentidField = value;
            }
        }
        
        /// <remarks/>
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public string quantity_fulfilled {
            get {
                return this.quantity_fulfilledField;
            }
            set {
                this.quantity_fulfilledField = value;
            }
        }
        
        /// <remarks/>
        public string date_approved {
            get {
                return this.date_approvedField;
            }
            set {
                this.date_approvedField = value;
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
        public string date_fulfilled {
            get {
                return this.date_fulfilledField;
            }
            set {
                this.date_fulfilledField = value;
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
        public string total_quantity {
            get {
                return this.total_quantityField;
            }
            set {
                this.total_quantityField = value;
            }
        }
        
        /// <remarks/>
        public string date_submitted {
            get {
                return this.date_submittedField;
            }
            set {
                this.date_submittedField = value;
            }
        }
        
        /// <remarks/>
        public string approval_status {
            get {
                return this.approval_statusField;
            }
            set {
                this.approval_statusField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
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
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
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
        public string prefix {
            get {
                return this.prefixField;
            }
            set {
                this.prefixField = value;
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
