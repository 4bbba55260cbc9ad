using System;
namespace WelreRio.Intuit.QuickBooks
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SalesAndPurchaseMod {
        
        private string salesDescField;
        
        private string salesPriceField;
        
        private IncomeAccountRef incomeAccountRefField;
        
        private string applyIncomeAccountRefToExistingTxnsField;
        
        private string purchaseDescField;
        
        private string purchaseCostField;
        
        private PurchaseTaxCodeRef purchaseTaxCodeRefField;
        
        private ExpenseAccountRef expenseAccountRefField;
        
        private string applyExpenseAccountRefToExistingTxnsField;
        
        private PrefVendorRef prefVendorRefField;
        
        public string SalesDesc {
            get {
                return this.salesDescField;
            }
            set {
                this.salesDescField = value;
            }
        }
        
        public string SalesPrice {
            get {
                return this.salesPriceField;
            }
            set {
                this.salesPriceField = value;
            }
        }
        
        public IncomeAccountRef IncomeAccountRef {
            get {
                return this.incomeAccountRefField;
            }
            set {
                this.incomeAccountRefField = value;
            }
        }
        
        public string ApplyIncomeAccountRefToExistingTxns {
            get {
                return this.applyIncomeAccountRefToExistingTxnsField;
            }
            set {
                this.applyIncomeAccountRefToExistingTxnsField = value;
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
        
        public string PurchaseCost {
            get {
                return this.purchaseCostField;
            }
            set {
                this.purchaseCostField = value;
            }
        }
        
        public PurchaseTaxCodeRef PurchaseTaxCodeRef {
            get {
                return this.purchaseTaxCodeRefField;
            }
            set {
                this.purchaseTaxCodeRefField = value;
            }
        }
        
        public ExpenseAccountRef ExpenseAccountRef {
            get {
                return this.expenseAccountRefField;
            }
            set {
                this.expenseAccountRefField = value;
            }
        }
        
        public string ApplyExpenseAccountRefToExistingTxns {
            get {
                return this.applyExpenseAccountRefToExistingTxnsField;
            }
            set {
                this.applyExpenseAccountRefToExistingTxnsField = value;
            }
        }
        
        public PrefVendorRef PrefVendorRef {
            get {
                return this.prefVendorRefField;
            }
            set {
                this.prefVendorRefField = value;
            }
        }
    }
    
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SalesOrPurchaseMod {
        
        private string descField;
        
        private string itemField;
        
        private ItemChoiceType4 itemElementNameField;
        
        private AccountRef accountRefField;
        
        private string applyAccountRefToExistingTxnsField;
        
        public string Desc {
            get {
                return this.descField;
            }
            set {
                this.descField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Price", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("PricePercent", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType4 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public AccountRef AccountRef {
            get {
                return this.accountRefField;
            }
            set {
                this.accountRefField = value;
            }
        }
        
        public string ApplyAccountRefToExistingTxns {
            get {
                return this.applyAccountRefToExistingTxnsField;
            }
            set {
                this.applyAccountRefToExistingTxnsField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemOtherChargeAddRqType {
        
        private ItemOtherChargeAdd itemOtherChargeAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemOtherChargeAdd ItemOtherChargeAdd {
            get {
                return this.itemOtherChargeAddField;
            }
            set {
                this.itemOtherChargeAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ItemOtherChargeAdd {
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private object itemField;
        
        private string externalGUIDField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public ParentRef ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SalesAndPurchase", typeof(SalesAndPurchase))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrPurchase", typeof(SalesOrPurchase))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemNonInventoryQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType49[] itemsElementNameField;
        
        private string[] includeRetElementField;
        
        private string[] ownerIDField;
        
        private string requestIDField;
        
        private ItemNonInventoryQueryRqTypeMetaData metaDataField;
        
        private ItemNonInventoryQueryRqTypeIterator iteratorField;
        
        private bool iteratorFieldSpecified;
        
        private string iteratorIDField;
        
        public ItemNonInventoryQueryRqType() {
            this.metaDataField = ItemNonInventoryQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("NameFilter", typeof(NameFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ToModifiedDate", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("NameRangeFilter", typeof(NameRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ListID", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FromModifiedDate", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ActiveStatus", typeof(ActiveStatus))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlElementAttribute("FullName", typeof(string))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType49[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OwnerID")]
        public string[] OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ItemNonInventoryQueryRqTypeMetaData.NoMetaData)]
        public ItemNonInventoryQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ItemNonInventoryQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemNonInventoryModRqType {
        
        private ItemNonInventoryMod itemNonInventoryModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemNonInventoryMod ItemNonInventoryMod {
            get {
                return this.itemNonInventoryModField;
            }
            set {
                this.itemNonInventoryModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ItemNonInventoryMod {
        
        private string listIDField;
        
        private string editSequenceField;
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private string manufacturerPartNumberField;
        
        private UnitOfMeasureSetRef unitOfMeasureSetRefField;
        
        private string forceUOMChangeField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private object itemField;
        
        public string ListID {
            get {
                return this.listIDField;
            }
            set {
                this.listIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public ParentRef ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public string ManufacturerPartNumber {
            get {
                return this.manufacturerPartNumberField;
            }
            set {
                this.manufacturerPartNumberField = value;
            }
        }
        
        public UnitOfMeasureSetRef UnitOfMeasureSetRef {
            get {
                return this.unitOfMeasureSetRefField;
            }
            set {
                this.unitOfMeasureSetRefField = value;
            }
        }
        
        public string ForceUOMChange {
            get {
                return this.forceUOMChangeField;
            }
            set {
                this.forceUOMChangeField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SalesAndPurchaseMod", typeof(SalesAndPurchaseMod))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrPurchaseMod", typeof(SalesOrPurchaseMod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemNonInventoryAddRqType {
        
        private ItemNonInventoryAdd itemNonInventoryAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemNonInventoryAdd ItemNonInventoryAdd {
            get {
                return this.itemNonInventoryAddField;
            }
            set {
                this.itemNonInventoryAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ItemNonInventoryAdd {
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private string manufacturerPartNumberField;
        
        private UnitOfMeasureSetRef unitOfMeasureSetRefField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private object itemField;
        
        private string externalGUIDField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public ParentRef ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public string ManufacturerPartNumber {
            get {
                return this.manufacturerPartNumberField;
            }
            set {
                this.manufacturerPartNumberField = value;
            }
        }
        
        public UnitOfMeasureSetRef UnitOfMeasureSetRef {
            get {
                return this.unitOfMeasureSetRefField;
            }
            set {
                this.unitOfMeasureSetRefField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SalesOrPurchase", typeof(SalesOrPurchase))]
        [System.Xml.Serialization.XmlElementAttribute("SalesAndPurchase", typeof(SalesAndPurchase))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemServiceQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType48[] itemsElementNameField;
        
        private string[] includeRetElementField;
        
        private string[] ownerIDField;
        
        private string requestIDField;
        
        private ItemServiceQueryRqTypeMetaData metaDataField;
        
        private ItemServiceQueryRqTypeIterator iteratorField;
        
        private bool iteratorFieldSpecified;
        
        private string iteratorIDField;
        
        public ItemServiceQueryRqType() {
            this.metaDataField = ItemServiceQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FullName", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ActiveStatus", typeof(ActiveStatus))]
        [System.Xml.Serialization.XmlElementAttribute("FromModifiedDate", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ListID", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("NameFilter", typeof(NameFilter))]
        [System.Xml.Serialization.XmlElementAttribute("NameRangeFilter", typeof(NameRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ToModifiedDate", typeof(string))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        public ItemsChoiceType48[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OwnerID")]
        public string[] OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ItemServiceQueryRqTypeMetaData.NoMetaData)]
        public ItemServiceQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ItemServiceQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemServiceModRqType {
        
        private ItemServiceMod itemServiceModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemServiceMod ItemServiceMod {
            get {
                return this.itemServiceModField;
            }
            set {
                this.itemServiceModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ItemServiceMod {
        
        private string listIDField;
        
        private string editSequenceField;
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private UnitOfMeasureSetRef unitOfMeasureSetRefField;
        
        private string forceUOMChangeField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private object itemField;
        
        public string ListID {
            get {
                return this.listIDField;
            }
            set {
                this.listIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public ParentRef ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public UnitOfMeasureSetRef UnitOfMeasureSetRef {
            get {
                return this.unitOfMeasureSetRefField;
            }
            set {
                this.unitOfMeasureSetRefField = value;
            }
        }
        
        public string ForceUOMChange {
            get {
                return this.forceUOMChangeField;
            }
            set {
                this.forceUOMChangeField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SalesAndPurchaseMod", typeof(SalesAndPurchaseMod))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrPurchaseMod", typeof(SalesOrPurchaseMod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemServiceAddRqType {
        
        private ItemServiceAdd itemServiceAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemServiceAdd ItemServiceAdd {
            get {
                return this.itemServiceAddField;
            }
            set {
                this.itemServiceAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ItemServiceAdd {
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private UnitOfMeasureSetRef unitOfMeasureSetRefField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private object itemField;
        
        private string externalGUIDField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public ParentRef ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public UnitOfMeasureSetRef UnitOfMeasureSetRef {
            get {
                return this.unitOfMeasureSetRefField;
            }
            set {
                this.unitOfMeasureSetRefField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SalesAndPurchase", typeof(SalesAndPurchase))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrPurchase", typeof(SalesOrPurchase))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ToDoQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType47[] itemsElementNameField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        private ToDoQueryRqTypeMetaData metaDataField;
        
        public ToDoQueryRqType() {
            this.metaDataField = ToDoQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ActiveStatus", typeof(ActiveStatus))]
        [System.Xml.Serialization.XmlElementAttribute("NameRangeFilter", typeof(NameRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("FromModifiedDate", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ListID", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("ToModifiedDate", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("NameFilter", typeof(NameFilter))]
        [System.Xml.Serialization.XmlElementAttribute("DoneStatus", typeof(DoneStatus))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType47[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ToDoQueryRqTypeMetaData.NoMetaData)]
        public ToDoQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ToDoModRqType {
        
        private ToDoMod toDoModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ToDoMod ToDoMod {
            get {
                return this.toDoModField;
            }
            set {
                this.toDoModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ToDoMod {
        
        private string listIDField;
        
        private string editSequenceField;
        
        private string notesField;
        
        private string isActiveField;
        
        private string isDoneField;
        
        private string reminderDateField;
        
        public string ListID {
            get {
                return this.listIDField;
            }
            set {
                this.listIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public string IsDone {
            get {
                return this.isDoneField;
            }
            set {
                this.isDoneField = value;
            }
        }
        
        public string ReminderDate {
            get {
                return this.reminderDateField;
            }
            set {
                this.reminderDateField = value;
            }
        }
    }
}
