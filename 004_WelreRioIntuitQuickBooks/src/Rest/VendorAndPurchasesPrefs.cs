namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class VendorAndPurchasesPrefs {
        private bool enableBillsField;

        private bool enableBillsFieldSpecified;

        private bool trackingByCustomerField;

        private bool trackingByCustomerFieldSpecified;

        private bool billableExpenseTrackingField;

        private bool billableExpenseTrackingFieldSpecified;

        private ReferenceType defaultTermsField;

        private decimal defaultMarkupField;

        private bool defaultMarkupFieldSpecified;

        private ReferenceType defaultMarkupAccountField;

        private bool automaticBillPaymentField;

        private bool automaticBillPaymentFieldSpecified;

        private bool tPAREnabledField;

        private bool tPAREnabledFieldSpecified;

        private CustomFieldDefinition[] pOCustomFieldField;

        private string msgToVendorsField;

        private bool usingInventoryField;

        private bool usingInventoryFieldSpecified;

        private bool usingMultiLocationInventoryField;

        private bool usingMultiLocationInventoryFieldSpecified;

        private int daysBillsAreDueField;

        private bool daysBillsAreDueFieldSpecified;

        private ReferenceType discountAccountRefField;

        public bool EnableBills {
            get {
                return this.enableBillsField;
            }
            set {
                this.enableBillsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableBillsSpecified {
            get {
                return this.enableBillsFieldSpecified;
            }
            set {
                this.enableBillsFieldSpecified = value;
            }
        }
        
        public bool TrackingByCustomer {
            get {
                return this.trackingByCustomerField;
            }
            set {
                this.trackingByCustomerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrackingByCustomerSpecified {
            get {
                return this.trackingByCustomerFieldSpecified;
            }
            set {
                this.trackingByCustomerFieldSpecified = value;
            }
        }
        
        public bool BillableExpenseTracking {
            get {
                return this.billableExpenseTrackingField;
            }
            set {
                this.billableExpenseTrackingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BillableExpenseTrackingSpecified {
            get {
                return this.billableExpenseTrackingFieldSpecified;
            }
            set {
                this.billableExpenseTrackingFieldSpecified = value;
            }
        }
        
        public ReferenceType DefaultTerms {
            get {
                return this.defaultTermsField;
            }
            set {
                this.defaultTermsField = value;
            }
        }
        
        public decimal DefaultMarkup {
            get {
                return this.defaultMarkupField;
            }
            set {
                this.defaultMarkupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultMarkupSpecified {
            get {
                return this.defaultMarkupFieldSpecified;
            }
            set {
                this.defaultMarkupFieldSpecified = value;
            }
        }
        
        public ReferenceType DefaultMarkupAccount {
            get {
                return this.defaultMarkupAccountField;
            }
            set {
                this.defaultMarkupAccountField = value;
            }
        }
        
        public bool AutomaticBillPayment {
            get {
                return this.automaticBillPaymentField;
            }
            set {
                this.automaticBillPaymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutomaticBillPaymentSpecified {
            get {
                return this.automaticBillPaymentFieldSpecified;
            }
            set {
                this.automaticBillPaymentFieldSpecified = value;
            }
        }
        
        public bool TPAREnabled {
            get {
                return this.tPAREnabledField;
            }
            set {
                this.tPAREnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TPAREnabledSpecified {
            get {
                return this.tPAREnabledFieldSpecified;
            }
            set {
                this.tPAREnabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("POCustomField")]
        public CustomFieldDefinition[] POCustomField {
            get {
                return this.pOCustomFieldField;
            }
            set {
                this.pOCustomFieldField = value;
            }
        }
        
        public string MsgToVendors {
            get {
                return this.msgToVendorsField;
            }
            set {
                this.msgToVendorsField = value;
            }
        }
        
        public bool UsingInventory {
            get {
                return this.usingInventoryField;
            }
            set {
                this.usingInventoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingInventorySpecified {
            get {
                return this.usingInventoryFieldSpecified;
            }
            set {
                this.usingInventoryFieldSpecified = value;
            }
        }
        
        public bool UsingMultiLocationInventory {
            get {
                return this.usingMultiLocationInventoryField;
            }
            set {
                this.usingMultiLocationInventoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingMultiLocationInventorySpecified {
            get {
                return this.usingMultiLocationInventoryFieldSpecified;
            }
            set {
                this.usingMultiLocationInventoryFieldSpecified = value;
            }
        }
        
        public int DaysBillsAreDue {
            get {
                return this.daysBillsAreDueField;
            }
            set {
                this.daysBillsAreDueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DaysBillsAreDueSpecified {
            get {
                return this.daysBillsAreDueFieldSpecified;
            }
            set {
                this.daysBillsAreDueFieldSpecified = value;
            }
        }
        
        public ReferenceType DiscountAccountRef {
            get {
                return this.discountAccountRefField;
            }
            set {
                this.discountAccountRefField = value;
            }
        }
    }
}
