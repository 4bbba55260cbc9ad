namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectChangeOrder : BusinessObject {
        
        private ProjectChangeOrderKey keyField;
        
        private CustomerKey customerKeyField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private string descriptionField;
        
        private string customerChangeOrderNumberField;
        
        private System.Nullable<ProjectChangeOrderType> typeField;
        
        private System.Nullable<ProjectChangeOrderStatus> statusField;
        
        private string requestedByField;
        
        private string estimatedByField;
        
        private string revisedByField;
        
        private string revisersPositionField;
        
        private System.Nullable<System.DateTime> lastProcessedDateField;
        
        private string modifiedByField;
        
        private System.Nullable<System.DateTime> previousContractBeginDateField;
        
        private System.Nullable<System.DateTime> contractBeginDateField;
        
        private System.Nullable<System.DateTime> previousContractEndDateField;
        
        private System.Nullable<System.DateTime> contractEndDateField;
        
        private string approvedByField;
        
        private string approverPositionField;
        
        private System.Nullable<System.DateTime> approvalDateField;
        
        private System.Nullable<ProjectChangeOrderTrackChangesToType> trackChangesToTypeField;
        
        private MoneyAmount revisedBudgetTotalAmountField;
        
        private MoneyAmount revisedFeeTotalAmountField;
        
        private MoneyAmount totalChangeOrderAmountField;
        
        private MoneyAmount previousProjectAmountField;
        
        private MoneyAmount varianceProjectAmountField;
        
        private MoneyAmount revisedProjectAmountField;
        
        private MoneyAmount projectAmountField;
        
        private string reasonForRevisionField;
        
        private System.Nullable<ProjectChangeOrderDocumentStatus> documentStatusField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount totalBillingField;
        
        private Quantity totalQuantityField;
        
        private MoneyAmount varianceTotalBillingField;
        
        private MoneyAmount varianceTotalCostField;
        
        private Quantity varianceTotalQuantityField;
        
        private ProjectChangeOrderBudget[] budgetsField;
        
        private ProjectChangeOrderFee[] feesField;
        
        public ProjectChangeOrderKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public CustomerKey CustomerKey {
            get {
                return this.customerKeyField;
            }
            set {
                this.customerKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string CustomerChangeOrderNumber {
            get {
                return this.customerChangeOrderNumberField;
            }
            set {
                this.customerChangeOrderNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectChangeOrderType> Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectChangeOrderStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string RequestedBy {
            get {
                return this.requestedByField;
            }
            set {
                this.requestedByField = value;
            }
        }
        
        public string EstimatedBy {
            get {
                return this.estimatedByField;
            }
            set {
                this.estimatedByField = value;
            }
        }
        
        public string RevisedBy {
            get {
                return this.revisedByField;
            }
            set {
                this.revisedByField = value;
            }
        }
        
        public string RevisersPosition {
            get {
                return this.revisersPositionField;
            }
            set {
                this.revisersPositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastProcessedDate {
            get {
                return this.lastProcessedDateField;
            }
            set {
                this.lastProcessedDateField = value;
            }
        }
        
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PreviousContractBeginDate {
            get {
                return this.previousContractBeginDateField;
            }
            set {
                this.previousContractBeginDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ContractBeginDate {
            get {
                return this.contractBeginDateField;
            }
            set {
                this.contractBeginDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PreviousContractEndDate {
            get {
                return this.previousContractEndDateField;
            }
            set {
                this.previousContractEndDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ContractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        public string ApprovedBy {
            get {
                return this.approvedByField;
            }
            set {
                this.approvedByField = value;
            }
        }
        
        public string ApproverPosition {
            get {
                return this.approverPositionField;
            }
            set {
                this.approverPositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ApprovalDate {
            get {
                return this.approvalDateField;
            }
            set {
                this.approvalDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectChangeOrderTrackChangesToType> TrackChangesToType {
            get {
                return this.trackChangesToTypeField;
            }
            set {
                this.trackChangesToTypeField = value;
            }
        }
        
        public MoneyAmount RevisedBudgetTotalAmount {
            get {
                return this.revisedBudgetTotalAmountField;
            }
            set {
                this.revisedBudgetTotalAmountField = value;
            }
        }
        
        public MoneyAmount RevisedFeeTotalAmount {
            get {
                return this.revisedFeeTotalAmountField;
            }
            set {
                this.revisedFeeTotalAmountField = value;
            }
        }
        
        public MoneyAmount TotalChangeOrderAmount {
            get {
                return this.totalChangeOrderAmountField;
            }
            set {
                this.totalChangeOrderAmountField = value;
            }
        }
        
        public MoneyAmount PreviousProjectAmount {
            get {
                return this.previousProjectAmountField;
            }
            set {
                this.previousProjectAmountField = value;
            }
        }
        
        public MoneyAmount VarianceProjectAmount {
            get {
                return this.varianceProjectAmountField;
            }
            set {
                this.varianceProjectAmountField = value;
            }
        }
        
        public MoneyAmount RevisedProjectAmount {
            get {
                return this.revisedProjectAmountField;
            }
            set {
                this.revisedProjectAmountField = value;
            }
        }
        
        public MoneyAmount ProjectAmount {
            get {
                return this.projectAmountField;
            }
            set {
                this.projectAmountField = value;
            }
        }
        
        public string ReasonForRevision {
            get {
                return this.reasonForRevisionField;
            }
            set {
                this.reasonForRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectChangeOrderDocumentStatus> DocumentStatus {
            get {
                return this.documentStatusField;
            }
            set {
                this.documentStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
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
        
        public MoneyAmount TotalBilling {
            get {
                return this.totalBillingField;
            }
            set {
                this.totalBillingField = value;
            }
        }
        
        public Quantity TotalQuantity {
            get {
                return this.totalQuantityField;
            }
            set {
                this.totalQuantityField = value;
            }
        }
        
        public MoneyAmount VarianceTotalBilling {
            get {
                return this.varianceTotalBillingField;
            }
            set {
                this.varianceTotalBillingField = value;
            }
        }
        
        public MoneyAmount VarianceTotalCost {
            get {
                return this.varianceTotalCostField;
            }
            set {
                this.varianceTotalCostField = value;
            }
        }
        
        public Quantity VarianceTotalQuantity {
            get {
                return this.varianceTotalQuantityField;
            }
            set {
                this.varianceTotalQuantityField = value;
            }
        }
        
        public ProjectChangeOrderBudget[] Budgets {
            get {
                return this.budgetsField;
            }
            set {
                this.budgetsField = value;
            }
        }
        
        public ProjectChangeOrderFee[] Fees {
            get {
                return this.feesField;
            }
            set {
                this.feesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectMiscellaneousLogDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectEmployeeExpenseDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectTimesheetDistribution))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ProjectDistributionBase : BusinessObject {
        
        private string auditTrailCodeField;
        
        private MoneyAmount creditAmountField;
        
        private MoneyAmount debitAmountField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private DistributionTypeKey distributionTypeKeyField;
        
        private string referenceField;
        
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
        
        public MoneyAmount CreditAmount {
            get {
                return this.creditAmountField;
            }
            set {
                this.creditAmountField = value;
            }
        }
        
        public MoneyAmount DebitAmount {
            get {
                return this.debitAmountField;
            }
            set {
                this.debitAmountField = value;
            }
        }
        
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
        
        public DistributionTypeKey DistributionTypeKey {
            get {
                return this.distributionTypeKeyField;
            }
            set {
                this.distributionTypeKeyField = value;
            }
        }
        
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectMiscellaneousLogDistribution : ProjectDistributionBase {
        
        private ProjectMiscellaneousLogDistributionKey keyField;
        
        private UserKey userKeyField;
        
        public ProjectMiscellaneousLogDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public UserKey UserKey {
            get {
                return this.userKeyField;
            }
            set {
                this.userKeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectMiscellaneousLogDistributionKey : Key {
        
        private ProjectMiscellaneousLogKey projectMiscellaneousLogKeyField;
        
        private int controlTypeField;
        
        private int sequenceNumberField;
        
        public ProjectMiscellaneousLogKey ProjectMiscellaneousLogKey {
            get {
                return this.projectMiscellaneousLogKeyField;
            }
            set {
                this.projectMiscellaneousLogKeyField = value;
            }
        }
        
        public int ControlType {
            get {
                return this.controlTypeField;
            }
            set {
                this.controlTypeField = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseDistribution : ProjectDistributionBase {
        
        private ProjectEmployeeExpenseDistributionKey keyField;
        
        public ProjectEmployeeExpenseDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseDistributionKey : Key {
        
        private ProjectEmployeeExpenseKey projectEmployeeExpenseKeyField;
        
        private int controlTypeField;
        
        private int sequenceNumberField;
        
        public ProjectEmployeeExpenseKey ProjectEmployeeExpenseKey {
            get {
                return this.projectEmployeeExpenseKeyField;
            }
            set {
                this.projectEmployeeExpenseKeyField = value;
            }
        }
        
        public int ControlType {
            get {
                return this.controlTypeField;
            }
            set {
                this.controlTypeField = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectTimesheetDistribution : ProjectDistributionBase {
        
        private ProjectTimesheetDistributionKey keyField;
        
        public ProjectTimesheetDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectTimesheetDistributionKey : Key {
        
        private ProjectTimesheetKey projectTimesheetKeyField;
        
        private int controlTypeField;
        
        private int sequenceNumberField;
        
        public ProjectTimesheetKey ProjectTimesheetKey {
            get {
                return this.projectTimesheetKeyField;
            }
            set {
                this.projectTimesheetKeyField = value;
            }
        }
        
        public int ControlType {
            get {
                return this.controlTypeField;
            }
            set {
                this.controlTypeField = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseLineTax : BusinessObject {
        
        private ProjectEmployeeExpenseLineTaxKey keyField;
        
        private MoneyAmount totalTaxAmountField;
        
        private MoneyAmount reimbursedTaxAmountField;
        
        private MoneyAmount purchaseTaxAmountField;
        
        private MoneyAmount freightTaxAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private MoneyAmount totalAmountField;
        
        private MoneyAmount taxableAmountField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        public ProjectEmployeeExpenseLineTaxKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public MoneyAmount TotalTaxAmount {
            get {
                return this.totalTaxAmountField;
            }
            set {
                this.totalTaxAmountField = value;
            }
        }
        
        public MoneyAmount ReimbursedTaxAmount {
            get {
                return this.reimbursedTaxAmountField;
            }
            set {
                this.reimbursedTaxAmountField = value;
            }
        }
        
        public MoneyAmount PurchaseTaxAmount {
            get {
                return this.purchaseTaxAmountField;
            }
            set {
                this.purchaseTaxAmountField = value;
            }
        }
        
        public MoneyAmount FreightTaxAmount {
            get {
                return this.freightTaxAmountField;
            }
            set {
                this.freightTaxAmountField = value;
            }
        }
        
        public MoneyAmount MiscellaneousTaxAmount {
            get {
                return this.miscellaneousTaxAmountField;
            }
            set {
                this.miscellaneousTaxAmountField = value;
            }
        }
        
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        public MoneyAmount TaxableAmount {
            get {
                return this.taxableAmountField;
            }
            set {
                this.taxableAmountField = value;
            }
        }
        
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseLineTaxKey : Key {
        
        private ProjectEmployeeExpenseKey projectEmployeeExpenseKeyField;
        
        private ProjectTransactionType transactionTypeField;
        
        private int lineSequenceNumberField;
        
        private TaxDetailKey taxDetailKeyField;
        
        public ProjectEmployeeExpenseKey ProjectEmployeeExpenseKey {
            get {
                return this.projectEmployeeExpenseKeyField;
            }
            set {
                this.projectEmployeeExpenseKeyField = value;
            }
        }
        
        public ProjectTransactionType TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }
        
        public int LineSequenceNumber {
            get {
                return this.lineSequenceNumberField;
            }
            set {
                this.lineSequenceNumberField = value;
            }
        }
        
        public TaxDetailKey TaxDetailKey {
            get {
                return this.taxDetailKeyField;
            }
            set {
                this.taxDetailKeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectMiscellaneousLogLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectEmployeeExpenseLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectTimesheetLine))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ProjectLineBase : BusinessObject {
        
        private System.Nullable<System.DateTime> dateField;
        
        private ProjectKey projectKeyField;
        
        private CostCategoryKey costCategoryKeyField;
        
        private Quantity quantityField;
        
        private string uofMField;
        
        private MoneyAmount roundAmountField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount extendedCostField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount overheadAmountField;
        
        private Percent overheadPercentField;
        
        private MoneyAmount totalOverheadAmountField;
        
        private Percent markupPercentField;
        
        private MoneyAmount accruedRevenueField;
        
        private System.Nullable<int> referenceDocumentSequenceNumberField;
        
        private ProjectContractKey projectContractKeyField;
        
        private System.Nullable<ProfitType> profitTypeField;
        
        private MoneyAmount profitAmountField;
        
        private MoneyAmount totalProfitAmountField;
        
        private GLAccountNumberKey workInProgressGLAccountKeyField;
        
        private GLAccountNumberKey unbilledAccountReceivableGLAccountKeyField;
        
        private GLAccountNumberKey costOfGoodsSoldGLAccountKeyField;
        
        private GLAccountNumberKey contraGLAccountKeyField;
        
        private GLAccountNumberKey overheadGLAccountKeyField;
        
        private GLAccountNumberKey unbilledProjectRevenueGLAccountKeyField;
        
        private GLAccountNumberKey roundingGLAccountKeyField;
        
        private System.Nullable<int> originalDocumentSequenceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        public CostCategoryKey CostCategoryKey {
            get {
                return this.costCategoryKeyField;
            }
            set {
                this.costCategoryKeyField = value;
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
        
        public string UofM {
            get {
                return this.uofMField;
            }
            set {
                this.uofMField = value;
            }
        }
        
        public MoneyAmount RoundAmount {
            get {
                return this.roundAmountField;
            }
            set {
                this.roundAmountField = value;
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
        
        public MoneyAmount ExtendedCost {
            get {
                return this.extendedCostField;
            }
            set {
                this.extendedCostField = value;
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
        
        public Percent OverheadPercent {
            get {
                return this.overheadPercentField;
            }
            set {
                this.overheadPercentField = value;
            }
        }
        
        public MoneyAmount TotalOverheadAmount {
            get {
                return this.totalOverheadAmountField;
            }
            set {
                this.totalOverheadAmountField = value;
            }
        }
        
        public Percent MarkupPercent {
            get {
                return this.markupPercentField;
            }
            set {
                this.markupPercentField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ReferenceDocumentSequenceNumber {
            get {
                return this.referenceDocumentSequenceNumberField;
            }
            set {
                this.referenceDocumentSequenceNumberField = value;
            }
        }
        
        public ProjectContractKey ProjectContractKey {
            get {
                return this.projectContractKeyField;
            }
            set {
                this.projectContractKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProfitType> ProfitType {
            get {
                return this.profitTypeField;
            }
            set {
                this.profitTypeField = value;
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
        
        public MoneyAmount TotalProfitAmount {
            get {
                return this.totalProfitAmountField;
            }
            set {
                this.totalProfitAmountField = value;
            }
        }
        
        public GLAccountNumberKey WorkInProgressGLAccountKey {
            get {
                return this.workInProgressGLAccountKeyField;
            }
            set {
                this.workInProgressGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey UnbilledAccountReceivableGLAccountKey {
            get {
                return this.unbilledAccountReceivableGLAccountKeyField;
            }
            set {
                this.unbilledAccountReceivableGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey CostOfGoodsSoldGLAccountKey {
            get {
                return this.costOfGoodsSoldGLAccountKeyField;
            }
            set {
                this.costOfGoodsSoldGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey ContraGLAccountKey {
            get {
                return this.contraGLAccountKeyField;
            }
            set {
                this.contraGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey OverheadGLAccountKey {
            get {
                return this.overheadGLAccountKeyField;
            }
            set {
                this.overheadGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey UnbilledProjectRevenueGLAccountKey {
            get {
                return this.unbilledProjectRevenueGLAccountKeyField;
            }
            set {
                this.unbilledProjectRevenueGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey RoundingGLAccountKey {
            get {
                return this.roundingGLAccountKeyField;
            }
            set {
                this.roundingGLAccountKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> OriginalDocumentSequenceNumber {
            get {
                return this.originalDocumentSequenceNumberField;
            }
            set {
                this.originalDocumentSequenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectMiscellaneousLogLine : ProjectLineBase {
        
        private ProjectMiscellaneousLogLineKey keyField;
        
        private ProjectBillingFull billingField;
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        public ProjectMiscellaneousLogLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public ProjectBillingFull Billing {
            get {
                return this.billingField;
            }
            set {
                this.billingField = value;
            }
        }
        
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectMiscellaneousLogLineKey : Key {
        
        private ProjectMiscellaneousLogKey projectMiscellaneousLogKeyField;
        
        private int sequenceNumberField;
        
        public ProjectMiscellaneousLogKey ProjectMiscellaneousLogKey {
            get {
                return this.projectMiscellaneousLogKeyField;
            }
            set {
                this.projectMiscellaneousLogKeyField = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseLine : ProjectLineBase {
        
        private ProjectEmployeeExpenseLineKey keyField;

        private System.Nullable<ProjectTaxBasis> taxBasisField;

        private TaxScheduleKey taxScheduleKeyField;

        private MoneyAmount taxAmountField;

        private MoneyAmount backoutTaxAmountField;

        private System.Nullable<PaymentMethod> paymentMethodTypeField;

        private System.Nullable<ExpenseType> expenseTypeField;

        private MoneyAmount reimbursableAmountField;

        private string descriptionField;

        private ProjectBilling billingField;

        private ProjectEmployeeExpenseLineTax[] taxesField;
        
        public ProjectEmployeeExpenseLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectTaxBasis> TaxBasis {
            get {
                return this.taxBasisField;
            }
            set {
                this.taxBasisField = value;
            }
        }
        
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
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
        
        public MoneyAmount BackoutTaxAmount {
            get {
                return this.backoutTaxAmountField;
            }
            set {
                this.backoutTaxAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PaymentMethod> PaymentMethodType {
            get {
                return this.paymentMethodTypeField;
            }
            set {
                this.paymentMethodTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ExpenseType> ExpenseType {
            get {
                return this.expenseTypeField;
            }
            set {
                this.expenseTypeField = value;
            }
        }
        
        public MoneyAmount ReimbursableAmount {
            get {
                return this.reimbursableAmountField;
            }
            set {
                this.reimbursableAmountField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public ProjectBilling Billing {
            get {
                return this.billingField;
            }
            set {
                this.billingField = value;
            }
        }
        
        public ProjectEmployeeExpenseLineTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
    }
}
