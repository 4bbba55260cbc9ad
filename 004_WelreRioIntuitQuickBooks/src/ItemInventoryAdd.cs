namespace WelreRio.Intuit.QuickBooks {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ItemInventoryAdd {
        
        private string nameField;
        
        private string isActiveField;
        
        private ParentRef parentRefField;
        
        private string manufacturerPartNumberField;
        
        private UnitOfMeasureSetRef unitOfMeasureSetRefField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string salesDescField;
        
        private string salesPriceField;
        
        private IncomeAccountRef incomeAccountRefField;
        
        private string purchaseDescField;
        
        private string purchaseCostField;
        
        private PurchaseTaxCodeRef purchaseTaxCodeRefField;
        
        private COGSAccountRef cOGSAccountRefField;
        
        private PrefVendorRef prefVendorRefField;
        
        private AssetAccountRef assetAccountRefField;
        
        private string reorderPointField;
        
        private string quantityOnHandField;
        
        private string totalValueField;
        
        private string inventoryDateField;
        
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

        public string ReorderPoint {
            get {
                return this.reorderPointField;
            }
            set {
                this.reorderPointField = value;
            }
        }

        public string QuantityOnHand {
            get {
                return this.quantityOnHandField;
            }
            set {
                this.quantityOnHandField = value;
            }
        }

        public string TotalValue {
            get {
                return this.totalValueField;
            }
            set {
                this.totalValueField = value;
            }
        }

        public string InventoryDate {
            get {
                return this.inventoryDateField;
            }
            set {
                this.inventoryDateField = value;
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
}
