namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesCreditMemo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesCreditDocument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesReturn))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesWarranty))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesDebitDocument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesDebitMemo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesServiceRepair))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesFinanceCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesInvoice))]
    public abstract partial class ReceivablesDocument : BusinessObject {
        
        private ReceivablesDocumentKey keyField;
        
        private System.Nullable<ReceivablesDocumentType> typeField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private MoneyAmount documentAmountField;
        
        private MoneyAmount salesAmountField;
        
        private string descriptionField;
        
        private string customerPONumberField;
        
        private MoneyAmount costAmountField;
        
        private MoneyAmount tradeDiscountAmountField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount miscellaneousAmountField;
        
        private MoneyAmount taxAmountField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private string customerNameField;
        
        private System.Nullable<ReceivablesTransactionState> transactionStateField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<bool> isElectronicField;
        
        private System.Nullable<bool> isIntrastatDocumentField;
        
        private System.Nullable<bool> isDirectDebitDocumentField;
        
        private MoneyAmount currentDocumentAmountField;
        
        private CustomerKey corporateAccountKeyField;
        
        private string auditTrailCodeField;
        
        private System.Nullable<System.DateTime> invoicePaidOffDateField;
        
        private System.Nullable<bool> isDeletedField;
        
        private System.Nullable<bool> isVoidedField;
        
        private System.Nullable<System.DateTime> voidDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private string modifiedByField;
        
        private BatchKey batchKeyField;
        
        private CustomerKey customerKeyField;
        
        private CustomerAddressKey addressKeyField;
        
        private SalespersonKey salespersonKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private CurrencyKey currencyKeyField;
        
        private ReceivablesTax[] taxesField;
        
        private ReceivablesDistribution[] distributionsField;

        /// <remarks/>
        public ReceivablesDocumentKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReceivablesDocumentType> Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        public MoneyAmount DocumentAmount {
            get {
                return this.documentAmountField;
            }
            set {
                this.documentAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount SalesAmount {
            get {
                return this.salesAmountField;
            }
            set {
                this.salesAmountField = value;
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
        public string CustomerPONumber {
            get {
                return this.customerPONumberField;
            }
            set {
                this.customerPONumberField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CostAmount {
            get {
                return this.costAmountField;
            }
            set {
                this.costAmountField = value;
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
        public string CustomerName {
            get {
                return this.customerNameField;
            }
            set {
                this.customerNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReceivablesTransactionState> TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey SalesTaxScheduleKey {
            get {
                return this.salesTaxScheduleKeyField;
            }
            set {
                this.salesTaxScheduleKeyField = value;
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
        public System.Nullable<bool> IsElectronic {
            get {
                return this.isElectronicField;
            }
            set {
                this.isElectronicField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsIntrastatDocument {
            get {
                return this.isIntrastatDocumentField;
            }
            set {
                this.isIntrastatDocumentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDirectDebitDocument {
            get {
                return this.isDirectDebitDocumentField;
            }
            set {
                this.isDirectDebitDocumentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CurrentDocumentAmount {
            get {
                return this.currentDocumentAmountField;
            }
            set {
                this.currentDocumentAmountField = value;
            }
        }
        
        /// <remarks/>
        public CustomerKey CorporateAccountKey {
            get {
                return this.corporateAccountKeyField;
            }
            set {
                this.corporateAccountKeyField = value;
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
        public System.Nullable<System.DateTime> InvoicePaidOffDate {
            get {
                return this.invoicePaidOffDateField;
            }
            set {
                this.invoicePaidOffDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDeleted {
            get {
                return this.isDeletedField;
            }
            set {
                this.isDeletedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVoided {
            get {
                return this.isVoidedField;
            }
            set {
                this.isVoidedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> VoidDate {
            get {
                return this.voidDateField;
            }
            set {
                this.voidDateField = value;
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
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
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
        public CustomerKey CustomerKey {
            get {
                return this.customerKeyField;
            }
            set {
                this.customerKeyField = value;
            }
        }
        
        /// <remarks/>
        public CustomerAddressKey AddressKey {
            get {
                return this.addressKeyField;
            }
            set {
                this.addressKeyField = value;
            }
        }
        
        /// <remarks/>
        public SalespersonKey SalespersonKey {
            get {
                return this.salespersonKeyField;
            }
            set {
                this.salespersonKeyField = value;
            }
        }
        
        /// <remarks/>
        public SalesTerritoryKey SalesTerritoryKey {
            get {
                return this.salesTerritoryKeyField;
            }
            set {
                this.salesTerritoryKeyField = value;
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
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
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
        public ReceivablesTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
        
        /// <remarks/>
        public ReceivablesDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
    }
}
