namespace WelreRio.Dynamics.Gp.Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesProcessHoldSetup : BusinessObject {
        
        private SalesProcessHoldSetupKey keyField;
        
        private string descriptionField;
        
        private string passwordField;
        
        private System.Nullable<bool> isTransferHoldField;
        
        private System.Nullable<bool> isPostHoldField;
        
        private System.Nullable<bool> isFulfillHoldField;
        
        private System.Nullable<bool> isPrintHoldField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private string createdByField;
        
        public SalesProcessHoldSetupKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTransferHold {
            get {
                return this.isTransferHoldField;
            }
            set {
                this.isTransferHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPostHold {
            get {
                return this.isPostHoldField;
            }
            set {
                this.isPostHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsFulfillHold {
            get {
                return this.isFulfillHoldField;
            }
            set {
                this.isFulfillHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPrintHold {
            get {
                return this.isPrintHoldField;
            }
            set {
                this.isPrintHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesPayment : BusinessObject {
        
        private SalesPaymentKey keyField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private MoneyAmount paymentAmountField;
        
        private BankAccountKey bankAccountKeyField;
        
        private PaymentCardTypeKey paymentCardTypeKeyField;
        
        private string checkNumberField;
        
        private string paymentCardNumberField;
        
        private string authorizationCodeField;
        
        private System.Nullable<System.DateTime> expirationDateField;
        
        private System.Nullable<SalesPaymentType> typeField;
        
        private string numberField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        private string auditTrailCodeField;
        
        private CurrencyKey currencyKeyField;
        
        public SalesPaymentKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public MoneyAmount PaymentAmount {
            get {
                return this.paymentAmountField;
            }
            set {
                this.paymentAmountField = value;
            }
        }
        
        public BankAccountKey BankAccountKey {
            get {
                return this.bankAccountKeyField;
            }
            set {
                this.bankAccountKeyField = value;
            }
        }
        
        public PaymentCardTypeKey PaymentCardTypeKey {
            get {
                return this.paymentCardTypeKeyField;
            }
            set {
                this.paymentCardTypeKeyField = value;
            }
        }
        
        public string CheckNumber {
            get {
                return this.checkNumberField;
            }
            set {
                this.checkNumberField = value;
            }
        }
        
        public string PaymentCardNumber {
            get {
                return this.paymentCardNumberField;
            }
            set {
                this.paymentCardNumberField = value;
            }
        }
        
        public string AuthorizationCode {
            get {
                return this.authorizationCodeField;
            }
            set {
                this.authorizationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesPaymentType> Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
        
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
        
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentBin))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineBin))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesBin : BusinessObject {
        
        private string binField;
        
        private QuantityType quantityTypeField;
        
        private Quantity quantityField;
        
        public string Bin {
            get {
                return this.binField;
            }
            set {
                this.binField = value;
            }
        }
        
        public QuantityType QuantityType {
            get {
                return this.quantityTypeField;
            }
            set {
                this.quantityTypeField = value;
            }
        }
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesLineBin : SalesBin {
        
        private SalesLineBinKey keyField;
        
        public SalesLineBinKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesComponentBin : SalesBin {
        
        private SalesComponentBinKey keyField;
        
        public SalesComponentBinKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesQuoteComponent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesFulfillmentOrderComponent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesOrderComponent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesBackorderComponent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesReturnComponent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesInvoiceComponent))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesComponent : BusinessObject {
        
        private SalesComponentKey keyField;
        
        private Quantity quantityField;
        
        private MoneyAmount unitCostField;
        
        private string itemDescriptionField;
        
        private System.Nullable<bool> isNonInventoryField;
        
        private string uofMField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        private MoneyAmount extendedCostField;
        
        private GLAccountNumberKey costOfSalesGLAccountKeyField;
        
        private GLAccountNumberKey damagedGLAccountKeyField;
        
        private GLAccountNumberKey inServiceGLAccountKeyField;
        
        private GLAccountNumberKey inUseGLAccountKeyField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private GLAccountNumberKey discountGLAccountKeyField;
        
        private GLAccountNumberKey returnsGLAccountKeyField;
        
        private GLAccountNumberKey salesGLAccountKeyField;
        
        private WarehouseKey warehouseKeyField;
        
        private ItemKey itemKeyField;
        
        public SalesComponentKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsNonInventory {
            get {
                return this.isNonInventoryField;
            }
            set {
                this.isNonInventoryField = value;
            }
        }
        
        public string UofM {
            get {
                return this.uofMField;
            }
            set {
                this.uofMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
        
        public MoneyAmount ExtendedCost {
            get {
                return this.extendedCostField;
            }
            set {
                this.extendedCostField = value;
            }
        }
        
        public GLAccountNumberKey CostOfSalesGLAccountKey {
            get {
                return this.costOfSalesGLAccountKeyField;
            }
            set {
                this.costOfSalesGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey DamagedGLAccountKey {
            get {
                return this.damagedGLAccountKeyField;
            }
            set {
                this.damagedGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InServiceGLAccountKey {
            get {
                return this.inServiceGLAccountKeyField;
            }
            set {
                this.inServiceGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InUseGLAccountKey {
            get {
                return this.inUseGLAccountKeyField;
            }
            set {
                this.inUseGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InventoryGLAccountKey {
            get {
                return this.inventoryGLAccountKeyField;
            }
            set {
                this.inventoryGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey DiscountGLAccountKey {
            get {
                return this.discountGLAccountKeyField;
            }
            set {
                this.discountGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey ReturnsGLAccountKey {
            get {
                return this.returnsGLAccountKeyField;
            }
            set {
                this.returnsGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey SalesGLAccountKey {
            get {
                return this.salesGLAccountKeyField;
            }
            set {
                this.salesGLAccountKeyField = value;
            }
        }
        
        public WarehouseKey WarehouseKey {
            get {
                return this.warehouseKeyField;
            }
            set {
                this.warehouseKeyField = value;
            }
        }
        
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesInvoiceComponent : SalesComponent {
        
        private Quantity quantityToBackorderField;
        
        private Quantity quantityCanceledField;
        
        private Quantity quantityFulfilledField;
        
        private Quantity billingQuantityField;
        
        private Quantity quantityAllocatedField;
        
        private SalesComponentSerial[] serialsField;
        
        private SalesComponentLot[] lotsField;
        
        private SalesComponentBin[] binsField;
        
        public Quantity QuantityToBackorder {
            get {
                return this.quantityToBackorderField;
            }
            set {
                this.quantityToBackorderField = value;
            }
        }
        
        public Quantity QuantityCanceled {
            get {
                return this.quantityCanceledField;
            }
            set {
                this.quantityCanceledField = value;
            }
        }
        
        public Quantity QuantityFulfilled {
            get {
                return this.quantityFulfilledField;
            }
            set {
                this.quantityFulfilledField = value;
            }
        }

        public Quantity BillingQuantity {
            get {
                return this.billingQuantityField;
            }
            set {
                this.billingQuantityField = value;
            }
        }
        
        public Quantity QuantityAllocated {
            get {
                return this.quantityAllocatedField;
            }
            set {
                this.quantityAllocatedField = value;
            }
        }
        
        public SalesComponentSerial[] Serials {
            get {
                return this.serialsField;
            }
            set {
                this.serialsField = value;
            }
        }
        
        public SalesComponentLot[] Lots {
            get {
                return this.lotsField;
            }
            set {
                this.lotsField = value;
            }
        }
        
        public SalesComponentBin[] Bins {
            get {
                return this.binsField;
            }
            set {
                this.binsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesSerialLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceSerialLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineLot))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesSerialLotBase : BusinessObject {
        
        private string binField;
        
        private System.Nullable<System.DateTime> dateReceivedField;
        
        private System.Nullable<decimal> dateSequenceNumberField;
        
        private MoneyAmount unitCostField;
        
        private System.Nullable<bool> isPostedField;
        
        public string Bin {
            get {
                return this.binField;
            }
            set {
                this.binField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateReceived {
            get {
                return this.dateReceivedField;
            }
            set {
                this.dateReceivedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> DateSequenceNumber {
            get {
                return this.dateSequenceNumberField;
            }
            set {
                this.dateSequenceNumberField = value;
            }
        }
        
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentSerial))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesSerialLot : SalesSerialLotBase {
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentSerial))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesSerial : SalesSerialLot {
        
        private string serialNumberField;
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesComponentSerial : SalesSerial {
        
        private SalesComponentSerialKey keyField;
        
        public SalesComponentSerialKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineSerial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineLot))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class ServiceSerialLot : SalesSerialLotBase {
        
        private ServiceSerialLotKey keyField;
        
        private string auditTrailCodeField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        public ServiceSerialLotKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineSerial))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ServiceSerial : ServiceSerialLot {
        
        private string serialNumberField;
        
        private ServiceEquipmentKey serviceEquipmentKeyField;
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public ServiceEquipmentKey ServiceEquipmentKey {
            get {
                return this.serviceEquipmentKeyField;
            }
            set {
                this.serviceEquipmentKeyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReturnMaterialAuthorizationLineSerial : ServiceSerial {
        
        private System.Nullable<bool> isForReplacementField;
        
        private System.Nullable<bool> isMarkedField;
        
        private System.Nullable<bool> isOriginalSerialField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsForReplacement {
            get {
                return this.isForReplacementField;
            }
            set {
                this.isForReplacementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsMarked {
            get {
                return this.isMarkedField;
            }
            set {
                this.isMarkedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOriginalSerial {
            get {
                return this.isOriginalSerialField;
            }
            set {
                this.isOriginalSerialField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationLineLot))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ServiceLot : ServiceSerialLot {
        
        private Quantity quantityField;
        
        private System.Nullable<System.DateTime> expirationDateField;
        
        private string lotNumberField;
        
        private System.Nullable<System.DateTime> manufactureDateField;
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
        
        public string LotNumber {
            get {
                return this.lotNumberField;
            }
            set {
                this.lotNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ManufactureDate {
            get {
                return this.manufactureDateField;
            }
            set {
                this.manufactureDateField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReturnMaterialAuthorizationLineLot : ServiceLot {
        
        private System.Nullable<bool> isForReplacementField;
        
        private System.Nullable<bool> isMarkedField;
        
        private System.Nullable<bool> isOriginalLotField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsForReplacement {
            get {
                return this.isForReplacementField;
            }
            set {
                this.isForReplacementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsMarked {
            get {
                return this.isMarkedField;
            }
            set {
                this.isMarkedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOriginalLot {
            get {
                return this.isOriginalLotField;
            }
            set {
                this.isOriginalLotField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineLot))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesComponentLot))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract partial class SalesLot : SalesSerialLot {
        
        private string lotNumberField;
        
        private Quantity quantityField;
        
        private System.Nullable<System.DateTime> manufacturedDateField;
        
        private System.Nullable<System.DateTime> expirationDateField;
        
        private System.Nullable<System.DateTime> userDateField;
        
        public string LotNumber {
            get {
                return this.lotNumberField;
            }
            set {
                this.lotNumberField = value;
            }
        }
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ManufacturedDate {
            get {
                return this.manufacturedDateField;
            }
            set {
                this.manufacturedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> UserDate {
            get {
                return this.userDateField;
            }
            set {
                this.userDateField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesComponentLot : SalesLot {
        
        private SalesComponentLotKey keyField;
        
        public SalesComponentLotKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesLineLot : SalesLot {
        
        private SalesLineLotKey keyField;
        
        public SalesLineLotKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalesLineSerial : SalesSerial {
        
        private SalesLineSerialKey keyField;
        
        public SalesLineSerialKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
}
