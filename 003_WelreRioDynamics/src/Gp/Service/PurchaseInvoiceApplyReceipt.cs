namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PurchaseInvoiceApplyReceipt : BusinessObject {
        
        private PurchaseInvoiceApplyReceiptKey keyField;
        
        private Quantity quantityInvoicedField;
        
        private System.Nullable<bool> doesRevalueInventoryField;
        
        private GLAccountNumberKey varianceGLAccountKeyField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount costField;
        
        /// <remarks/>
        public PurchaseInvoiceApplyReceiptKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QuantityInvoiced {
            get {
                return this.quantityInvoicedField;
            }
            set {
                this.quantityInvoicedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesRevalueInventory {
            get {
                return this.doesRevalueInventoryField;
            }
            set {
                this.doesRevalueInventoryField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey VarianceGLAccountKey {
            get {
                return this.varianceGLAccountKeyField;
            }
            set {
                this.varianceGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
    }
}
