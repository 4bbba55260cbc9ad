namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PurchaseReceipt : BusinessObject {
        
        private PurchaseTransactionKey keyField;
        
        private string vendorDocumentNumberField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private System.Nullable<System.DateTime> actualShipDateField;
        
        private BatchKey batchKeyField;
        
        private VendorKey vendorKeyField;
        
        private string vendorNameField;
        
        private string referenceField;
        
        private MoneyAmount subtotalField;
        
        private string createdByField;
        
        private CurrencyKey currencyKeyField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private AddressKey remitToAddressKeyField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private System.Nullable<PurchaseTransactionState> transactionStateField;
        
        private MoneyAmount totalLandedCostAmountField;
        
        private string auditTrailCodeField;
        
        private PurchaseUserDefined[] userDefinedField;
        
        private PurchaseDistribution[] distributionsField;
        
        private PurchaseReceiptLine[] linesField;
        
        /// <remarks/>
        public PurchaseTransactionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string VendorDocumentNumber {
            get {
                return this.vendorDocumentNumberField;
            }
            set {
                this.vendorDocumentNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ActualShipDate {
            get {
                return this.actualShipDateField;
            }
            set {
                this.actualShipDateField = value;
            }
        }
        
        /// <remarks/>
        public BatchKey BatchKey {
            get {
                return this.batchKeyField;
            }
            set {
                this.batchKeyField = value;
            }
        }
        
        /// <remarks/>
        public VendorKey VendorKey {
            get {
                return this.vendorKeyField;
            }
            set {
                this.vendorKeyField = value;
            }
        }
        
        /// <remarks/>
        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }
        
        /// <remarks/>
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Subtotal {
            get {
                return this.subtotalField;
            }
            set {
                this.subtotalField = value;
            }
        }
        
        /// <remarks/>
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        /// <remarks/>
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExchangeDate {
            get {
                return this.exchangeDateField;
            }
            set {
                this.exchangeDateField = value;
            }
        }
        
        /// <remarks/>
        public AddressKey RemitToAddressKey {
            get {
                return this.remitToAddressKeyField;
            }
            set {
                this.remitToAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> GeneralLedgerPostingDate {
            get {
                return this.generalLedgerPostingDateField;
            }
            set {
                this.generalLedgerPostingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PostedDate {
            get {
                return this.postedDateField;
            }
            set {
                this.postedDateField = value;
            }
        }
        
        /// <remarks/>
        public string PostedBy {
            get {
                return this.postedByField;
            }
            set {
                this.postedByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchaseTransactionState> TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalLandedCostAmount {
            get {
                return this.totalLandedCostAmountField;
            }
            set {
                this.totalLandedCostAmountField = value;
            }
        }
        
        /// <remarks/>
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseUserDefined[] UserDefined {
            get {
                return this.userDefinedField;
            }
            set {
                this.userDefinedField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseReceiptLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
    }
}
