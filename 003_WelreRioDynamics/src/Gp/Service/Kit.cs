namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Kit : InventoriedItem {
        
        private System.Nullable<CostOfGoodsSoldAccountSource> costOfGoodsSoldAccountSourceField;
        
        private KitComponent[] componentsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CostOfGoodsSoldAccountSource> CostOfGoodsSoldAccountSource {
            get {
                return this.costOfGoodsSoldAccountSourceField;
            }
            set {
                this.costOfGoodsSoldAccountSourceField = value;
            }
        }
        
        /// <remarks/>
        public KitComponent[] Components {
            get {
                return this.componentsField;
            }
            set {
                this.componentsField = value;
            }
        }
    }
}
