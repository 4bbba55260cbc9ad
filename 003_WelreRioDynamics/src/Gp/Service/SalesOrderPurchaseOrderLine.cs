#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesFulfillmentOrder : SalesDocument {
        
        private MoneyAmount paymentAmountField;
        
        private MoneyAmount depositAmountField;
        
        private SalesTerms termsField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<bool> isDirectDebitField;
        
        private System.Nullable<ShippingProcessStatus> shippingProcessStatusField;
        
        private System.Nullable<WorkflowPriority> workflowPriorityField;
        
        private SalesFulfillmentOrderLine[] linesField;
        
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
        public System.Nullable<ShippingProcessStatus> ShippingProcessStatus {
            get {
                return this.shippingProcessStatusField;
            }
            set {
                this.shippingProcessStatusField = value;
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
        public SalesFulfillmentOrderLine[] Lines {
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
    public partial class SalesOrder : SalesDocument {
        
        private MoneyAmount paymentAmountField;
        
        private MoneyAmount depositAmountField;
        
        private System.Nullable<ShippingProcessStatus> shippingProcessStatusField;
        
        private System.Nullable<bool> isRepeatingField;
        
        private System.Nullable<Frequency> documentFrequencyField;
        
        private System.Nullable<int> timesToRepeatField;
        
        private System.Nullable<int> daysToIncrementField;
        
        private System.Nullable<WorkflowPriority> workflowPriorityField;
        
        private SalesOrderLine[] linesField;
        
        private SalesPayment[] paymentsField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ShippingProcessStatus> ShippingProcessStatus {
            get {
                return this.shippingProcessStatusField;
            }
            set {
                this.shippingProcessStatusField = value;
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
        public SalesOrderLine[] Lines {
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
    public partial class PurchaseOrderLine : BusinessObject {
        
        private PurchaseTransactionLineKey keyField;
        
        private WarehouseKey warehouseKeyField;
        
        private string vendorItemNumberField;
        
        private ItemKey itemKeyField;
        
        private Quantity quantityOrderedField;
        
        private Quantity quantityCanceledField;
        
        private System.Nullable<FreeOnBoard> freeOnBoardField;
        
        private string requestedByField;
        
        private CommentKey commentKeyField;
        
        private System.Nullable<System.DateTime> requestedDateField;
        
        private System.Nullable<System.DateTime> releaseByDateField;
        
        private System.Nullable<System.DateTime> promisedDateField;
        
        private System.Nullable<System.DateTime> promisedShipDateField;
        
        private System.Nullable<bool> isNonInventoryField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private string itemDescriptionField;
        
        private string vendorItemDescriptionField;
        
        private string uofMField;
        
        private System.Nullable<PurchasingTaxBasis> taxBasisField;
        
        private ItemTaxScheduleKey itemTaxScheduleKeyField;
        
        private TaxScheduleKey warehouseTaxScheduleKeyField;
        
        private LandedCostGroupKey landedCostGroupKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private System.Nullable<PurchaseOrderStatus> statusField;
        
        private string commentField;
        
        private AddressKey shipToAddressKeyField;
        
        private BusinessAddress shipToAddressField;
        
        private ProjectKey projectKeyField;
        
        private CostCategoryKey costCategoryKeyField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount extendedCostField;
        
        private string sourceDocumentNumberField;
        
        private string sourceDocumentLineNumberField;
        
        private System.Nullable<System.DateTime> releasedDateField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount backoutTaxAmountField;
        
        private PurchaseTax[] taxesField;
        
        private string jobNumberField;
        
        private System.Nullable<PurchaseOrderLineOrigin> lineOriginField;
        
        private System.Nullable<bool> isCapitalItemField;
        
        private System.Nullable<System.DateTime> documentDateField;
        
        /// <remarks/>
        public PurchaseTransactionLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        public string VendorItemNumber {
            get {
                return this.vendorItemNumberField;
            }
            set {
                this.vendorItemNumberField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityOrdered {
            get {
                return this.quantityOrderedField;
            }
            set {
                this.quantityOrderedField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityCanceled {
            get {
                return this.quantityCanceledField;
            }
            set {
                this.quantityCanceledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<FreeOnBoard> FreeOnBoard {
            get {
                return this.freeOnBoardField;
            }
            set {
                this.freeOnBoardField = value;
            }
        }
        
        /// <remarks/>
        public string RequestedBy {
            get {
                return this.requestedByField;
            }
            set {
                this.requestedByField = value;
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
        public System.Nullable<System.DateTime> RequestedDate {
            get {
                return this.requestedDateField;
            }
            set {
                this.requestedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReleaseByDate {
            get {
                return this.releaseByDateField;
            }
            set {
                this.releaseByDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PromisedDate {
            get {
                return this.promisedDateField;
            }
            set {
                this.promisedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PromisedShipDate {
            get {
                return this.promisedShipDateField;
            }
            set {
                this.promisedShipDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsNonInventory {
            get {
                return this.isNonInventoryField;
            }
            set {
                this.isNonInventoryField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey InventoryGLAccountKey {
            get {
                return this.inventoryGLAccountKeyField;
            }
            set {
                this.inventoryGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string VendorItemDescription {
            get {
                return this.vendorItemDescriptionField;
            }
            set {
                this.vendorItemDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string UofM {
            get {
                return this.uofMField;
            }
            set {
                this.uofMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> TaxBasis {
            get {
                return this.taxBasisField;
            }
            set {
                this.taxBasisField = value;
            }
        }
        
        /// <remarks/>
        public ItemTaxScheduleKey ItemTaxScheduleKey {
            get {
                return this.itemTaxScheduleKeyField;
            }
            set {
                this.itemTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey WarehouseTaxScheduleKey {
            get {
                return this.warehouseTaxScheduleKeyField;
            }
            set {
                this.warehouseTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public LandedCostGroupKey LandedCostGroupKey {
            get {
                return this.landedCostGroupKeyField;
            }
            set {
                this.landedCostGroupKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchaseOrderStatus> Status {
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
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        /// <remarks/>
        public CostCategoryKey CostCategoryKey {
            get {
                return this.costCategoryKeyField;
            }
            set {
                this.costCategoryKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ExtendedCost {
            get {
                return this.extendedCostField;
            }
            set {
                this.extendedCostField = value;
            }
        }
        
        /// <remarks/>
        public string SourceDocumentNumber {
            get {
                return this.sourceDocumentNumberField;
            }
            set {
                this.sourceDocumentNumberField = value;
            }
        }
        
        /// <remarks/>
        public string SourceDocumentLineNumber {
            get {
                return this.sourceDocumentLineNumberField;
            }
            set {
                this.sourceDocumentLineNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReleasedDate {
            get {
                return this.releasedDateField;
            }
            set {
                this.releasedDateField = value;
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
        public MoneyAmount BackoutTaxAmount {
            get {
                return this.backoutTaxAmountField;
            }
            set {
                this.backoutTaxAmountField = value;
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
        public string JobNumber {
            get {
                return this.jobNumberField;
            }
            set {
                this.jobNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchaseOrderLineOrigin> LineOrigin {
            get {
                return this.lineOriginField;
            }
            set {
                this.lineOriginField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsCapitalItem {
            get {
                return this.isCapitalItemField;
            }
            set {
                this.isCapitalItemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DocumentDate {
            get {
                return this.documentDateField;
            }
            set {
                this.documentDateField = value;
            }
        }
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PurchaseInvoiceTax))]
    public partial class PurchaseTax : BusinessObject {
        
        private PurchaseTaxKey keyField;
        
        private System.Nullable<bool> isBackoutTaxField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount taxableAmountField;
        
        private MoneyAmount totalAmountField;
        
        private MoneyAmount totalTaxPotentialAmountField;
        
        private string auditTrailCodeField;
        
        /// <remarks/>
        public PurchaseTaxKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBackoutTax {
            get {
                return this.isBackoutTaxField;
            }
            set {
                this.isBackoutTaxField = value;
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
        public MoneyAmount TaxableAmount {
            get {
                return this.taxableAmountField;
            }
            set {
                this.taxableAmountField = value;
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
        public MoneyAmount TotalTaxPotentialAmount {
            get {
                return this.totalTaxPotentialAmountField;
            }
            set {
                this.totalTaxPotentialAmountField = value;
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PurchaseInvoiceTax : PurchaseTax {
        
        private GLAccountNumberKey gLAccountKeyField;
        
        /// <remarks/>
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
    }
}


#pragma warning restore 1591
