namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBilled))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractBilled))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetBilled))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract class ProjectBilledBase {
        
        private Quantity quantityField;
        
        private MoneyAmount costField;
        
        private MoneyAmount accruedRevenueField;
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public MoneyAmount Cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public MoneyAmount AccruedRevenue {
            get {
                return this.accruedRevenueField;
            }
            set {
                this.accruedRevenueField = value;
            }
        }
    }
}
