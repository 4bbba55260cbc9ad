namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesInvoice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesReturn))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesCreditMemo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesDebitDocument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesMiscellaneousCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesFinanceCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesVendorPayment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostedPayablesVendorPaymentSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostedPayablesVendorPayment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesCreditDocument))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class PayablesDocument : BusinessObject {
        
        private PayablesDocumentKey keyField;
        
        private string vendorDocumentNumberField;
        
        private MoneyAmount documentAmountField;
        
        private System.DateTime? dateField;
        
        private System.DateTime? generalLedgerPostingDateField;
        
        private MoneyAmount purchasesAmountField;
        
        private string descriptionField;
        
        private MoneyAmount tradeDiscountAmountField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount amount1099Field;
        
        private MoneyAmount miscellaneousAmountField;
        
        private string pONumberField;
        
        private decimal? exchangeRateField;
        
        private System.DateTime? exchangeDateField;
        
        private PayablesDocumentType? typeField;
        
        private PayablesTransactionState? transactionStateField;
        
        private string vendorNameField;
        
        private MoneyAmount chargeAmountField;
        
        private string modifiedByField;
        
        private System.DateTime? modifiedDateField;
        
        private string postedByField;
        
        private System.DateTime? postedDateField;
        
        private System.DateTime? taxDateField;
        
        private string auditTrailCodeField;
        
        private bool? isVoidedField;
        
        private bool? isIntercompanyTransactionField;
        
        private bool? hasIntercompanyDistributionsField;
        
        private BatchKey batchKeyField;
        
        private VendorKey vendorKeyField;
        
        private AddressKey addressKeyField;
        
        private AddressKey remitToAddressKeyField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private TaxScheduleKey purchaseTaxScheduleKeyField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private CurrencyKey currencyKeyField;
        
        private PayablesDistribution[] distributionsField;
        
        private PayablesTax[] taxesField;
        
        /// <remarks/>
        public PayablesDocumentKey Key {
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
        public MoneyAmount DocumentAmount {
            get {
                return this.documentAmountField;
            }
            set {
                this.documentAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? GeneralLedgerPostingDate {
            get {
                return this.generalLedgerPostingDateField;
            }
            set {
                this.generalLedgerPostingDateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PurchasesAmount {
            get {
                return this.purchasesAmountField;
            }
            set {
                this.purchasesAmountField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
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
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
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
        public MoneyAmount Amount1099 {
            get {
                return this.amount1099Field;
            }
            set {
                this.amount1099Field = value;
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
        public string PONumber {
            get {
                return this.pONumberField;
            }
            set {
                this.pONumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ExchangeDate {
            get {
                return this.exchangeDateField;
            }
            set {
                this.exchangeDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PayablesDocumentType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PayablesTransactionState? TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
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
        public MoneyAmount ChargeAmount {
            get {
                return this.chargeAmountField;
            }
            set {
                this.chargeAmountField = value;
            }
        }
        
        /// <remarks/>
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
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
        public System.DateTime? PostedDate {
            get {
                return this.postedDateField;
            }
            set {
                this.postedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? TaxDate {
            get {
                return this.taxDateField;
            }
            set {
                this.taxDateField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsVoided {
            get {
                return this.isVoidedField;
            }
            set {
                this.isVoidedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsIntercompanyTransaction {
            get {
                return this.isIntercompanyTransactionField;
            }
            set {
                this.isIntercompanyTransactionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? HasIntercompanyDistributions {
            get {
                return this.hasIntercompanyDistributionsField;
            }
            set {
                this.hasIntercompanyDistributionsField = value;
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
        public AddressKey AddressKey {
            get {
                return this.addressKeyField;
            }
            set {
                this.addressKeyField = value;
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
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public ShippingMethodKey ShippingMethodKey {
            get {
                return this.shippingMethodKeyField;
            }
            set {
                this.shippingMethodKeyField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey PurchaseTaxScheduleKey {
            get {
                return this.purchaseTaxScheduleKeyField;
            }
            set {
                this.purchaseTaxScheduleKeyField = value;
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
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        /// <remarks/>
        public PayablesDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
        
        /// <remarks/>
        public PayablesTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
    }
}
