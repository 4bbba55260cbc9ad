namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ItemVendor : BusinessObject {
        
        private ItemVendorKey keyField;
        
        private string vendorItemNumberField;
        
        private Quantity requisitionedQuantityField;
        
        private decimal? averageLeadTimeField;
        
        private short? numberOfReceiptsField;
        
        private Quantity minimumOrderQuantityField;
        
        private Quantity maximumOrderQuantityField;
        
        private Quantity economicOrderQuantityField;
        
        private string vendorItemDescriptionField;
        
        private MoneyAmount lastOriginatingCostField;
        
        private CurrencyKey lastCurrencyKeyField;
        
        private FreeOnBoard? freeOnBoardField;
        
        private string purchasingUofMField;
        
        private short? planningLeadTimeField;
        
        private Quantity orderMultipleQuantityField;
        
        public ItemVendorKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string VendorItemNumber {
            get {
                return this.vendorItemNumberField;
            }
            set {
                this.vendorItemNumberField = value;
            }
        }
        
        public Quantity RequisitionedQuantity {
            get {
                return this.requisitionedQuantityField;
            }
            set {
                this.requisitionedQuantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? AverageLeadTime {
            get {
                return this.averageLeadTimeField;
            }
            set {
                this.averageLeadTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public short? NumberOfReceipts {
            get {
                return this.numberOfReceiptsField;
            }
            set {
                this.numberOfReceiptsField = value;
            }
        }
        
        public Quantity MinimumOrderQuantity {
            get {
                return this.minimumOrderQuantityField;
            }
            set {
                this.minimumOrderQuantityField = value;
            }
        }
        
        public Quantity MaximumOrderQuantity {
            get {
                return this.maximumOrderQuantityField;
            }
            set {
                this.maximumOrderQuantityField = value;
            }
        }
        
        public Quantity EconomicOrderQuantity {
            get {
                return this.economicOrderQuantityField;
            }
            set {
                this.economicOrderQuantityField = value;
            }
        }
        
        public string VendorItemDescription {
            get {
                return this.vendorItemDescriptionField;
            }
            set {
                this.vendorItemDescriptionField = value;
            }
        }
        
        public MoneyAmount LastOriginatingCost {
            get {
                return this.lastOriginatingCostField;
            }
            set {
                this.lastOriginatingCostField = value;
            }
        }
        
        public CurrencyKey LastCurrencyKey {
            get {
                return this.lastCurrencyKeyField;
            }
            set {
                this.lastCurrencyKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public FreeOnBoard? FreeOnBoard {
            get {
                return this.freeOnBoardField;
            }
            set {
                this.freeOnBoardField = value;
            }
        }
        
        public string PurchasingUofM {
            get {
                return this.purchasingUofMField;
            }
            set {
                this.purchasingUofMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public short? PlanningLeadTime {
            get {
                return this.planningLeadTimeField;
            }
            set {
                this.planningLeadTimeField = value;
            }
        }
        
        public Quantity OrderMultipleQuantity {
            get {
                return this.orderMultipleQuantityField;
            }
            set {
                this.orderMultipleQuantityField = value;
            }
        }
    }
}
