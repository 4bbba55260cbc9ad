namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ItemWarehouse : BusinessObject {
        
        private ItemWarehouseKey keyField;
        
        private string binField;
        
        private VendorKey primaryVendorKeyField;
        
        private LandedCostGroupKey landedCostGroupKeyField;
        
        private Quantity requisitionedQuantityField;
        
        private BuyerKey buyerKeyField;
        
        private PlannerKey plannerKeyField;
        
        private Planning planningField;
        
        public ItemWarehouseKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string Bin {
            get {
                return this.binField;
            }
            set {
                this.binField = value;
            }
        }
        
        public VendorKey PrimaryVendorKey {
            get {
                return this.primaryVendorKeyField;
            }
            set {
                this.primaryVendorKeyField = value;
            }
        }
        
        public LandedCostGroupKey LandedCostGroupKey {
            get {
                return this.landedCostGroupKeyField;
            }
            set {
                this.landedCostGroupKeyField = value;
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
        
        public BuyerKey BuyerKey {
            get {
                return this.buyerKeyField;
            }
            set {
                this.buyerKeyField = value;
            }
        }
        
        public PlannerKey PlannerKey {
            get {
                return this.plannerKeyField;
            }
            set {
                this.plannerKeyField = value;
            }
        }
        
        public Planning Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
    }
}
