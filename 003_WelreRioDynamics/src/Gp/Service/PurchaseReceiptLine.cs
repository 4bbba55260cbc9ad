namespace WelreRio.Dynamics.Gp.Service {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PurchaseReceiptLine : BusinessObject {
        
        private PurchaseTransactionLineKey keyField;
        
        private PurchaseTransactionKey purchaseOrderKeyField;
        
        private ItemKey itemKeyField;
        
        private string itemDescriptionField;
        
        private string vendorItemNumberField;
        
        private string vendorItemDescriptionField;
        
        private System.Nullable<System.DateTime> actualShipDateField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private string uofMField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount extendedCostField;
        
        private System.Nullable<bool> isNonInventoryField;
        
        private string billOfLadingNumberField;
        
        private Quantity quantityShippedField;
        
        private LandedCostGroupKey landedCostGroupKeyField;
        
        private WarehouseKey warehouseKeyField;
        
        private ProjectKey projectKeyField;
        
        private CostCategoryKey costCategoryKeyField;
        
        private PurchaseTransactionLineKey purchaseOrderLineKeyField;
        
        private Quantity quantityRejectedField;
        
        private PurchaseLotDetail[] lotsField;
        
        private PurchaseSerialDetail[] serialsField;
        
        private PurchaseBinDetail[] binsField;
        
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
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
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
        public string VendorItemNumber {
            get {
                return this.vendorItemNumberField;
            }
            set {
                this.vendorItemNumberField = value;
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
        public GLAccountNumberKey InventoryGLAccountKey {
            get {
                return this.inventoryGLAccountKeyField;
            }
            set {
                this.inventoryGLAccountKeyField = value;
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
        public System.Nullable<bool> IsNonInventory {
            get {
                return this.isNonInventoryField;
            }
            set {
                this.isNonInventoryField = value;
            }
        }
        
        /// <remarks/>
        public string BillOfLadingNumber {
            get {
                return this.billOfLadingNumberField;
            }
            set {
                this.billOfLadingNumberField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityShipped {
            get {
                return this.quantityShippedField;
            }
            set {
                this.quantityShippedField = value;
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
        public WarehouseKey WarehouseKey {
            get {
                return this.warehouseKeyField;
            }
            set {
                this.warehouseKeyField = value;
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
        public PurchaseTransactionLineKey PurchaseOrderLineKey {
            get {
                return this.purchaseOrderLineKeyField;
            }
            set {
                this.purchaseOrderLineKeyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityRejected {
            get {
                return this.quantityRejectedField;
            }
            set {
                this.quantityRejectedField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseLotDetail[] Lots {
            get {
                return this.lotsField;
            }
            set {
                this.lotsField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseSerialDetail[] Serials {
            get {
                return this.serialsField;
            }
            set {
                this.serialsField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseBinDetail[] Bins {
            get {
                return this.binsField;
            }
            set {
                this.binsField = value;
            }
        }
    }
}
