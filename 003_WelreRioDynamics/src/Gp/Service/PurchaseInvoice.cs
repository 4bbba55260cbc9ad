namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PurchaseInvoice : BusinessObject {
        
        private PurchaseTransactionKey keyField;
        
        private string vendorDocumentNumberField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private BatchKey batchKeyField;
        
        private VendorKey vendorKeyField;
        
        private string vendorNameField;
        
        private string referenceField;
        
        private MoneyAmount subtotalField;
        
        private MoneyAmount tradeDiscountAmountField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount miscellaneousAmountField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount amount1099Field;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private Terms termsField;
        
        private string createdByField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private System.Nullable<PurchasingTaxBasis> freightTaxBasisField;
        
        private System.Nullable<PurchasingTaxBasis> miscellaneousTaxBasisField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private MoneyAmount freightTaxAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private CurrencyKey currencyKeyField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private string voucherNumberField;
        
        private AddressKey remitToAddressKeyField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private System.Nullable<PurchaseTransactionState> transactionStateField;
        
        private string auditTrailCodeField;
        
        private PurchaseDistribution[] distributionsField;
        
        private PurchaseInvoiceTax[] freightTaxesField;
        
        private PurchaseInvoiceTax[] miscellaneousTaxesField;
        
        private PurchaseInvoiceTax[] taxesField;
        
        private PurchaseInvoiceLine[] linesField;
        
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
        public MoneyAmount TradeDiscountAmount {
            get {
                return this.tradeDiscountAmountField;
            }
            set {
                this.tradeDiscountAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount FreightAmount {
            get {
                return this.freightAmountField;
            }
            set {
                this.freightAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MiscellaneousAmount {
            get {
                return this.miscellaneousAmountField;
            }
            set {
                this.miscellaneousAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Amount1099 {
            get {
                return this.amount1099Field;
            }
            set {
                this.amount1099Field = value;
            }
        }
        
        /// <remarks/>
        public PaymentTermsKey PaymentTermsKey {
            get {
                return this.paymentTermsKeyField;
            }
            set {
                this.paymentTermsKeyField = value;
            }
        }
        
        /// <remarks/>
        public Terms Terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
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
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> FreightTaxBasis {
            get {
                return this.freightTaxBasisField;
            }
            set {
                this.freightTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> MiscellaneousTaxBasis {
            get {
                return this.miscellaneousTaxBasisField;
            }
            set {
                this.miscellaneousTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey FreightTaxScheduleKey {
            get {
                return this.freightTaxScheduleKeyField;
            }
            set {
                this.freightTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey MiscellaneousTaxScheduleKey {
            get {
                return this.miscellaneousTaxScheduleKeyField;
            }
            set {
                this.miscellaneousTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount FreightTaxAmount {
            get {
                return this.freightTaxAmountField;
            }
            set {
                this.freightTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MiscellaneousTaxAmount {
            get {
                return this.miscellaneousTaxAmountField;
            }
            set {
                this.miscellaneousTaxAmountField = value;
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
        public string VoucherNumber {
            get {
                return this.voucherNumberField;
            }
            set {
                this.voucherNumberField = value;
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
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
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
        public PurchaseInvoiceTax[] FreightTaxes {
            get {
                return this.freightTaxesField;
            }
            set {
                this.freightTaxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseInvoiceTax[] MiscellaneousTaxes {
            get {
                return this.miscellaneousTaxesField;
            }
            set {
                this.miscellaneousTaxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseInvoiceTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseInvoiceLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
    }
}
