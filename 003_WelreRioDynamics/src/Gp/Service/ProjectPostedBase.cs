namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectPosted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetPosted))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract class ProjectPostedBase : ProjectAmount {
        
        private MoneyAmount pOCostsField;
        
        private Quantity pOQuantityField;
        
        private MoneyAmount earningsAmountField;
        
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
        
        public MoneyAmount EarningsAmount {
            get {
                return this.earningsAmountField;
            }
            set {
                this.earningsAmountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectPosted : ProjectPostedBase {
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retainerFeeAmountField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount retentionAmountField;
        
        private MoneyAmount billedRetentionAmountField;
        
        private MoneyAmount receiptsAmountField;
        
        private MoneyAmount writeoffAmountField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        private MoneyAmount lossAmountField;
        
        public MoneyAmount ProjectFeeAmount {
            get {
                return this.projectFeeAmountField;
            }
            set {
                this.projectFeeAmountField = value;
            }
        }
        
        public MoneyAmount RetainerFeeAmount {
            get {
                return this.retainerFeeAmountField;
            }
            set {
                this.retainerFeeAmountField = value;
            }
        }
        
        public MoneyAmount ServiceFeeAmount {
            get {
                return this.serviceFeeAmountField;
            }
            set {
                this.serviceFeeAmountField = value;
            }
        }
        
        public MoneyAmount RetentionAmount {
            get {
                return this.retentionAmountField;
            }
            set {
                this.retentionAmountField = value;
            }
        }
        
        public MoneyAmount BilledRetentionAmount {
            get {
                return this.billedRetentionAmountField;
            }
            set {
                this.billedRetentionAmountField = value;
            }
        }
        
        public MoneyAmount ReceiptsAmount {
            get {
                return this.receiptsAmountField;
            }
            set {
                this.receiptsAmountField = value;
            }
        }
        
        public MoneyAmount WriteoffAmount {
            get {
                return this.writeoffAmountField;
            }
            set {
                this.writeoffAmountField = value;
            }
        }
        
        public MoneyAmount CostOfEarningsAmount {
            get {
                return this.costOfEarningsAmountField;
            }
            set {
                this.costOfEarningsAmountField = value;
            }
        }
        
        public MoneyAmount LossAmount {
            get {
                return this.lossAmountField;
            }
            set {
                this.lossAmountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectBudgetPosted : ProjectPostedBase {
        
        private MoneyAmount billableAmountField;
        
        private MoneyAmount committedCostField;
        
        private Quantity committedQuantityField;
        
        private MoneyAmount committedTaxAmountField;
        
        private MoneyAmount taxPaidAmountField;
        
        public MoneyAmount BillableAmount {
            get {
                return this.billableAmountField;
            }
            set {
                this.billableAmountField = value;
            }
        }
        
        public MoneyAmount CommittedCost {
            get {
                return this.committedCostField;
            }
            set {
                this.committedCostField = value;
            }
        }
        
        public Quantity CommittedQuantity {
            get {
                return this.committedQuantityField;
            }
            set {
                this.committedQuantityField = value;
            }
        }
        
        public MoneyAmount CommittedTaxAmount {
            get {
                return this.committedTaxAmountField;
            }
            set {
                this.committedTaxAmountField = value;
            }
        }
        
        public MoneyAmount TaxPaidAmount {
            get {
                return this.taxPaidAmountField;
            }
            set {
                this.taxPaidAmountField = value;
            }
        }
    }
}
