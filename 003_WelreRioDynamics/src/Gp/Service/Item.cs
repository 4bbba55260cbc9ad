namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InventoriedItem))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Service))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Fee))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesItem))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Kit))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class Item : BusinessObject {
        
        private ItemKey keyField;
        
        private string descriptionField;
        
        private string shortDescriptionField;
        
        private string genericDescriptionField;
        
        private ItemClassKey classKeyField;
        
        private System.Nullable<ItemType> typeField;
        
        private System.Nullable<SalesTaxBasis> salesTaxBasisField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        private UofMScheduleKey uofMScheduleKeyField;
        
        private System.Nullable<decimal> shippingWeightField;
        
        private System.Nullable<QuantityDecimalPlaces> quantityDecimalPlacesField;
        
        private System.Nullable<CurrencyDecimalPlaces> currencyDecimalPlacesField;
        
        private System.Nullable<PurchasingTaxBasis> purchaseTaxBasisField;
        
        private TaxScheduleKey purchaseTaxScheduleKeyField;
        
        private MoneyAmount standardCostField;
        
        private MoneyAmount currentCostField;
        
        private ItemKey substituteItem1KeyField;
        
        private ItemKey substituteItem2KeyField;
        
        private System.Nullable<bool> includeInDemandPlanningField;
        
        private System.Nullable<bool> allowBackOrderField;
        
        private System.Nullable<short> warrantyDaysField;
        
        private System.Nullable<ABCCode> aBCCodeField;
        
        private string userCategoryList1Field;
        
        private string userCategoryList2Field;
        
        private string userCategoryList3Field;
        
        private string userCategoryList4Field;
        
        private string userCategoryList5Field;
        
        private string userCategoryList6Field;
        
        private System.Nullable<bool> keepCalendarYearHistoryField;
        
        private System.Nullable<bool> keepFiscalYearHistoryField;
        
        private System.Nullable<bool> keepTransactionHistoryField;
        
        private System.Nullable<bool> keepDistributionHistoryField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private GLAccountNumberKey inventoryOffsetGLAccountKeyField;
        
        private GLAccountNumberKey costofGoodsSoldGLAccountKeyField;
        
        private GLAccountNumberKey salesGLAccountKeyField;
        
        private GLAccountNumberKey markdownGLAccountKeyField;
        
        private GLAccountNumberKey salesReturnGLAccountKeyField;
        
        private GLAccountNumberKey inUseGLAccountKeyField;
        
        private GLAccountNumberKey inServiceGLAccountKeyField;
        
        private GLAccountNumberKey damagedGLAccountKeyField;
        
        private GLAccountNumberKey varianceGLAccountKeyField;
        
        private GLAccountNumberKey dropShipGLAccountKeyField;
        
        private GLAccountNumberKey purchasePriceVarianceGLAccountKeyField;
        
        private GLAccountNumberKey unrealizedPurchasePriceVarianceGLAccountKeyField;
        
        private GLAccountNumberKey inventoryReturnGLAccountKeyField;
        
        private GLAccountNumberKey assemblyVarianceGLAccountKeyField;
        
        private string purchaseUofMField;
        
        private WarehouseKey defaultWarehouseKeyField;
        
        private System.Nullable<PriceMethod> priceMethodField;
        
        private System.Nullable<CurrencyDecimalPlaces> functionalCurrencyDecimalPlacesField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<bool> isDiscontinuedField;
        
        private PriceLevelKey defaultPriceLevelKeyField;
        
        private string defaultSellingUofMField;
        
        private InternetAddresses internetAddressesField;
        
        public ItemKey Key {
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
        
        public string ShortDescription {
            get {
                return this.shortDescriptionField;
            }
            set {
                this.shortDescriptionField = value;
            }
        }
        
        public string GenericDescription {
            get {
                return this.genericDescriptionField;
            }
            set {
                this.genericDescriptionField = value;
            }
        }
        
        public ItemClassKey ClassKey {
            get {
                return this.classKeyField;
            }
            set {
                this.classKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ItemType> Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTaxBasis> SalesTaxBasis {
            get {
                return this.salesTaxBasisField;
            }
            set {
                this.salesTaxBasisField = value;
            }
        }
        
        public TaxScheduleKey SalesTaxScheduleKey {
            get {
                return this.salesTaxScheduleKeyField;
            }
            set {
                this.salesTaxScheduleKeyField = value;
            }
        }
        
        public UofMScheduleKey UofMScheduleKey {
            get {
                return this.uofMScheduleKeyField;
            }
            set {
                this.uofMScheduleKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> ShippingWeight {
            get {
                return this.shippingWeightField;
            }
            set {
                this.shippingWeightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<QuantityDecimalPlaces> QuantityDecimalPlaces {
            get {
                return this.quantityDecimalPlacesField;
            }
            set {
                this.quantityDecimalPlacesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CurrencyDecimalPlaces> CurrencyDecimalPlaces {
            get {
                return this.currencyDecimalPlacesField;
            }
            set {
                this.currencyDecimalPlacesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> PurchaseTaxBasis {
            get {
                return this.purchaseTaxBasisField;
            }
            set {
                this.purchaseTaxBasisField = value;
            }
        }
        
        public TaxScheduleKey PurchaseTaxScheduleKey {
            get {
                return this.purchaseTaxScheduleKeyField;
            }
            set {
                this.purchaseTaxScheduleKeyField = value;
            }
        }
        
        public MoneyAmount StandardCost {
            get {
                return this.standardCostField;
            }
            set {
                this.standardCostField = value;
            }
        }
        
        public MoneyAmount CurrentCost {
            get {
                return this.currentCostField;
            }
            set {
                this.currentCostField = value;
            }
        }
        
        public ItemKey SubstituteItem1Key {
            get {
                return this.substituteItem1KeyField;
            }
            set {
                this.substituteItem1KeyField = value;
            }
        }
        
        public ItemKey SubstituteItem2Key {
            get {
                return this.substituteItem2KeyField;
            }
            set {
                this.substituteItem2KeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IncludeInDemandPlanning {
            get {
                return this.includeInDemandPlanningField;
            }
            set {
                this.includeInDemandPlanningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowBackOrder {
            get {
                return this.allowBackOrderField;
            }
            set {
                this.allowBackOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<short> WarrantyDays {
            get {
                return this.warrantyDaysField;
            }
            set {
                this.warrantyDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ABCCode> ABCCode {
            get {
                return this.aBCCodeField;
            }
            set {
                this.aBCCodeField = value;
            }
        }
        
        public string UserCategoryList1 {
            get {
                return this.userCategoryList1Field;
            }
            set {
                this.userCategoryList1Field = value;
            }
        }
        
        public string UserCategoryList2 {
            get {
                return this.userCategoryList2Field;
            }
            set {
                this.userCategoryList2Field = value;
            }
        }
        
        public string UserCategoryList3 {
            get {
                return this.userCategoryList3Field;
            }
            set {
                this.userCategoryList3Field = value;
            }
        }
        
        public string UserCategoryList4 {
            get {
                return this.userCategoryList4Field;
            }
            set {
                this.userCategoryList4Field = value;
            }
        }
        
        public string UserCategoryList5 {
            get {
                return this.userCategoryList5Field;
            }
            set {
                this.userCategoryList5Field = value;
            }
        }
        
        public string UserCategoryList6 {
            get {
                return this.userCategoryList6Field;
            }
            set {
                this.userCategoryList6Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepCalendarYearHistory {
            get {
                return this.keepCalendarYearHistoryField;
            }
            set {
                this.keepCalendarYearHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepFiscalYearHistory {
            get {
                return this.keepFiscalYearHistoryField;
            }
            set {
                this.keepFiscalYearHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepTransactionHistory {
            get {
                return this.keepTransactionHistoryField;
            }
            set {
                this.keepTransactionHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepDistributionHistory {
            get {
                return this.keepDistributionHistoryField;
            }
            set {
                this.keepDistributionHistoryField = value;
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
        
        public GLAccountNumberKey InventoryOffsetGLAccountKey {
            get {
                return this.inventoryOffsetGLAccountKeyField;
            }
            set {
                this.inventoryOffsetGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey CostofGoodsSoldGLAccountKey {
            get {
                return this.costofGoodsSoldGLAccountKeyField;
            }
            set {
                this.costofGoodsSoldGLAccountKeyField = value;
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
        
        public GLAccountNumberKey MarkdownGLAccountKey {
            get {
                return this.markdownGLAccountKeyField;
            }
            set {
                this.markdownGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey SalesReturnGLAccountKey {
            get {
                return this.salesReturnGLAccountKeyField;
            }
            set {
                this.salesReturnGLAccountKeyField = value;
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
        
        public GLAccountNumberKey InServiceGLAccountKey {
            get {
                return this.inServiceGLAccountKeyField;
            }
            set {
                this.inServiceGLAccountKeyField = value;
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
        
        public GLAccountNumberKey VarianceGLAccountKey {
            get {
                return this.varianceGLAccountKeyField;
            }
            set {
                this.varianceGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey DropShipGLAccountKey {
            get {
                return this.dropShipGLAccountKeyField;
            }
            set {
                this.dropShipGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey PurchasePriceVarianceGLAccountKey {
            get {
                return this.purchasePriceVarianceGLAccountKeyField;
            }
            set {
                this.purchasePriceVarianceGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey UnrealizedPurchasePriceVarianceGLAccountKey {
            get {
                return this.unrealizedPurchasePriceVarianceGLAccountKeyField;
            }
            set {
                this.unrealizedPurchasePriceVarianceGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InventoryReturnGLAccountKey {
            get {
                return this.inventoryReturnGLAccountKeyField;
            }
            set {
                this.inventoryReturnGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey AssemblyVarianceGLAccountKey {
            get {
                return this.assemblyVarianceGLAccountKeyField;
            }
            set {
                this.assemblyVarianceGLAccountKeyField = value;
            }
        }
        
        public string PurchaseUofM {
            get {
                return this.purchaseUofMField;
            }
            set {
                this.purchaseUofMField = value;
            }
        }
        
        public WarehouseKey DefaultWarehouseKey {
            get {
                return this.defaultWarehouseKeyField;
            }
            set {
                this.defaultWarehouseKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PriceMethod> PriceMethod {
            get {
                return this.priceMethodField;
            }
            set {
                this.priceMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CurrencyDecimalPlaces> FunctionalCurrencyDecimalPlaces {
            get {
                return this.functionalCurrencyDecimalPlacesField;
            }
            set {
                this.functionalCurrencyDecimalPlacesField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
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
        public System.Nullable<bool> IsDiscontinued {
            get {
                return this.isDiscontinuedField;
            }
            set {
                this.isDiscontinuedField = value;
            }
        }
        
        public PriceLevelKey DefaultPriceLevelKey {
            get {
                return this.defaultPriceLevelKeyField;
            }
            set {
                this.defaultPriceLevelKeyField = value;
            }
        }
        
        public string DefaultSellingUofM {
            get {
                return this.defaultSellingUofMField;
            }
            set {
                this.defaultSellingUofMField = value;
            }
        }
        
        public InternetAddresses InternetAddresses {
            get {
                return this.internetAddressesField;
            }
            set {
                this.internetAddressesField = value;
            }
        }
    }
}
