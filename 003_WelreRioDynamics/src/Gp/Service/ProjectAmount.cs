namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectPostedBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractActual))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectPostedAmount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUnpostedBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractUnposted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUnposted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetUnposted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectActual))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectPosted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetPosted))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract class ProjectAmount {
        
        private Quantity quantityField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount overheadAmountField;
        
        private MoneyAmount profitAmountField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount accruedRevenueAmountField;
        
        private MoneyAmount recognizedRevenueAmountField;
        
        private MoneyAmount billingsInExcessOfEarningsAmountField;
        
        private MoneyAmount earningsInExcessOfBillingsAmountField;
        
        private MoneyAmount billingAmountField;
        
        private MoneyAmount discountAmountField;
        
        private MoneyAmount salesTaxAmountField;
        
        private MoneyAmount retainageAmountField;
        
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
        
        public MoneyAmount OverheadAmount {
            get {
                return this.overheadAmountField;
            }
            set {
                this.overheadAmountField = value;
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
        
        public MoneyAmount AccruedRevenueAmount {
            get {
                return this.accruedRevenueAmountField;
            }
            set {
                this.accruedRevenueAmountField = value;
            }
        }
        
        public MoneyAmount RecognizedRevenueAmount {
            get {
                return this.recognizedRevenueAmountField;
            }
            set {
                this.recognizedRevenueAmountField = value;
            }
        }
        
        public MoneyAmount BillingsInExcessOfEarningsAmount {
            get {
                return this.billingsInExcessOfEarningsAmountField;
            }
            set {
                this.billingsInExcessOfEarningsAmountField = value;
            }
        }
        
        public MoneyAmount EarningsInExcessOfBillingsAmount {
            get {
                return this.earningsInExcessOfBillingsAmountField;
            }
            set {
                this.earningsInExcessOfBillingsAmountField = value;
            }
        }
        
        public MoneyAmount BillingAmount {
            get {
                return this.billingAmountField;
            }
            set {
                this.billingAmountField = value;
            }
        }
        
        public MoneyAmount DiscountAmount {
            get {
                return this.discountAmountField;
            }
            set {
                this.discountAmountField = value;
            }
        }
        
        public MoneyAmount SalesTaxAmount {
            get {
                return this.salesTaxAmountField;
            }
            set {
                this.salesTaxAmountField = value;
            }
        }
        
        public MoneyAmount RetainageAmount {
            get {
                return this.retainageAmountField;
            }
            set {
                this.retainageAmountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectActual : ProjectAmount {
        
        private System.Nullable<System.DateTime> beginDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectContractActual : ProjectAmount {
        
        private Quantity committedPOQuantityField;
        
        private MoneyAmount committedPOCostField;
        
        private MoneyAmount committedPOTaxAmountField;
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retainerFeeAmountField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount retentionAmountField;
        
        private MoneyAmount billedRetentionAmountField;
        
        private MoneyAmount lossAmountField;
        
        private System.Nullable<System.DateTime> beginDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private MoneyAmount receiptsAmountField;
        
        private MoneyAmount pOCostsField;
        
        private Quantity pOQuantityField;
        
        private MoneyAmount earningsAmountField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        public Quantity CommittedPOQuantity {
            get {
                return this.committedPOQuantityField;
            }
            set {
                this.committedPOQuantityField = value;
            }
        }
        
        public MoneyAmount CommittedPOCost {
            get {
                return this.committedPOCostField;
            }
            set {
                this.committedPOCostField = value;
            }
        }
        
        public MoneyAmount CommittedPOTaxAmount {
            get {
                return this.committedPOTaxAmountField;
            }
            set {
                this.committedPOTaxAmountField = value;
            }
        }
        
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
        
        public MoneyAmount LossAmount {
            get {
                return this.lossAmountField;
            }
            set {
                this.lossAmountField = value;
            }
        }
        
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
        
        public MoneyAmount ReceiptsAmount {
            get {
                return this.receiptsAmountField;
            }
            set {
                this.receiptsAmountField = value;
            }
        }
        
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
        
        public MoneyAmount CostOfEarningsAmount {
            get {
                return this.costOfEarningsAmountField;
            }
            set {
                this.costOfEarningsAmountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUnposted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBudgetUnposted))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectContractUnposted))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract class ProjectUnpostedBase : ProjectAmount {
        
        private MoneyAmount lossAmountField;
        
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
    public class ProjectContractUnposted : ProjectUnpostedBase {
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retainerFeeAmountField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount retentionAmountField;
        
        private MoneyAmount billedRetentionAmountField;
        
        private MoneyAmount receiptsAmountField;
        
        private MoneyAmount earningsAmountField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        private MoneyAmount pOCostsField;
        
        private Quantity pOQuantityField;
        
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
        
        public MoneyAmount EarningsAmount {
            get {
                return this.earningsAmountField;
            }
            set {
                this.earningsAmountField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectUnposted : ProjectUnpostedBase {
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retainerFeeAmountField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount retentionAmountField;
        
        private MoneyAmount billedRetentionAmountField;
        
        private MoneyAmount receiptsAmountField;
        
        private MoneyAmount earningsAmountField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        private MoneyAmount pOCostsField;
        
        private Quantity pOQuantityField;
        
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
        
        public MoneyAmount EarningsAmount {
            get {
                return this.earningsAmountField;
            }
            set {
                this.earningsAmountField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectBudgetUnposted : ProjectUnpostedBase {
        
        private System.Nullable<System.DateTime> beginDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private MoneyAmount billableAmountField;
        
        private MoneyAmount committedCostField;
        
        private Quantity committedQuantityField;
        
        private MoneyAmount committedTaxAmountField;
        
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
    }
}
