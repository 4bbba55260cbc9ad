namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetForecast))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectForecast))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetBaseline))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractBaseline))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractForecast))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBaseline))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract class ProjectBudgetBase {
        
        private System.Nullable<System.DateTime> beginDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private Quantity quantityField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount billableAmountField;
        
        private MoneyAmount profitAmountField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount overheadCostField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BeginDate {
            get {
                return this.beginDateField;
            }
            set {
                this.beginDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public MoneyAmount TotalCost {
            get {
                return this.totalCostField;
            }
            set {
                this.totalCostField = value;
            }
        }
        
        public MoneyAmount BillableAmount {
            get {
                return this.billableAmountField;
            }
            set {
                this.billableAmountField = value;
            }
        }
        
        public MoneyAmount ProfitAmount {
            get {
                return this.profitAmountField;
            }
            set {
                this.profitAmountField = value;
            }
        }
        
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        public MoneyAmount OverheadCost {
            get {
                return this.overheadCostField;
            }
            set {
                this.overheadCostField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectBudgetBaseline : ProjectBudgetBase {
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount netProfitAmountField;
        
        private Quantity overheadPercentField;
        
        private Percent profitPercentField;
        
        private ProjectTaxBasis purchaseTaxBasisField;
        
        private TaxScheduleKey purchaseTaxScheduleKeyField;
        
        private SalesTaxBasis salesTaxBasisField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        public MoneyAmount NetProfitAmount {
            get {
                return this.netProfitAmountField;
            }
            set {
                this.netProfitAmountField = value;
            }
        }
        
        public Quantity OverheadPercent {
            get {
                return this.overheadPercentField;
            }
            set {
                this.overheadPercentField = value;
            }
        }
        
        public Percent ProfitPercent {
            get {
                return this.profitPercentField;
            }
            set {
                this.profitPercentField = value;
            }
        }
        
        public ProjectTaxBasis PurchaseTaxBasis {
            get {
                return this.purchaseTaxBasisField;
            }
            set {
                this.purchaseTaxBasisField = value;
            }
        }
        
        public TaxScheduleKey PurchaseTaxScheduleKey {
            get {
                return this.purchaseTaxScheduleKeyField;
            }
            set {
                this.purchaseTaxScheduleKeyField = value;
            }
        }
        
        public SalesTaxBasis SalesTaxBasis {
            get {
                return this.salesTaxBasisField;
            }
            set {
                this.salesTaxBasisField = value;
            }
        }
        
        public TaxScheduleKey SalesTaxScheduleKey {
            get {
                return this.salesTaxScheduleKeyField;
            }
            set {
                this.salesTaxScheduleKeyField = value;
            }
        }
    }
}
