namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesCommission : BusinessObject {
        
        private SalesCommissionKey keyField;
        
        private SalespersonKey salespersonKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private Percent commissionPercentField;
        
        private MoneyAmount commissionAmountField;
        
        private Percent percentOfSaleField;
        
        private MoneyAmount commissionSaleAmountField;
        
        private MoneyAmount noncommissionedAmountField;
        
        private MoneyAmount salesAmountField;
        
        /// <remarks/>
        public SalesCommissionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        public Percent CommissionPercent {
            get {
                return this.commissionPercentField;
            }
            set {
                this.commissionPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CommissionAmount {
            get {
                return this.commissionAmountField;
            }
            set {
                this.commissionAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent PercentOfSale {
            get {
                return this.percentOfSaleField;
            }
            set {
                this.percentOfSaleField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CommissionSaleAmount {
            get {
                return this.commissionSaleAmountField;
            }
            set {
                this.commissionSaleAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount NoncommissionedAmount {
            get {
                return this.noncommissionedAmountField;
            }
            set {
                this.noncommissionedAmountField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesQuote))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesBackorder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesInvoice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesReturn))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesFulfillmentOrder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesOrder))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class SalesDocument : BusinessObject {
        
        private SalesDocumentKey keyField;
        
        private System.Nullable<SalesDocumentType> typeField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount miscellaneousAmountField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyPercentChoice tradeDiscountField;
        
        private MoneyAmount discountAmountField;
        
        private string customerNameField;
        
        private string customerPONumberField;
        
        private string uPSZoneField;
        
        private System.Nullable<int> masterNumberField;
        
        private string referenceField;
        
        private MoneyAmount commissionAmountField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private System.Nullable<System.DateTime> requestedShipDateField;
        
        private string commentField;
        
        private string taxExemptNumber1Field;
        
        private string taxExemptNumber2Field;
        
        private string taxRegistrationNumberField;
        
        private System.Nullable<SalesTaxBasis> freightTaxBasisField;
        
        private System.Nullable<SalesTaxBasis> miscellaneousTaxBasisField;
        
        private MoneyAmount freightTaxAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private string noteField;
        
        private System.Nullable<SalesTransactionState> transactionStateField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private MoneyAmount lineTotalAmountField;
        
        private MoneyAmount totalAmountField;
        
        private string createdByField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private System.Nullable<CommissionBasedOn> commissionBasedOnField;
        
        private MoneyAmount commissionSaleAmountField;
        
        private System.Nullable<System.DateTime> actualShipDateField;
        
        private System.Nullable<System.DateTime> fulfillDateField;
        
        private System.Nullable<System.DateTime> quoteDateField;
        
        private string auditTrailCodeField;
        
        private System.Nullable<bool> isIntrastatDocumentField;
        
        private System.Nullable<bool> isVoidedField;
        
        private System.Nullable<bool> shipCompleteOnlyField;
        
        private string frontOfficeIntegrationIdField;
        
        private System.Nullable<int> integrationSourceField;
        
        private string integrationIdField;
        
        private System.Nullable<System.DateTime> invoiceDateField;
        
        private System.Nullable<System.DateTime> backorderDateField;
        
        private System.Nullable<System.DateTime> returnDateField;
        
        private SalesDocumentKey originalSalesDocumentKeyField;
        
        private string originalSalesDocumentTypeField;
        
        private SalesDocumentTypeKey documentTypeKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private WarehouseKey warehouseKeyField;
        
        private CustomerKey customerKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private SalespersonKey salespersonKeyField;
        
        private BatchKey batchKeyField;
        
        private CustomerAddressKey billToAddressKeyField;
        
        private CustomerAddressKey shipToAddressKeyField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private CurrencyKey currencyKeyField;
        
        private CommentKey commentKeyField;
        
        private PriceLevelKey priceLevelKeyField;
        
        private BusinessAddress shipToAddressField;
        
        private SalesUserDefined userDefinedField;
        
        private SalesCommission[] commissionsField;
        
        private SalesProcessHold[] processHoldsField;
        
        private SalesDocumentTax[] taxesField;
        
        private SalesDocumentTax[] freightTaxesField;
        
        private SalesDocumentTax[] miscellaneousTaxesField;
        
        private SalesTrackingNumber[] trackingNumbersField;
        
        /// <remarks/>
        public SalesDocumentKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesDocumentType> Type {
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
        public MoneyPercentChoice TradeDiscount {
            get {
                return this.tradeDiscountField;
            }
            set {
                this.tradeDiscountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount DiscountAmount {
            get {
                return this.discountAmountField;
            }
            set {
                this.discountAmountField = value;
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
        public string CustomerPONumber {
            get {
                return this.customerPONumberField;
            }
            set {
                this.customerPONumberField = value;
            }
        }
        
        /// <remarks/>
        public string UPSZone {
            get {
                return this.uPSZoneField;
            }
            set {
                this.uPSZoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> MasterNumber {
            get {
                return this.masterNumberField;
            }
            set {
                this.masterNumberField = value;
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
        public MoneyAmount CommissionAmount {
            get {
                return this.commissionAmountField;
            }
            set {
                this.commissionAmountField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> RequestedShipDate {
            get {
                return this.requestedShipDateField;
            }
            set {
                this.requestedShipDateField = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public string TaxExemptNumber1 {
            get {
                return this.taxExemptNumber1Field;
            }
            set {
                this.taxExemptNumber1Field = value;
            }
        }
        
        /// <remarks/>
        public string TaxExemptNumber2 {
            get {
                return this.taxExemptNumber2Field;
            }
            set {
                this.taxExemptNumber2Field = value;
            }
        }
        
        /// <remarks/>
        public string TaxRegistrationNumber {
            get {
                return this.taxRegistrationNumberField;
            }
            set {
                this.taxRegistrationNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTaxBasis> FreightTaxBasis {
            get {
                return this.freightTaxBasisField;
            }
            set {
                this.freightTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTaxBasis> MiscellaneousTaxBasis {
            get {
                return this.miscellaneousTaxBasisField;
            }
            set {
                this.miscellaneousTaxBasisField = value;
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
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTransactionState> TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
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
        public MoneyAmount LineTotalAmount {
            get {
                return this.lineTotalAmountField;
            }
            set {
                this.lineTotalAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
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
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CommissionBasedOn> CommissionBasedOn {
            get {
                return this.commissionBasedOnField;
            }
            set {
                this.commissionBasedOnField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CommissionSaleAmount {
            get {
                return this.commissionSaleAmountField;
            }
            set {
                this.commissionSaleAmountField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> FulfillDate {
            get {
                return this.fulfillDateField;
            }
            set {
                this.fulfillDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> QuoteDate {
            get {
                return this.quoteDateField;
            }
            set {
                this.quoteDateField = value;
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
        public System.Nullable<bool> ShipCompleteOnly {
            get {
                return this.shipCompleteOnlyField;
            }
            set {
                this.shipCompleteOnlyField = value;
            }
        }
        
        /// <remarks/>
        public string FrontOfficeIntegrationId {
            get {
                return this.frontOfficeIntegrationIdField;
            }
            set {
                this.frontOfficeIntegrationIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> IntegrationSource {
            get {
                return this.integrationSourceField;
            }
            set {
                this.integrationSourceField = value;
            }
        }
        
        /// <remarks/>
        public string IntegrationId {
            get {
                return this.integrationIdField;
            }
            set {
                this.integrationIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> InvoiceDate {
            get {
                return this.invoiceDateField;
            }
            set {
                this.invoiceDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BackorderDate {
            get {
                return this.backorderDateField;
            }
            set {
                this.backorderDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReturnDate {
            get {
                return this.returnDateField;
            }
            set {
                this.returnDateField = value;
            }
        }
        
        /// <remarks/>
        public SalesDocumentKey OriginalSalesDocumentKey {
            get {
                return this.originalSalesDocumentKeyField;
            }
            set {
                this.originalSalesDocumentKeyField = value;
            }
        }
        
        /// <remarks/>
        public string OriginalSalesDocumentType {
            get {
                return this.originalSalesDocumentTypeField;
            }
            set {
                this.originalSalesDocumentTypeField = value;
            }
        }
        
        /// <remarks/>
        public SalesDocumentTypeKey DocumentTypeKey {
            get {
                return this.documentTypeKeyField;
            }
            set {
                this.documentTypeKeyField = value;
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
        public WarehouseKey WarehouseKey {
            get {
                return this.warehouseKeyField;
            }
            set {
                this.warehouseKeyField = value;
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
        public SalesTerritoryKey SalesTerritoryKey {
            get {
                return this.salesTerritoryKeyField;
            }
            set {
                this.salesTerritoryKeyField = value;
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
        public BatchKey BatchKey {
            get {
                return this.batchKeyField;
            }
            set {
                this.batchKeyField = value;
            }
        }
        
        /// <remarks/>
        public CustomerAddressKey BillToAddressKey {
            get {
                return this.billToAddressKeyField;
            }
            set {
                this.billToAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public CustomerAddressKey ShipToAddressKey {
            get {
                return this.shipToAddressKeyField;
            }
            set {
                this.shipToAddressKeyField = value;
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
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        /// <remarks/>
        public CommentKey CommentKey {
            get {
                return this.commentKeyField;
            }
            set {
                this.commentKeyField = value;
            }
        }
        
        /// <remarks/>
        public PriceLevelKey PriceLevelKey {
            get {
                return this.priceLevelKeyField;
            }
            set {
                this.priceLevelKeyField = value;
            }
        }
        
        /// <remarks/>
        public BusinessAddress ShipToAddress {
            get {
                return this.shipToAddressField;
            }
            set {
                this.shipToAddressField = value;
            }
        }
        
        /// <remarks/>
        public SalesUserDefined UserDefined {
            get {
                return this.userDefinedField;
            }
            set {
                this.userDefinedField = value;
            }
        }
        
        /// <remarks/>
        public SalesCommission[] Commissions {
            get {
                return this.commissionsField;
            }
            set {
                this.commissionsField = value;
            }
        }
        
        /// <remarks/>
        public SalesProcessHold[] ProcessHolds {
            get {
                return this.processHoldsField;
            }
            set {
                this.processHoldsField = value;
            }
        }
        
        /// <remarks/>
        public SalesDocumentTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
        
        /// <remarks/>
        public SalesDocumentTax[] FreightTaxes {
            get {
                return this.freightTaxesField;
            }
            set {
                this.freightTaxesField = value;
            }
        }
        
        /// <remarks/>
        public SalesDocumentTax[] MiscellaneousTaxes {
            get {
                return this.miscellaneousTaxesField;
            }
            set {
                this.miscellaneousTaxesField = value;
            }
        }
        
        /// <remarks/>
        public SalesTrackingNumber[] TrackingNumbers {
            get {
                return this.trackingNumbersField;
            }
            set {
                this.trackingNumbersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesQuote : SalesDocument {
        
        private System.Nullable<System.DateTime> expirationDateField;
        
        private System.Nullable<bool> isRepeatingField;
        
        private System.Nullable<Frequency> documentFrequencyField;
        
        private System.Nullable<int> timesToRepeatField;
        
        private System.Nullable<int> daysToIncrementField;
        
        private System.Nullable<WorkflowPriority> workflowPriorityField;
        
        private System.Nullable<bool> isProspectField;
        
        private SalesQuoteLine[] linesField;
        
        private Workflow[] workflowsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsRepeating {
            get {
                return this.isRepeatingField;
            }
            set {
                this.isRepeatingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<Frequency> DocumentFrequency {
            get {
                return this.documentFrequencyField;
            }
            set {
                this.documentFrequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> TimesToRepeat {
            get {
                return this.timesToRepeatField;
            }
            set {
                this.timesToRepeatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DaysToIncrement {
            get {
                return this.daysToIncrementField;
            }
            set {
                this.daysToIncrementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<WorkflowPriority> WorkflowPriority {
            get {
                return this.workflowPriorityField;
            }
            set {
                this.workflowPriorityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsProspect {
            get {
                return this.isProspectField;
            }
            set {
                this.isProspectField = value;
            }
        }
        
        /// <remarks/>
        public SalesQuoteLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public Workflow[] Workflows {
            get {
                return this.workflowsField;
            }
            set {
                this.workflowsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ApprovalWorkflow))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class Workflow : BusinessObject {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApprovalWorkflow : Workflow {
        
        private string workflowNameField;
        
        private ApprovalWorkflowStatus statusField;
        
        /// <remarks/>
        public string WorkflowName {
            get {
                return this.workflowNameField;
            }
            set {
                this.workflowNameField = value;
            }
        }
        
        /// <remarks/>
        public ApprovalWorkflowStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesBackorder : SalesDocument {
        
        private MoneyAmount paymentAmountField;
        
        private MoneyAmount depositAmountField;
        
        private SalesBackorderLine[] linesField;
        
        private SalesPayment[] paymentsField;
        
        /// <remarks/>
        public MoneyAmount PaymentAmount {
            get {
                return this.paymentAmountField;
            }
            set {
                this.paymentAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount DepositAmount {
            get {
                return this.depositAmountField;
            }
            set {
                this.depositAmountField = value;
            }
        }
        
        /// <remarks/>
        public SalesBackorderLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public SalesPayment[] Payments {
            get {
                return this.paymentsField;
            }
            set {
                this.paymentsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesInvoice : SalesDocument {
        
        private MoneyAmount paymentAmountField;
        
        private MoneyAmount depositAmountField;
        
        private SalesTerms termsField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<bool> isDirectDebitField;
        
        private System.Nullable<WorkflowPriority> workflowPriorityField;
        
        private SalesInvoiceLine[] linesField;
        
        private SalesPayment[] paymentsField;
        
        private SalesDistribution[] distributionsField;
        
        private Workflow[] workflowsField;
        
        /// <remarks/>
        public MoneyAmount PaymentAmount {
            get {
                return this.paymentAmountField;
            }
            set {
                this.paymentAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount DepositAmount {
            get {
                return this.depositAmountField;
            }
            set {
                this.depositAmountField = value;
            }
        }
        
        /// <remarks/>
        public SalesTerms Terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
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
        public System.Nullable<bool> IsDirectDebit {
            get {
                return this.isDirectDebitField;
            }
            set {
                this.isDirectDebitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<WorkflowPriority> WorkflowPriority {
            get {
                return this.workflowPriorityField;
            }
            set {
                this.workflowPriorityField = value;
            }
        }
        
        /// <remarks/>
        public SalesInvoiceLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public SalesPayment[] Payments {
            get {
                return this.paymentsField;
            }
            set {
                this.paymentsField = value;
            }
        }
        
        /// <remarks/>
        public SalesDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
        
        /// <remarks/>
        public Workflow[] Workflows {
            get {
                return this.workflowsField;
            }
            set {
                this.workflowsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesReturn : SalesDocument {
        
        private MoneyAmount paymentAmountField;
        
        private MoneyAmount termsDiscountReturnedAmountField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private SalesReturnLine[] linesField;
        
        private SalesPayment[] paymentsField;
        
        private SalesDistribution[] distributionsField;
        
        /// <remarks/>
        public MoneyAmount PaymentAmount {
            get {
                return this.paymentAmountField;
            }
            set {
                this.paymentAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TermsDiscountReturnedAmount {
            get {
                return this.termsDiscountReturnedAmountField;
            }
            set {
                this.termsDiscountReturnedAmountField = value;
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
        public SalesReturnLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public SalesPayment[] Payments {
            get {
                return this.paymentsField;
            }
            set {
                this.paymentsField = value;
            }
        }
        
        /// <remarks/>
        public SalesDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
    }
}
