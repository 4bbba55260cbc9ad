namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Item : IntuitEntity {
        
        private string nameField;
        
        private string skuField;
        
        private string descriptionField;
        
        private bool activeField;

        private bool activeFieldSpecified;
        
        private bool subItemField;
        
        private bool subItemFieldSpecified;
        
        private ReferenceType parentRefField;
        
        private int levelField;

        private bool levelFieldSpecified;
        
        private string fullyQualifiedNameField;
        
        private bool taxableField;

        private bool taxableFieldSpecified;
        
        private bool salesTaxIncludedField;

        private bool salesTaxIncludedFieldSpecified;
        
        private bool percentBasedField;

        private bool percentBasedFieldSpecified;
        
        private decimal unitPriceField;

        private bool unitPriceFieldSpecified;
        
        private decimal ratePercentField;

        private bool ratePercentFieldSpecified;
        
        private ItemTypeEnum typeField;

        private bool typeFieldSpecified;
        
        private ReferenceType paymentMethodRefField;
        
        private ReferenceType uOMSetRefField;
        
        private ReferenceType incomeAccountRefField;
        
        private string purchaseDescField;
        
        private bool purchaseTaxIncludedField;

        private bool purchaseTaxIncludedFieldSpecified;
        
        private decimal purchaseCostField;

        private bool purchaseCostFieldSpecified;
        
        private ReferenceType expenseAccountRefField;
        
        private ReferenceType cOGSAccountRefField;
        
        private ReferenceType assetAccountRefField;
        
        private ReferenceType prefVendorRefField;
        
        private decimal avgCostField;

        private bool avgCostFieldSpecified;
        
        private bool trackQtyOnHandField;

        private bool trackQtyOnHandFieldSpecified;
        
        private decimal qtyOnHandField;

        private bool qtyOnHandFieldSpecified;
        
        private decimal qtyOnPurchaseOrderField;

        private bool qtyOnPurchaseOrderFieldSpecified;
        
        private decimal qtyOnSalesOrderField;

        private bool qtyOnSalesOrderFieldSpecified;
        
        private decimal reorderPointField;

        private bool reorderPointFieldSpecified;
        
        private string manPartNumField;

        private ReferenceType depositToAccountRefField;
        
        private ReferenceType salesTaxCodeRefField;
        
        private ReferenceType purchaseTaxCodeRefField;
        
        private System.DateTime invStartDateField;

        private bool invStartDateFieldSpecified;
        
        private decimal buildPointField;

        private bool buildPointFieldSpecified;
        
        private bool printGroupedItemsField;

        private bool printGroupedItemsFieldSpecified;
        
        private bool specialItemField;

        private bool specialItemFieldSpecified;
        
        private SpecialItemTypeEnum specialItemTypeField;

        private bool specialItemTypeFieldSpecified;
        
        private ItemComponentLine[] itemGroupDetailField;
        
        private ItemComponentLine[] itemAssemblyDetailField;
        
        private decimal abatementRateField;

        private bool abatementRateFieldSpecified;
        
        private decimal reverseChargeRateField;

        private bool reverseChargeRateFieldSpecified;
        
        private string serviceTypeField;
        
        private string itemCategoryTypeField;
        
        private IntuitAnyType itemExField;
        
        private ReferenceType taxClassificationRefField;
        
        private string uQCDisplayTextField;
        
        private string uQCIdField;
        
        private ReferenceType classRefField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Sku {
            get {
                return this.skuField;
            }
            set {
                this.skuField = value;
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
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified {
            get {
                return this.activeFieldSpecified;
            }
            set {
                this.activeFieldSpecified = value;
            }
        }
        
        public bool SubItem {
            get {
                return this.subItemField;
            }
            set {
                this.subItemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubItemSpecified {
            get {
                return this.subItemFieldSpecified;
            }
            set {
                this.subItemFieldSpecified = value;
            }
        }
        
        public ReferenceType ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public int Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LevelSpecified {
            get {
                return this.levelFieldSpecified;
            }
            set {
                this.levelFieldSpecified = value;
            }
        }
        
        public string FullyQualifiedName {
            get {
                return this.fullyQualifiedNameField;
            }
            set {
                this.fullyQualifiedNameField = value;
            }
        }
        
        public bool Taxable {
            get {
                return this.taxableField;
            }
            set {
                this.taxableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxableSpecified {
            get {
                return this.taxableFieldSpecified;
            }
            set {
                this.taxableFieldSpecified = value;
            }
        }
        
        public bool SalesTaxIncluded {
            get {
                return this.salesTaxIncludedField;
            }
            set {
                this.salesTaxIncludedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SalesTaxIncludedSpecified {
            get {
                return this.salesTaxIncludedFieldSpecified;
            }
            set {
                this.salesTaxIncludedFieldSpecified = value;
            }
        }
        
        public bool PercentBased {
            get {
                return this.percentBasedField;
            }
            set {
                this.percentBasedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PercentBasedSpecified {
            get {
                return this.percentBasedFieldSpecified;
            }
            set {
                this.percentBasedFieldSpecified = value;
            }
        }
        
        public decimal UnitPrice {
            get {
                return this.unitPriceField;
            }
            set {
                this.unitPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitPriceSpecified {
            get {
                return this.unitPriceFieldSpecified;
            }
            set {
                this.unitPriceFieldSpecified = value;
            }
        }
        
        public decimal RatePercent {
            get {
                return this.ratePercentField;
            }
            set {
                this.ratePercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RatePercentSpecified {
            get {
                return this.ratePercentFieldSpecified;
            }
            set {
                this.ratePercentFieldSpecified = value;
            }
        }
        
        public ItemTypeEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        public ReferenceType PaymentMethodRef {
            get {
                return this.paymentMethodRefField;
            }
            set {
                this.paymentMethodRefField = value;
            }
        }
        
        public ReferenceType UOMSetRef {
            get {
                return this.uOMSetRefField;
            }
            set {
                this.uOMSetRefField = value;
            }
        }
        
        public ReferenceType IncomeAccountRef {
            get {
                return this.incomeAccountRefField;
            }
            set {
                this.incomeAccountRefField = value;
            }
        }
        
        public string PurchaseDesc {
            get {
                return this.purchaseDescField;
            }
            set {
                this.purchaseDescField = value;
            }
        }
        
        public bool PurchaseTaxIncluded {
            get {
                return this.purchaseTaxIncludedField;
            }
            set {
                this.purchaseTaxIncludedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchaseTaxIncludedSpecified {
            get {
                return this.purchaseTaxIncludedFieldSpecified;
            }
            set {
                this.purchaseTaxIncludedFieldSpecified = value;
            }
        }
        
        public decimal PurchaseCost {
            get {
                return this.purchaseCostField;
            }
            set {
                this.purchaseCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchaseCostSpecified {
            get {
                return this.purchaseCostFieldSpecified;
            }
            set {
                this.purchaseCostFieldSpecified = value;
            }
        }
        
        public ReferenceType ExpenseAccountRef {
            get {
                return this.expenseAccountRefField;
            }
            set {
                this.expenseAccountRefField = value;
            }
        }
        
        public ReferenceType COGSAccountRef {
            get {
                return this.cOGSAccountRefField;
            }
            set {
                this.cOGSAccountRefField = value;
            }
        }
        
        public ReferenceType AssetAccountRef {
            get {
                return this.assetAccountRefField;
            }
            set {
                this.assetAccountRefField = value;
            }
        }
        
        public ReferenceType PrefVendorRef {
            get {
                return this.prefVendorRefField;
            }
            set {
                this.prefVendorRefField = value;
            }
        }
        
        public decimal AvgCost {
            get {
                return this.avgCostField;
            }
            set {
                this.avgCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AvgCostSpecified {
            get {
                return this.avgCostFieldSpecified;
            }
            set {
                this.avgCostFieldSpecified = value;
            }
        }
        
        public bool TrackQtyOnHand {
            get {
                return this.trackQtyOnHandField;
            }
            set {
                this.trackQtyOnHandField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrackQtyOnHandSpecified {
            get {
                return this.trackQtyOnHandFieldSpecified;
            }
            set {
                this.trackQtyOnHandFieldSpecified = value;
            }
        }
        
        public decimal QtyOnHand {
            get {
                return this.qtyOnHandField;
            }
            set {
                this.qtyOnHandField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QtyOnHandSpecified {
            get {
                return this.qtyOnHandFieldSpecified;
            }
            set {
                this.qtyOnHandFieldSpecified = value;
            }
        }
        
        public decimal QtyOnPurchaseOrder {
            get {
                return this.qtyOnPurchaseOrderField;
            }
            set {
                this.qtyOnPurchaseOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QtyOnPurchaseOrderSpecified {
            get {
                return this.qtyOnPurchaseOrderFieldSpecified;
            }
            set {
                this.qtyOnPurchaseOrderFieldSpecified = value;
            }
        }
        
        public decimal QtyOnSalesOrder {
            get {
                return this.qtyOnSalesOrderField;
            }
            set {
                this.qtyOnSalesOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QtyOnSalesOrderSpecified {
            get {
                return this.qtyOnSalesOrderFieldSpecified;
            }
            set {
                this.qtyOnSalesOrderFieldSpecified = value;
            }
        }
        
        public decimal ReorderPoint {
            get {
                return this.reorderPointField;
            }
            set {
                this.reorderPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReorderPointSpecified {
            get {
                return this.reorderPointFieldSpecified;
            }
            set {
                this.reorderPointFieldSpecified = value;
            }
        }
        
        public string ManPartNum {
            get {
                return this.manPartNumField;
            }
            set {
                this.manPartNumField = value;
            }
        }
        
        public ReferenceType DepositToAccountRef {
            get {
                return this.depositToAccountRefField;
            }
            set {
                this.depositToAccountRefField = value;
            }
        }
        
        public ReferenceType SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public ReferenceType PurchaseTaxCodeRef {
            get {
                return this.purchaseTaxCodeRefField;
            }
            set {
                this.purchaseTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime InvStartDate {
            get {
                return this.invStartDateField;
            }
            set {
                this.invStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InvStartDateSpecified {
            get {
                return this.invStartDateFieldSpecified;
            }
            set {
                this.invStartDateFieldSpecified = value;
            }
        }
        
        public decimal BuildPoint {
            get {
                return this.buildPointField;
            }
            set {
                this.buildPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BuildPointSpecified {
            get {
                return this.buildPointFieldSpecified;
            }
            set {
                this.buildPointFieldSpecified = value;
            }
        }
        
        public bool PrintGroupedItems {
            get {
                return this.printGroupedItemsField;
            }
            set {
                this.printGroupedItemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrintGroupedItemsSpecified {
            get {
                return this.printGroupedItemsFieldSpecified;
            }
            set {
                this.printGroupedItemsFieldSpecified = value;
            }
        }
        
        public bool SpecialItem {
            get {
                return this.specialItemField;
            }
            set {
                this.specialItemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpecialItemSpecified {
            get {
                return this.specialItemFieldSpecified;
            }
            set {
                this.specialItemFieldSpecified = value;
            }
        }
        
        public SpecialItemTypeEnum SpecialItemType {
            get {
                return this.specialItemTypeField;
            }
            set {
                this.specialItemTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpecialItemTypeSpecified {
            get {
                return this.specialItemTypeFieldSpecified;
            }
            set {
                this.specialItemTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemGroupLine", IsNullable=false)]
        public ItemComponentLine[] ItemGroupDetail {
            get {
                return this.itemGroupDetailField;
            }
            set {
                this.itemGroupDetailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemAssemblyLine", IsNullable=false)]
        public ItemComponentLine[] ItemAssemblyDetail {
            get {
                return this.itemAssemblyDetailField;
            }
            set {
                this.itemAssemblyDetailField = value;
            }
        }
        
        public decimal AbatementRate {
            get {
                return this.abatementRateField;
            }
            set {
                this.abatementRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AbatementRateSpecified {
            get {
                return this.abatementRateFieldSpecified;
            }
            set {
                this.abatementRateFieldSpecified = value;
            }
        }
        
        public decimal ReverseChargeRate {
            get {
                return this.reverseChargeRateField;
            }
            set {
                this.reverseChargeRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReverseChargeRateSpecified {
            get {
                return this.reverseChargeRateFieldSpecified;
            }
            set {
                this.reverseChargeRateFieldSpecified = value;
            }
        }
        
        public string ServiceType {
            get {
                return this.serviceTypeField;
            }
            set {
                this.serviceTypeField = value;
            }
        }
        
        public string ItemCategoryType {
            get {
                return this.itemCategoryTypeField;
            }
            set {
                this.itemCategoryTypeField = value;
            }
        }
        
        public IntuitAnyType ItemEx {
            get {
                return this.itemExField;
            }
            set {
                this.itemExField = value;
            }
        }
        
        public ReferenceType TaxClassificationRef {
            get {
                return this.taxClassificationRefField;
            }
            set {
                this.taxClassificationRefField = value;
            }
        }
        
        public string UQCDisplayText {
            get {
                return this.uQCDisplayTextField;
            }
            set {
                this.uQCDisplayTextField = value;
            }
        }
        
        public string UQCId {
            get {
                return this.uQCIdField;
            }
            set {
                this.uQCIdField = value;
            }
        }
        
        public ReferenceType ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class ItemComponentLine {
        
        private ReferenceType itemRefField;
        
        private decimal qtyField;

        private bool qtyFieldSpecified;
        
        private UOMRef uOMRefField;
        
        public ReferenceType ItemRef {
            get {
                return this.itemRefField;
            }
            set {
                this.itemRefField = value;
            }
        }
        
        public decimal Qty {
            get {
                return this.qtyField;
            }
            set {
                this.qtyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QtySpecified {
            get {
                return this.qtyFieldSpecified;
            }
            set {
                this.qtyFieldSpecified = value;
            }
        }
        
        public UOMRef UOMRef {
            get {
                return this.uOMRefField;
            }
            set {
                this.uOMRefField = value;
            }
        }
    }
}
