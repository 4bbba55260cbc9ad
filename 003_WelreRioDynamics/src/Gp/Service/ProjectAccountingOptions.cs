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
    public class ProjectAccountingOptions {
        
        private System.Nullable<PurchaseOrderFormat> defaultPurchaseOrderFormatField;
        
        private string unitOfMeasureField;
        
        private MoneyAmount unitCostField;
        
        private TimeAndMaterial timeAndMaterialField;
        
        private FixedPrice fixedPriceField;
        
        private CostPlus costPlusField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchaseOrderFormat> DefaultPurchaseOrderFormat {
            get {
                return this.defaultPurchaseOrderFormatField;
            }
            set {
                this.defaultPurchaseOrderFormatField = value;
            }
        }
        
        public string UnitOfMeasure {
            get {
                return this.unitOfMeasureField;
            }
            set {
                this.unitOfMeasureField = value;
            }
        }
        
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        public TimeAndMaterial TimeAndMaterial {
            get {
                return this.timeAndMaterialField;
            }
            set {
                this.timeAndMaterialField = value;
            }
        }
        
        public FixedPrice FixedPrice {
            get {
                return this.fixedPriceField;
            }
            set {
                this.fixedPriceField = value;
            }
        }
        
        public CostPlus CostPlus {
            get {
                return this.costPlusField;
            }
            set {
                this.costPlusField = value;
            }
        }
        
        public string UserDefined1 {
            get {
                return this.userDefined1Field;
            }
            set {
                this.userDefined1Field = value;
            }
        }
        
        public string UserDefined2 {
            get {
                return this.userDefined2Field;
            }
            set {
                this.userDefined2Field = value;
            }
        }
    }
}
