namespace WelreRio.Intuit.QuickBooks {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ItemInventoryAssemblyMod {
        
        private string listIDField;

        private string editSequenceField;

        private string nameField;

        private string isActiveField;

        private ParentRef parentRefField;

        private UnitOfMeasureSetRef unitOfMeasureSetRefField;

        private string forceUOMChangeField;

        private string isTaxIncludedField;

        private SalesTaxCodeRef salesTaxCodeRefField;

        private string salesDescField;

        private string salesPriceField;

        private IncomeAccountRef incomeAccountRefField;

        private string applyIncomeAccountRefToExistingTxnsField;

        private string purchaseDescField;

        private string purchaseCostField;

        private PurchaseTaxCodeRef purchaseTaxCodeRefField;

        private COGSAccountRef cOGSAccountRefField;

        private PrefVendorRef prefVendorRefField;

        private AssetAccountRef assetAccountRefField;

        private string buildPointField;
        
        private object[] itemsField;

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
        
        public COGSAccountRef COGSAccountRef {
            get {
                return this.cOGSAccountRefField;
            }
            set {
                this.cOGSAccountRefField = value;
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
        
        public AssetAccountRef AssetAccountRef {
            get {
                return this.assetAccountRefField;
            }
            set {
                this.assetAccountRefField = value;
            }
        }
        
        public string BuildPoint {
            get {
                return this.buildPointField;
            }
            set {
                this.buildPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ClearItemsInGroup", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyLine", typeof(ItemInventoryAssemblyLine))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
}
