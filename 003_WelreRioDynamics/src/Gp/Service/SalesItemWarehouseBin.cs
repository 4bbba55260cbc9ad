namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesItemWarehouseBin : BusinessObject {
        
        private ItemWarehouseBinKey keyField;
        
        private Quantity onHandQuantityField;
        
        private Quantity allocatedQuantityField;
        
        private Quantity returnedQuantityField;
        
        private Quantity inUseQuantityField;
        
        private Quantity inServiceQuantityField;
        
        private Quantity damagedQuantityField;
        
        public ItemWarehouseBinKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        
        public Quantity ReturnedQuantity {
            get {
                return this.returnedQuantityField;
            }
            set {
                this.returnedQuantityField = value;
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
        
        public Quantity DamagedQuantity {
            get {
                return this.damagedQuantityField;
            }
            set {
                this.damagedQuantityField = value;
            }
        }
    }
}
