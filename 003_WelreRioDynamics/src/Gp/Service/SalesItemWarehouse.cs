namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesItemWarehouse : BusinessObject {
        
        private ItemWarehouseKey keyField;
        
        private Quantity inUseQuantityField;
        
        private Quantity inServiceQuantityField;
        
        private Quantity returnedQuantityField;
        
        private Quantity damagedQuantityField;
        
        private Quantity onHandQuantityField;
        
        private Quantity allocatedQuantityField;
        
        private Quantity onOrderQuantityField;
        
        private Quantity backOrderedQuantityField;
        
        private SalesItemWarehouseBin[] binsField;
        
        public ItemWarehouseKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public Quantity InUseQuantity {
            get {
                return this.inUseQuantityField;
            }
            set {
                this.inUseQuantityField = value;
            }
        }
        
        public Quantity InServiceQuantity {
            get {
                return this.inServiceQuantityField;
            }
            set {
                this.inServiceQuantityField = value;
            }
        }
        
        public Quantity ReturnedQuantity {
            get {
                return this.returnedQuantityField;
            }
            set {
                this.returnedQuantityField = value;
            }
        }
        
        public Quantity DamagedQuantity {
            get {
                return this.damagedQuantityField;
            }
            set {
                this.damagedQuantityField = value;
            }
        }
        
        public Quantity OnHandQuantity {
            get {
                return this.onHandQuantityField;
            }
            set {
                this.onHandQuantityField = value;
            }
        }
        
        public Quantity AllocatedQuantity {
            get {
                return this.allocatedQuantityField;
            }
            set {
                this.allocatedQuantityField = value;
            }
        }
        
        public Quantity OnOrderQuantity {
            get {
                return this.onOrderQuantityField;
            }
            set {
                this.onOrderQuantityField = value;
            }
        }
        
        public Quantity BackOrderedQuantity {
            get {
                return this.backOrderedQuantityField;
            }
            set {
                this.backOrderedQuantityField = value;
            }
        }
        
        public SalesItemWarehouseBin[] Bins {
            get {
                return this.binsField;
            }
            set {
                this.binsField = value;
            }
        }
    }
}
