namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PurchaseInvoiceLine : BusinessObject {
        
        private PurchaseTransactionLineKey keyField;
        
        private PurchaseTransactionKey purchaseOrderKeyField;
        
        private PurchaseTransactionLineKey purchaseOrderLineKeyField;
        
        private Quantity quantityInvoicedField;
        
        private string vendorItemNumberField;
        
        private ItemKey itemKeyField;
        
        private System.Nullable<bool> isNonInventoryField;
        
        private GLAccountNumberKey varianceGLAccountKeyField;
        
        private string vendorItemDescriptionField;
        
        private string uofMField;
        
        private System.Nullable<PurchasingTaxBasis> taxBasisField;
        
        private ItemTaxScheduleKey itemTaxScheduleKeyField;
        
        private TaxScheduleKey warehouseTaxScheduleKeyField;
        
        private ProjectKey projectKeyField;
        
        private CostCategoryKey costCategoryKeyField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount extendedCostField;
        
        private System.Nullable<bool> isLandedCostField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount backoutTaxAmountField;
        
        private PurchaseInvoiceApplyReceipt[] receiptsField;
        
        private PurchaseInvoiceTax[] taxesField;
        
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
        public PurchaseTransactionKey PurchaseOrderKey {
            get {
                return this.purchaseOrderKeyField;
            }
            set {
                this.purchaseOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseTransactionLineKey PurchaseOrderLineKey {
            get {
                return this.purchaseOrderLineKeyField;
            }
            set {
                this.purchaseOrderLineKeyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityInvoiced {
            get {
                return this.quantityInvoicedField;
            }
            set {
                this.quantityInvoicedField = value;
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
        public GLAccountNumberKey VarianceGLAccountKey {
            get {
                return this.varianceGLAccountKeyField;
            }
            set {
                this.varianceGLAccountKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsLandedCost {
            get {
                return this.isLandedCostField;
            }
            set {
                this.isLandedCostField = value;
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
        public PurchaseInvoiceApplyReceipt[] Receipts {
            get {
                return this.receiptsField;
            }
            set {
                this.receiptsField = value;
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
    }
}
