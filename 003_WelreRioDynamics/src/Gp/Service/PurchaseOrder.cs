namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PurchaseOrder : BusinessObject {
        
        private PurchaseTransactionKey keyField;
        
        private PurchaseOrderType? typeField;
        
        private VendorKey vendorKeyField;
        
        private string vendorNameField;
        
        private System.DateTime? dateField;
        
        private BuyerKey buyerKeyField;
        
        private bool? doesAllowSalesOrderCommitmentsField;
        
        private CustomerKey customerKeyField;
        
        private AddressKey shipToAddressKeyField;
        
        private BusinessAddress shipToAddressField;
        
        private AddressKey purchaseAddressKeyField;
        
        private BusinessAddress purchaseAddressField;
        
        private AddressKey billToAddressKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private Terms termsField;
        
        private string taxRegistrationNumberField;
        
        private string confirmWithField;
        
        private CommentKey commentKeyField;
        
        private bool? isOnHoldField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private PurchasingTaxBasis? freightTaxBasisField;
        
        private PurchasingTaxBasis? miscellaneousTaxBasisField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private CurrencyKey currencyKeyField;
        
        private decimal? exchangeRateField;
        
        private System.DateTime? exchangeDateField;
        
        private string createdByField;
        
        private PurchaseOrderStatus? statusField;
        
        private string commentField;
        
        private System.DateTime? promisedDateField;
        
        private System.DateTime? promisedShipDateField;
        
        private System.DateTime? requestedDateField;
        
        private System.DateTime? contractEndDateField;
        
        private StatusGroup? statusGroupField;
        
        private System.DateTime? requisitionDateField;
        
        private CompanyKey companyKeyField;
        
        private MoneyAmount remainingSubtotalField;
        
        private MoneyAmount subtotalField;
        
        private MoneyAmount canceledSubtotalField;
        
        private MoneyAmount tradeDiscountAmountField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount miscellaneousAmountField;
        
        private MoneyAmount taxAmountField;
        
        private System.DateTime? lastEditDateField;
        
        private System.DateTime? lastPrintedDateField;
        
        private int? timesPrintedField;
        
        private System.DateTime? createdDateField;
        
        private System.DateTime? modifiedDateField;
        
        private int? revisionNumberField;
        
        private PurchaseTransactionState? transactionStateField;
        
        private MoneyAmount freightTaxAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private MoneyAmount backoutTaxAmountField;
        
        private MoneyAmount backoutFreightTaxAmountField;
        
        private MoneyAmount backoutMiscellaneousTaxAmountField;
        
        private PurchaseTax[] freightTaxesField;
        
        private PurchaseTax[] miscellaneousTaxesField;
        
        private PurchaseTax[] taxesField;
        
        private PurchaseOrderLine[] linesField;
        
        private WorkflowPriority? workflowPriorityField;
        
        private Workflow[] workflowsField;
        
        private string contractNumberField;
        
        private MoneyAmount totalAmountField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PurchaseOrderType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        public BuyerKey BuyerKey {
            get {
                return this.buyerKeyField;
            }
            set {
                this.buyerKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? DoesAllowSalesOrderCommitments {
            get {
                return this.doesAllowSalesOrderCommitmentsField;
            }
            set {
                this.doesAllowSalesOrderCommitmentsField = value;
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
        public AddressKey ShipToAddressKey {
            get {
                return this.shipToAddressKeyField;
            }
            set {
                this.shipToAddressKeyField = value;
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
        public AddressKey PurchaseAddressKey {
            get {
                return this.purchaseAddressKeyField;
            }
            set {
                this.purchaseAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public BusinessAddress PurchaseAddress {
            get {
                return this.purchaseAddressField;
            }
            set {
                this.purchaseAddressField = value;
            }
        }
        
        /// <remarks/>
        public AddressKey BillToAddressKey {
            get {
                return this.billToAddressKeyField;
            }
            set {
                this.billToAddressKeyField = value;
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
        public string TaxRegistrationNumber {
            get {
                return this.taxRegistrationNumberField;
            }
            set {
                this.taxRegistrationNumberField = value;
            }
        }
        
        /// <remarks/>
        public string ConfirmWith {
            get {
                return this.confirmWithField;
            }
            set {
                this.confirmWithField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsOnHold {
            get {
                return this.isOnHoldField;
            }
            set {
                this.isOnHoldField = value;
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
        public PurchasingTaxBasis? FreightTaxBasis {
            get {
                return this.freightTaxBasisField;
            }
            set {
                this.freightTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PurchasingTaxBasis? MiscellaneousTaxBasis {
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
        public PurchaseOrderStatus? Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? PromisedDate {
            get {
                return this.promisedDateField;
            }
            set {
                this.promisedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? PromisedShipDate {
            get {
                return this.promisedShipDateField;
            }
            set {
                this.promisedShipDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? RequestedDate {
            get {
                return this.requestedDateField;
            }
            set {
                this.requestedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ContractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public StatusGroup? StatusGroup {
            get {
                return this.statusGroupField;
            }
            set {
                this.statusGroupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? RequisitionDate {
            get {
                return this.requisitionDateField;
            }
            set {
                this.requisitionDateField = value;
            }
        }
        
        /// <remarks/>
        public CompanyKey CompanyKey {
            get {
                return this.companyKeyField;
            }
            set {
                this.companyKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RemainingSubtotal {
            get {
                return this.remainingSubtotalField;
            }
            set {
                this.remainingSubtotalField = value;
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
        public MoneyAmount CanceledSubtotal {
            get {
                return this.canceledSubtotalField;
            }
            set {
                this.canceledSubtotalField = value;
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
        public System.DateTime? LastEditDate {
            get {
                return this.lastEditDateField;
            }
            set {
                this.lastEditDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? LastPrintedDate {
            get {
                return this.lastPrintedDateField;
            }
            set {
                this.lastPrintedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? TimesPrinted {
            get {
                return this.timesPrintedField;
            }
            set {
                this.timesPrintedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? RevisionNumber {
            get {
                return this.revisionNumberField;
            }
            set {
                this.revisionNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PurchaseTransactionState? TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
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
        public MoneyAmount BackoutTaxAmount {
            get {
                return this.backoutTaxAmountField;
            }
            set {
                this.backoutTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BackoutFreightTaxAmount {
            get {
                return this.backoutFreightTaxAmountField;
            }
            set {
                this.backoutFreightTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BackoutMiscellaneousTaxAmount {
            get {
                return this.backoutMiscellaneousTaxAmountField;
            }
            set {
                this.backoutMiscellaneousTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseTax[] FreightTaxes {
            get {
                return this.freightTaxesField;
            }
            set {
                this.freightTaxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseTax[] MiscellaneousTaxes {
            get {
                return this.miscellaneousTaxesField;
            }
            set {
                this.miscellaneousTaxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseOrderLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public WorkflowPriority? WorkflowPriority {
            get {
                return this.workflowPriorityField;
            }
            set {
                this.workflowPriorityField = value;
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
        
        /// <remarks/>
        public string ContractNumber {
            get {
                return this.contractNumberField;
            }
            set {
                this.contractNumberField = value;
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
    }
}
