namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaRequest_item : oaBase {
        
        private string vendor_quote_numberField;
        
        private string useridField;
        
        private string dateField;
        
        private string manufactureridField;
        
        private string purchaserequestidField;
        
        private string umField;
        
        private string request_reference_numberField;
        
        private string attachmentidField;
        
        private string currencyField;
        
        private string quantity_fulfilledField;
        
        private string idField;
        
        private string date_fulfilledField;
        
        private string updatedField;
        
        private string purchase_itemidField;
        
        private string allow_vendor_substitutionField;
        
        private string manufacturer_partField;
        
        private string purchaseorderidField;
        
        private string costField;
        
        private string nameField;
        
        private string quantityField;
        
        private string projectidField;
        
        private string totalField;
        
        private string createdField;
        
        private string vendoridField;
        
        private string vendor_skuField;
        
        private string notesField;
        
        private string customeridField;
        
        private string exportedField;
        
        private string productidField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string vendor_quote_number {
            get {
                return this.vendor_quote_numberField;
            }
            set {
                this.vendor_quote_numberField = value;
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
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public string manufacturerid {
            get {
                return this.manufactureridField;
            }
            set {
                this.manufactureridField = value;
            }
        }
        
        /// <remarks/>
        public string purchaserequestid {
            get {
                return this.purchaserequestidField;
            }
            set {
                this.purchaserequestidField = value;
            }
        }
        
        /// <remarks/>
        public string um {
            get {
                return this.umField;
            }
            set {
                this.umField = value;
            }
        }
        
        /// <remarks/>
        public string request_reference_number {
            get {
                return this.request_reference_numberField;
            }
            set {
                this.request_reference_numberField = value;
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
        public string purchase_itemid {
            get {
                return this.purchase_itemidField;
            }
            set {
                this.purchase_itemidField = value;
            }
        }
        
        /// <remarks/>
        public string allow_vendor_substitution {
            get {
                return this.allow_vendor_substitutionField;
            }
            set {
                this.allow_vendor_substitutionField = value;
            }
        }
        
        /// <remarks/>
        public string manufacturer_part {
            get {
                return this.manufacturer_partField;
            }
            set {
                this.manufacturer_partField = value;
            }
        }
        
        /// <remarks/>
        public string purchaseorderid {
            get {
                return this.purchaseorderidField;
            }
            set {
                this.purchaseorderidField = value;
            }
        }
        
        /// <remarks/>
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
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
        public string quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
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
        public string vendorid {
            get {
                return this.vendoridField;
            }
            set {
                this.vendoridField = value;
            }
        }
        
        /// <remarks/>
        public string vendor_sku {
            get {
                return this.vendor_skuField;
            }
            set {
                this.vendor_skuField = value;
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
        public string productid {
            get {
                return this.productidField;
            }
            set {
                this.productidField = value;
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
