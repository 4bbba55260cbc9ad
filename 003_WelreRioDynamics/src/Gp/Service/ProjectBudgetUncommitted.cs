namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectBudgetUncommitted {
        
        private MoneyAmount pOCostsField;
        
        private Quantity pOQuantityField;
        
        public MoneyAmount POCosts {
            get {
                return this.pOCostsField;
            }
            set {
                this.pOCostsField = value;
            }
        }
        
        public Quantity POQuantity {
            get {
                return this.pOQuantityField;
            }
            set {
                this.pOQuantityField = value;
            }
        }
    }
}
