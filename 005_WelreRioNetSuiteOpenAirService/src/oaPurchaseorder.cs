namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaPurchaseorder : oaBase {
        
        private string receivingidField;
        
        private string carrieridField;
        
        private string dateField;
        
        private string date_requiredField;
        
        private string attachmentidField;
        
        private string date_shippedField;
        
        private string updatedField;
        
        private string idField;
        
        private string date_expectedField;
        
        private string date_submittedField;
        
        private string nameField;
        
        private string totalField;
        
        private string descriptionField;
        
        private string locationidField;
        
        private string shipping_costField;
        
        private string shipping_termsidField;
        
        private string accounts_payableidField;
        
        private string numberField;
        
        private string useridField;
        
        private string termsField;
        
        private string total_purchase_itemsField;
        
        private string currencyField;
        
        private string quantity_fulfilledField;
        
        private string date_approvedField;
        
        private string date_order_placedField;
        
        private string date_fulfilledField;
        
        private string auto_track_payable_with_fulfilledField;
        
        private string total_quantityField;
        
        private string purchase_items_fulfilledField;
        
        private string approval_statusField;
        
        private string createdField;
        
        private string vendoridField;
        
        private string notesField;
        
        private string ship_complete_onlyField;
        
        private string prefixField;
        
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
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        public string date_shipped {
            get {
                return this.date_shippedField;
            }
            set {
                this.date_shippedField = value;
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
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string date_expected {
            get {
                return this.date_expectedField;
            }
            set {
                this.date_expectedField = value;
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
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string locationid {
            get {
                return this.locationidField;
            }
            set {
                this.locationidField = value;
            }
        }
        
        /// <remarks/>
        public string shipping_cost {
            get {
                return this.shipping_costField;
            }
            set {
                this.shipping_costField = value;
            }
        }
        
        /// <remarks/>
        public string shipping_termsid {
            get {
                return this.shipping_termsidField;
            }
            set {
                this.shipping_termsidField = value;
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
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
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
        public string terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
            }
        }
        
        /// <remarks/>
        public string total_purchase_items {
            get {
                return this.total_purchase_itemsField;
            }
            set {
                this.total_purchase_itemsField = value;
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
        public string date_order_placed {
            get {
                return this.date_order_placedField;
            }
            set {
                this.date_order_placedField = value;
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
        public string auto_track_payable_with_fulfilled {
            get {
                return this.auto_track_payable_with_fulfilledField;
            }
            set {
                this.auto_track_payable_with_fulfilledField = value;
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
        public string purchase_items_fulfilled {
            get {
                return this.purchase_items_fulfilledField;
            }
            set {
                this.purchase_items_fulfilledField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string vendorid {
            get {
                return this.vendoridField;
            }
            set {
                this.vendoridField = value;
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
        public string ship_complete_only {
            get {
                return this.ship_complete_onlyField;
            }
            set {
                this.ship_complete_onlyField = value;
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
