namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpenseLineKey : Key {
        
        private ProjectEmployeeExpenseKey projectEmployeeExpenseKeyField;
        
        private int sequenceNumberField;
        
        /// <remarks/>
        public ProjectEmployeeExpenseKey ProjectEmployeeExpenseKey {
            get {
                return this.projectEmployeeExpenseKeyField;
            }
            set {
                this.projectEmployeeExpenseKeyField = value;
            }
        }
        
        /// <remarks/>
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectTimesheetLine : ProjectLineBase {
        
        private ProjectTimesheetLineKey keyField;
        
        private System.Nullable<System.DateTime> beginDateTimeField;
        
        private System.Nullable<System.DateTime> endDateTimeField;
        
        private ProjectBillingFull billingField;
        
        private PayCodeKey payCodeKeyField;
        
        private System.Nullable<SalaryPostingType> salaryPostingTypeField;
        
        private JobTitleKey jobTitleCodeKeyField;
        
        private PayrollDepartmentKey departmentCodeKeyField;
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        /// <remarks/>
        public ProjectTimesheetLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BeginDateTime {
            get {
                return this.beginDateTimeField;
            }
            set {
                this.beginDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDateTime {
            get {
                return this.endDateTimeField;
            }
            set {
                this.endDateTimeField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBillingFull Billing {
            get {
                return this.billingField;
            }
            set {
                this.billingField = value;
            }
        }
        
        /// <remarks/>
        public PayCodeKey PayCodeKey {
            get {
                return this.payCodeKeyField;
            }
            set {
                this.payCodeKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalaryPostingType> SalaryPostingType {
            get {
                return this.salaryPostingTypeField;
            }
            set {
                this.salaryPostingTypeField = value;
            }
        }
        
        /// <remarks/>
        public JobTitleKey JobTitleCodeKey {
            get {
                return this.jobTitleCodeKeyField;
            }
            set {
                this.jobTitleCodeKeyField = value;
            }
        }
        
        /// <remarks/>
        public PayrollDepartmentKey DepartmentCodeKey {
            get {
                return this.departmentCodeKeyField;
            }
            set {
                this.departmentCodeKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectTimesheetLineKey : Key {
        
        private ProjectTimesheetKey projectTimesheetKeyField;
        
        private int sequenceNumberField;
        
        /// <remarks/>
        public ProjectTimesheetKey ProjectTimesheetKey {
            get {
                return this.projectTimesheetKeyField;
            }
            set {
                this.projectTimesheetKeyField = value;
            }
        }
        
        /// <remarks/>
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectEmployeeExpense))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectTimesheet))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectMiscellaneousLog))]
    public abstract partial class ProjectHeaderBase : BusinessObject {
        
        private System.Nullable<ProjectTransactionState> transactionStateField;
        
        private System.Nullable<ProjectTransactionType> transactionTypeField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private UserKey userKeyField;
        
        private BatchKey batchKeyField;
        
        private string auditTrailCodeField;
        
        private string referenceDocumentNumberField;
        
        private string commentField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private Quantity totalQuantityField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount totalAccruedRevenueField;
        
        private string reportSuffixField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private CurrencyKey currencyKeyField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private ProjectMiscellaneousLogKey originalDocumentKeyField;
        
        private string createdByField;
        
        private System.Nullable<System.DateTime> createdDateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectTransactionState> TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectTransactionType> TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public UserKey UserKey {
            get {
                return this.userKeyField;
            }
            set {
                this.userKeyField = value;
            }
        }
        
        /// <remarks/>
        public BatchKey BatchKey {
            get {
                return this.batchKeyField;
            }
            set {
                this.batchKeyField = value;
            }
        }
        
        /// <remarks/>
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
        
        /// <remarks/>
        public string ReferenceDocumentNumber {
            get {
                return this.referenceDocumentNumberField;
            }
            set {
                this.referenceDocumentNumberField = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public string UserDefined1 {
            get {
                return this.userDefined1Field;
            }
            set {
                this.userDefined1Field = value;
            }
        }
        
        /// <remarks/>
        public string UserDefined2 {
            get {
                return this.userDefined2Field;
            }
            set {
                this.userDefined2Field = value;
            }
        }
        
        /// <remarks/>
        public Quantity TotalQuantity {
            get {
                return this.totalQuantityField;
            }
            set {
                this.totalQuantityField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalCost {
            get {
                return this.totalCostField;
            }
            set {
                this.totalCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalAccruedRevenue {
            get {
                return this.totalAccruedRevenueField;
            }
            set {
                this.totalAccruedRevenueField = value;
            }
        }
        
        /// <remarks/>
        public string ReportSuffix {
            get {
                return this.reportSuffixField;
            }
            set {
                this.reportSuffixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> GeneralLedgerPostingDate {
            get {
                return this.generalLedgerPostingDateField;
            }
            set {
                this.generalLedgerPostingDateField = value;
            }
        }
        
        /// <remarks/>
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ExchangeDate {
            get {
                return this.exchangeDateField;
            }
            set {
                this.exchangeDateField = value;
            }
        }
        
        /// <remarks/>
        public ProjectMiscellaneousLogKey OriginalDocumentKey {
            get {
                return this.originalDocumentKeyField;
            }
            set {
                this.originalDocumentKeyField = value;
            }
        }
        
        /// <remarks/>
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PostedDate {
            get {
                return this.postedDateField;
            }
            set {
                this.postedDateField = value;
            }
        }
        
        /// <remarks/>
        public string PostedBy {
            get {
                return this.postedByField;
            }
            set {
                this.postedByField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectEmployeeExpense : ProjectHeaderBase {
        
        private ProjectEmployeeExpenseKey keyField;
        
        private EmployeeKey employeeKeyField;
        
        private EmployeeKey personalDataKeeperEmployeeKeyField;
        
        private AddressKey addressKeyField;
        
        private System.Nullable<System.DateTime> startDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private MoneyAmount extendedCostField;
        
        private MoneyAmount reimbursableTaxField;
        
        private MoneyAmount tradeDiscountAmountField;
        
        private System.Nullable<ProjectTaxBasis> freightTaxBasisField;
        
        private TaxScheduleKey freightTaxScheduleKeyField;
        
        private MoneyAmount freightAmountField;
        
        private MoneyAmount freightTaxAmountField;
        
        private System.Nullable<ProjectTaxBasis> miscellaneousTaxBasisField;
        
        private TaxScheduleKey miscellaneousTaxScheduleKeyField;
        
        private MoneyAmount miscellaneousAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private MoneyAmount documentAmountField;
        
        private MoneyAmount amount1099Field;
        
        private MoneyAmount unapplied1099AmountField;
        
        private MoneyAmount chargeAmountField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount reimbursableAmountField;
        
        private System.Nullable<bool> doesPostToPayablesManagementField;
        
        private System.Nullable<System.DateTime> taxDateField;
        
        private System.Nullable<bool> isTaxInvoiceReceivedField;
        
        private System.Nullable<bool> isTaxInvoiceRequiredField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private ProjectPayment paymentField;
        
        private ProjectEmployeeExpenseLine[] linesField;
        
        private ProjectEmployeeExpenseDistribution[] distributionsField;
        
        /// <remarks/>
        public ProjectEmployeeExpenseKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey EmployeeKey {
            get {
                return this.employeeKeyField;
            }
            set {
                this.employeeKeyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey PersonalDataKeeperEmployeeKey {
            get {
                return this.personalDataKeeperEmployeeKeyField;
            }
            set {
                this.personalDataKeeperEmployeeKeyField = value;
            }
        }
        
        /// <remarks/>
        public AddressKey AddressKey {
            get {
                return this.addressKeyField;
            }
            set {
                this.addressKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        public PaymentTermsKey PaymentTermsKey {
            get {
                return this.paymentTermsKeyField;
            }
            set {
                this.paymentTermsKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ExtendedCost {
            get {
                return this.extendedCostField;
            }
            set {
                this.extendedCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ReimbursableTax {
            get {
                return this.reimbursableTaxField;
            }
            set {
                this.reimbursableTaxField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TradeDiscountAmount {
            get {
                return this.tradeDiscountAmountField;
            }
            set {
                this.tradeDiscountAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectTaxBasis> FreightTaxBasis {
            get {
                return this.freightTaxBasisField;
            }
            set {
                this.freightTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey FreightTaxScheduleKey {
            get {
                return this.freightTaxScheduleKeyField;
            }
            set {
                this.freightTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount FreightAmount {
            get {
                return this.freightAmountField;
            }
            set {
                this.freightAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount FreightTaxAmount {
            get {
                return this.freightTaxAmountField;
            }
            set {
                this.freightTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectTaxBasis> MiscellaneousTaxBasis {
            get {
                return this.miscellaneousTaxBasisField;
            }
            set {
                this.miscellaneousTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey MiscellaneousTaxScheduleKey {
            get {
                return this.miscellaneousTaxScheduleKeyField;
            }
            set {
                this.miscellaneousTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MiscellaneousAmount {
            get {
                return this.miscellaneousAmountField;
            }
            set {
                this.miscellaneousAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MiscellaneousTaxAmount {
            get {
                return this.miscellaneousTaxAmountField;
            }
            set {
                this.miscellaneousTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount DocumentAmount {
            get {
                return this.documentAmountField;
            }
            set {
                this.documentAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Amount1099 {
            get {
                return this.amount1099Field;
            }
            set {
                this.amount1099Field = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Unapplied1099Amount {
            get {
                return this.unapplied1099AmountField;
            }
            set {
                this.unapplied1099AmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ChargeAmount {
            get {
                return this.chargeAmountField;
            }
            set {
                this.chargeAmountField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ReimbursableAmount {
            get {
                return this.reimbursableAmountField;
            }
            set {
                this.reimbursableAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesPostToPayablesManagement {
            get {
                return this.doesPostToPayablesManagementField;
            }
            set {
                this.doesPostToPayablesManagementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> TaxDate {
            get {
                return this.taxDateField;
            }
            set {
                this.taxDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTaxInvoiceReceived {
            get {
                return this.isTaxInvoiceReceivedField;
            }
            set {
                this.isTaxInvoiceReceivedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTaxInvoiceRequired {
            get {
                return this.isTaxInvoiceRequiredField;
            }
            set {
                this.isTaxInvoiceRequiredField = value;
            }
        }
        
        /// <remarks/>
        public ShippingMethodKey ShippingMethodKey {
            get {
                return this.shippingMethodKeyField;
            }
            set {
                this.shippingMethodKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectPayment Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEmployeeExpenseLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEmployeeExpenseDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectTimesheet : ProjectHeaderBase {
        
        private ProjectTimesheetKey keyField;
        
        private System.Nullable<int> reportingPeriodField;
        
        private System.Nullable<System.DateTime> reportingDateField;
        
        private System.Nullable<System.DateTime> periodEndDateField;
        
        private EmployeeKey personalDataKeeperProxyKeyField;
        
        private EmployeeKey employeeKeyField;
        
        private string personalDataKeeperTimesheetNumberField;
        
        private ProjectTimesheetLine[] linesField;
        
        private ProjectTimesheetDistribution[] distributionsField;
        
        /// <remarks/>
        public ProjectTimesheetKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ReportingPeriod {
            get {
                return this.reportingPeriodField;
            }
            set {
                this.reportingPeriodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReportingDate {
            get {
                return this.reportingDateField;
            }
            set {
                this.reportingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PeriodEndDate {
            get {
                return this.periodEndDateField;
            }
            set {
                this.periodEndDateField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey PersonalDataKeeperProxyKey {
            get {
                return this.personalDataKeeperProxyKeyField;
            }
            set {
                this.personalDataKeeperProxyKeyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey EmployeeKey {
            get {
                return this.employeeKeyField;
            }
            set {
                this.employeeKeyField = value;
            }
        }
        
        /// <remarks/>
        public string PersonalDataKeeperTimesheetNumber {
            get {
                return this.personalDataKeeperTimesheetNumberField;
            }
            set {
                this.personalDataKeeperTimesheetNumberField = value;
            }
        }
        
        /// <remarks/>
        public ProjectTimesheetLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectTimesheetDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectMiscellaneousLog : ProjectHeaderBase {
        
        private ProjectMiscellaneousLogKey keyField;
        
        private MiscellaneousKey miscellaneousKeyField;
        
        private System.Nullable<int> reportingPeriodField;
        
        private System.Nullable<System.DateTime> reportingDateField;
        
        private System.Nullable<System.DateTime> periodEndDateField;
        
        private ProjectMiscellaneousLogLine[] linesField;
        
        private ProjectMiscellaneousLogDistribution[] distributionsField;
        
        /// <remarks/>
        public ProjectMiscellaneousLogKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public MiscellaneousKey MiscellaneousKey {
            get {
                return this.miscellaneousKeyField;
            }
            set {
                this.miscellaneousKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ReportingPeriod {
            get {
                return this.reportingPeriodField;
            }
            set {
                this.reportingPeriodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReportingDate {
            get {
                return this.reportingDateField;
            }
            set {
                this.reportingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PeriodEndDate {
            get {
                return this.periodEndDateField;
            }
            set {
                this.periodEndDateField = value;
            }
        }
        
        /// <remarks/>
        public ProjectMiscellaneousLogLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectMiscellaneousLogDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ManufacturingOrder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorManufacturingOrder))]
    public partial class ManufacturingOrderDocument : BusinessObject {
        
        private Quantity actualDemandField;
        
        private ManufacturingOrderDocumentKey manufacturingOrderDocumentKeyField;
        
        private string descriptionField;
        
        private System.Nullable<ManufacturingOrderStatus> orderStatusField;
        
        private ItemKey itemKeyField;
        
        private System.Nullable<bool> isArchivedMOField;
        
        private System.Nullable<BOMCategory> bOMCategoryField;
        
        private string routingNameField;
        
        private Quantity endingQtyField;
        
        private Quantity startingQtyField;
        
        private System.Nullable<System.DateTime> startDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private string drawFromSiteField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private System.Nullable<SchedulingMethod> scheduleMethodField;
        
        private string postToSiteField;
        
        private string lotNumberField;
        
        private string schedulingPreferenceField;
        
        private string planNameField;
        
        private System.Nullable<ManufacturingOrderPriority> priorityField;
        
        private string notesField;
        
        private System.Nullable<ManufacturingOrderOutSourced> outSourcedField;
        
        private System.Nullable<ManufacturingOrderComponentCalculation> componentCalculationField;
        
        private System.Nullable<System.DateTime> dateCompletedField;
        
        private string pickNumberField;
        
        private System.Nullable<bool> isQuickMOField;
        
        private string routingRevisionLevelField;
        
        private string bOMRevisionLevelField;
        
        /// <remarks/>
        public Quantity ActualDemand {
            get {
                return this.actualDemandField;
            }
            set {
                this.actualDemandField = value;
            }
        }
        
        /// <remarks/>
        public ManufacturingOrderDocumentKey ManufacturingOrderDocumentKey {
            get {
                return this.manufacturingOrderDocumentKeyField;
            }
            set {
                this.manufacturingOrderDocumentKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ManufacturingOrderStatus> OrderStatus {
            get {
                return this.orderStatusField;
            }
            set {
                this.orderStatusField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsArchivedMO {
            get {
                return this.isArchivedMOField;
            }
            set {
                this.isArchivedMOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BOMCategory> BOMCategory {
            get {
                return this.bOMCategoryField;
            }
            set {
                this.bOMCategoryField = value;
            }
        }
        
        /// <remarks/>
        public string RoutingName {
            get {
                return this.routingNameField;
            }
            set {
                this.routingNameField = value;
            }
        }
        
        /// <remarks/>
        public Quantity EndingQty {
            get {
                return this.endingQtyField;
            }
            set {
                this.endingQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity StartingQty {
            get {
                return this.startingQtyField;
            }
            set {
                this.startingQtyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        public string DrawFromSite {
            get {
                return this.drawFromSiteField;
            }
            set {
                this.drawFromSiteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SchedulingMethod> ScheduleMethod {
            get {
                return this.scheduleMethodField;
            }
            set {
                this.scheduleMethodField = value;
            }
        }
        
        /// <remarks/>
        public string PostToSite {
            get {
                return this.postToSiteField;
            }
            set {
                this.postToSiteField = value;
            }
        }
        
        /// <remarks/>
        public string LotNumber {
            get {
                return this.lotNumberField;
            }
            set {
                this.lotNumberField = value;
            }
        }
        
        /// <remarks/>
        public string SchedulingPreference {
            get {
                return this.schedulingPreferenceField;
            }
            set {
                this.schedulingPreferenceField = value;
            }
        }
        
        /// <remarks/>
        public string PlanName {
            get {
                return this.planNameField;
            }
            set {
                this.planNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ManufacturingOrderPriority> Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ManufacturingOrderOutSourced> OutSourced {
            get {
                return this.outSourcedField;
            }
            set {
                this.outSourcedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ManufacturingOrderComponentCalculation> ComponentCalculation {
            get {
                return this.componentCalculationField;
            }
            set {
                this.componentCalculationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateCompleted {
            get {
                return this.dateCompletedField;
            }
            set {
                this.dateCompletedField = value;
            }
        }
        
        /// <remarks/>
        public string PickNumber {
            get {
                return this.pickNumberField;
            }
            set {
                this.pickNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsQuickMO {
            get {
                return this.isQuickMOField;
            }
            set {
                this.isQuickMOField = value;
            }
        }
        
        /// <remarks/>
        public string RoutingRevisionLevel {
            get {
                return this.routingRevisionLevelField;
            }
            set {
                this.routingRevisionLevelField = value;
            }
        }
        
        /// <remarks/>
        public string BOMRevisionLevel {
            get {
                return this.bOMRevisionLevelField;
            }
            set {
                this.bOMRevisionLevelField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class VendorManufacturingOrder : ManufacturingOrderDocument {
        
        private ManufacturingOrderRouteStep[] routeField;
        
        /// <remarks/>
        public ManufacturingOrderRouteStep[] Route {
            get {
                return this.routeField;
            }
            set {
                this.routeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ManufacturingOrder : ManufacturingOrderDocument {
        
        private ManufacturingOrderPickListItem[] pickListField;
        
        private ManufacturingOrderRouteStep[] routeField;
        
        /// <remarks/>
        public ManufacturingOrderPickListItem[] PickList {
            get {
                return this.pickListField;
            }
            set {
                this.pickListField = value;
            }
        }
        
        /// <remarks/>
        public ManufacturingOrderRouteStep[] Route {
            get {
                return this.routeField;
            }
            set {
                this.routeField = value;
            }
        }
    }
}
