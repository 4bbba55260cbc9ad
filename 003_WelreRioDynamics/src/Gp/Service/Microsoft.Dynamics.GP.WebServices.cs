namespace WelreRio.Dynamics.Gp.Service {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectFee : BusinessObject {
        
        private ProjectFeeItemKey keyField;
        
        private string nameField;
        
        private ProjectFeeType? typeField;
        
        private MoneyAmount amountField;
        
        private Percent costPercentField;
        
        private Percent revenuePercentField;
        
        private Percent retentionPercentField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        private SalesTaxBasis? salesTaxBasisField;
        
        private System.DateTime? contractBeginDateField;
        
        private System.DateTime? contractEndDateField;
        
        private ProjectFrequency? frequencyField;
        
        private System.DateTime? startDateField;
        
        private System.DateTime? endDateField;
        
        private bool? renewField;
        
        private System.DateTime? renewDateField;
        
        private MoneyAmount totalAmountField;
        
        private int? renewDayField;
        
        private int? renewMonthField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private MoneyAmount serviceFeeAmountField;
        
        private ProjectFeeSchedule[] schedulesField;
        
        /// <remarks/>
        public ProjectFeeItemKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectFeeType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        public Percent CostPercent {
            get {
                return this.costPercentField;
            }
            set {
                this.costPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent RevenuePercent {
            get {
                return this.revenuePercentField;
            }
            set {
                this.revenuePercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent RetentionPercent {
            get {
                return this.retentionPercentField;
            }
            set {
                this.retentionPercentField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey SalesTaxScheduleKey {
            get {
                return this.salesTaxScheduleKeyField;
            }
            set {
                this.salesTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SalesTaxBasis? SalesTaxBasis {
            get {
                return this.salesTaxBasisField;
            }
            set {
                this.salesTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ContractBeginDate {
            get {
                return this.contractBeginDateField;
            }
            set {
                this.contractBeginDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ContractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectFrequency? Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? Renew {
            get {
                return this.renewField;
            }
            set {
                this.renewField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? RenewDate {
            get {
                return this.renewDateField;
            }
            set {
                this.renewDateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? RenewDay {
            get {
                return this.renewDayField;
            }
            set {
                this.renewDayField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? RenewMonth {
            get {
                return this.renewMonthField;
            }
            set {
                this.renewMonthField = value;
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
        public MoneyAmount ServiceFeeAmount {
            get {
                return this.serviceFeeAmountField;
            }
            set {
                this.serviceFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFeeSchedule[] Schedules {
            get {
                return this.schedulesField;
            }
            set {
                this.schedulesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectFeeItemKey : Key {
        
        private ProjectKey projectKeyField;
        
        private int lineSequenceNumberField;
        
        private ProjectFeeKey projectFeeKeyField;
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        /// <remarks/>
        public int LineSequenceNumber {
            get {
                return this.lineSequenceNumberField;
            }
            set {
                this.lineSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFeeKey ProjectFeeKey {
            get {
                return this.projectFeeKeyField;
            }
            set {
                this.projectFeeKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectEquipmentItem : BusinessObject {
        
        private ProjectEquipmentItemKey keyField;
        
        /// <remarks/>
        public ProjectEquipmentItemKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectEquipmentItemKey : Key {
        
        private ProjectKey projectKeyField;
        
        private ProjectEquipmentKey projectEquipmentKeyField;
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEquipmentKey ProjectEquipmentKey {
            get {
                return this.projectEquipmentKeyField;
            }
            set {
                this.projectEquipmentKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectEquipmentKey : Key {
        
        private string idField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectAccountType : BusinessObject {
        
        private ProjectAccountTypeKey keyField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        /// <remarks/>
        public ProjectAccountTypeKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectBillingCycle : BusinessObject {
        
        private ProjectBillingCycleKey keyField;
        
        private string billingFormatField;
        
        /// <remarks/>
        public ProjectBillingCycleKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string BillingFormat {
            get {
                return this.billingFormatField;
            }
            set {
                this.billingFormatField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class Project : BusinessObject {
        
        private CustomerKey customerKeyField;
        
        private ProjectContractKey projectContractKeyField;
        
        private string projectContractIdField;
        
        private string projectIdField;
        
        private string nameField;
        
        private ProjectKey keyField;
        
        private ProjectClassKey projectClassKeyField;
        
        private ProjectType? typeField;
        
        private ProjectAccountingMethod? accountingMethodField;
        
        private ProjectStatus? statusField;
        
        private CurrencyKey currencyKeyField;
        
        private string customerPONumberField;
        
        private bool? closeToProjectCostsField;
        
        private bool? closeToBillingsField;
        
        private ProjectDepartmentKey departmentKeyField;
        
        private EmployeeKey estimatorKeyField;
        
        private EmployeeKey projectManagerKeyField;
        
        private EmployeeKey businessManagerKeyField;
        
        private SalespersonKey salespersonKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private Percent commissionPercentField;
        
        private CommissionBasedOn? commissionBasedOnField;
        
        private string contactPersonField;
        
        private AddressKey billToAddressKeyField;
        
        private ProjectLaborRateTableKey laborRateTableKeyField;
        
        private ProjectLaborRateTableType? laborRateTableTypeField;
        
        private bool? doesAcceptLaborRateTableReplacementField;
        
        private ProjectEquipmentRateTableKey equipmentRateTableKeyField;
        
        private bool? doesAcceptEquipmentRateTableReplacementField;
        
        private BillingType? billingTypeField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retainerAmountField;
        
        private MoneyAmount retentionFeeAmountField;
        
        private MoneyAmount projectAmountField;
        
        private MoneyAmount accountAmountField;
        
        private string defaultBillingFormatField;
        
        private Percent discountPercentField;
        
        private Percent retentionPercentField;
        
        private string userDefinedText1Field;
        
        private string userDefinedText2Field;
        
        private bool? doesCombineForRevenueRecognitionField;
        
        private MoneyAmount writeUpDownAmountField;
        
        private Percent costCompletedPercentField;
        
        private Percent quantityCompletedPercentField;
        
        private MoneyAmount pOCommittedCostsField;
        
        private Quantity pOCommittedQuantityField;
        
        private WorkersCompensationKey workersCompensationKeyField;
        
        private string sUTAStateField;
        
        private MoneyAmount billingNotReceivableField;
        
        private bool? restrictToCustomerListField;
        
        private CurrencyKey transactionalCurrencyCodeKeyField;
        
        private ProjectForecast forecastField;
        
        private ProjectBaseline baselineField;
        
        private ProjectBilled billedField;
        
        private ProjectPosted postedField;
        
        private ProjectUnposted unpostedField;
        
        private ProjectActual actualField;
        
        private ProjectBillingCycle[] billingCyclesField;
        
        private ProjectAccountType[] accountsField;
        
        private ProjectEquipmentItem[] equipmentListField;
        
        private ProjectFee[] feesField;
        
        private ProjectBudget[] budgetsField;
        
        /// <remarks/>
        public CustomerKey CustomerKey {
            get {
                return this.customerKeyField;
            }
            set {
                this.customerKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractKey ProjectContractKey {
            get {
                return this.projectContractKeyField;
            }
            set {
                this.projectContractKeyField = value;
            }
        }
        
        /// <remarks/>
        public string ProjectContractId {
            get {
                return this.projectContractIdField;
            }
            set {
                this.projectContractIdField = value;
            }
        }
        
        /// <remarks/>
        public string ProjectId {
            get {
                return this.projectIdField;
            }
            set {
                this.projectIdField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public ProjectKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectClassKey ProjectClassKey {
            get {
                return this.projectClassKeyField;
            }
            set {
                this.projectClassKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectAccountingMethod? AccountingMethod {
            get {
                return this.accountingMethodField;
            }
            set {
                this.accountingMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectStatus? Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        public string CustomerPONumber {
            get {
                return this.customerPONumberField;
            }
            set {
                this.customerPONumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? CloseToProjectCosts {
            get {
                return this.closeToProjectCostsField;
            }
            set {
                this.closeToProjectCostsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? CloseToBillings {
            get {
                return this.closeToBillingsField;
            }
            set {
                this.closeToBillingsField = value;
            }
        }
        
        /// <remarks/>
        public ProjectDepartmentKey DepartmentKey {
            get {
                return this.departmentKeyField;
            }
            set {
                this.departmentKeyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey EstimatorKey {
            get {
                return this.estimatorKeyField;
            }
            set {
                this.estimatorKeyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey ProjectManagerKey {
            get {
                return this.projectManagerKeyField;
            }
            set {
                this.projectManagerKeyField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey BusinessManagerKey {
            get {
                return this.businessManagerKeyField;
            }
            set {
                this.businessManagerKeyField = value;
            }
        }
        
        /// <remarks/>
        public SalespersonKey SalespersonKey {
            get {
                return this.salespersonKeyField;
            }
            set {
                this.salespersonKeyField = value;
            }
        }
        
        /// <remarks/>
        public SalesTerritoryKey SalesTerritoryKey {
            get {
                return this.salesTerritoryKeyField;
            }
            set {
                this.salesTerritoryKeyField = value;
            }
        }
        
        /// <remarks/>
        public Percent CommissionPercent {
            get {
                return this.commissionPercentField;
            }
            set {
                this.commissionPercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CommissionBasedOn? CommissionBasedOn {
            get {
                return this.commissionBasedOnField;
            }
            set {
                this.commissionBasedOnField = value;
            }
        }
        
        /// <remarks/>
        public string ContactPerson {
            get {
                return this.contactPersonField;
            }
            set {
                this.contactPersonField = value;
            }
        }
        
        /// <remarks/>
        public AddressKey BillToAddressKey {
            get {
                return this.billToAddressKeyField;
            }
            set {
                this.billToAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectLaborRateTableKey LaborRateTableKey {
            get {
                return this.laborRateTableKeyField;
            }
            set {
                this.laborRateTableKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectLaborRateTableType? LaborRateTableType {
            get {
                return this.laborRateTableTypeField;
            }
            set {
                this.laborRateTableTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? DoesAcceptLaborRateTableReplacement {
            get {
                return this.doesAcceptLaborRateTableReplacementField;
            }
            set {
                this.doesAcceptLaborRateTableReplacementField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEquipmentRateTableKey EquipmentRateTableKey {
            get {
                return this.equipmentRateTableKeyField;
            }
            set {
                this.equipmentRateTableKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? DoesAcceptEquipmentRateTableReplacement {
            get {
                return this.doesAcceptEquipmentRateTableReplacementField;
            }
            set {
                this.doesAcceptEquipmentRateTableReplacementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BillingType? BillingType {
            get {
                return this.billingTypeField;
            }
            set {
                this.billingTypeField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ServiceFeeAmount {
            get {
                return this.serviceFeeAmountField;
            }
            set {
                this.serviceFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ProjectFeeAmount {
            get {
                return this.projectFeeAmountField;
            }
            set {
                this.projectFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RetainerAmount {
            get {
                return this.retainerAmountField;
            }
            set {
                this.retainerAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RetentionFeeAmount {
            get {
                return this.retentionFeeAmountField;
            }
            set {
                this.retentionFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ProjectAmount {
            get {
                return this.projectAmountField;
            }
            set {
                this.projectAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount AccountAmount {
            get {
                return this.accountAmountField;
            }
            set {
                this.accountAmountField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultBillingFormat {
            get {
                return this.defaultBillingFormatField;
            }
            set {
                this.defaultBillingFormatField = value;
            }
        }
        
        /// <remarks/>
        public Percent DiscountPercent {
            get {
                return this.discountPercentField;
            }
            set {
                this.discountPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent RetentionPercent {
            get {
                return this.retentionPercentField;
            }
            set {
                this.retentionPercentField = value;
            }
        }
        
        /// <remarks/>
        public string UserDefinedText1 {
            get {
                return this.userDefinedText1Field;
            }
            set {
                this.userDefinedText1Field = value;
            }
        }
        
        /// <remarks/>
        public string UserDefinedText2 {
            get {
                return this.userDefinedText2Field;
            }
            set {
                this.userDefinedText2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? DoesCombineForRevenueRecognition {
            get {
                return this.doesCombineForRevenueRecognitionField;
            }
            set {
                this.doesCombineForRevenueRecognitionField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount WriteUpDownAmount {
            get {
                return this.writeUpDownAmountField;
            }
            set {
                this.writeUpDownAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent CostCompletedPercent {
            get {
                return this.costCompletedPercentField;
            }
            set {
                this.costCompletedPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent QuantityCompletedPercent {
            get {
                return this.quantityCompletedPercentField;
            }
            set {
                this.quantityCompletedPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount POCommittedCosts {
            get {
                return this.pOCommittedCostsField;
            }
            set {
                this.pOCommittedCostsField = value;
            }
        }
        
        /// <remarks/>
        public Quantity POCommittedQuantity {
            get {
                return this.pOCommittedQuantityField;
            }
            set {
                this.pOCommittedQuantityField = value;
            }
        }
        
        /// <remarks/>
        public WorkersCompensationKey WorkersCompensationKey {
            get {
                return this.workersCompensationKeyField;
            }
            set {
                this.workersCompensationKeyField = value;
            }
        }
        
        /// <remarks/>
        public string SUTAState {
            get {
                return this.sUTAStateField;
            }
            set {
                this.sUTAStateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BillingNotReceivable {
            get {
                return this.billingNotReceivableField;
            }
            set {
                this.billingNotReceivableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? RestrictToCustomerList {
            get {
                return this.restrictToCustomerListField;
            }
            set {
                this.restrictToCustomerListField = value;
            }
        }
        
        /// <remarks/>
        public CurrencyKey TransactionalCurrencyCodeKey {
            get {
                return this.transactionalCurrencyCodeKeyField;
            }
            set {
                this.transactionalCurrencyCodeKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectForecast Forecast {
            get {
                return this.forecastField;
            }
            set {
                this.forecastField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBaseline Baseline {
            get {
                return this.baselineField;
            }
            set {
                this.baselineField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBilled Billed {
            get {
                return this.billedField;
            }
            set {
                this.billedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectPosted Posted {
            get {
                return this.postedField;
            }
            set {
                this.postedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectUnposted Unposted {
            get {
                return this.unpostedField;
            }
            set {
                this.unpostedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectActual Actual {
            get {
                return this.actualField;
            }
            set {
                this.actualField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBillingCycle[] BillingCycles {
            get {
                return this.billingCyclesField;
            }
            set {
                this.billingCyclesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectAccountType[] Accounts {
            get {
                return this.accountsField;
            }
            set {
                this.accountsField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEquipmentItem[] EquipmentList {
            get {
                return this.equipmentListField;
            }
            set {
                this.equipmentListField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFee[] Fees {
            get {
                return this.feesField;
            }
            set {
                this.feesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudget[] Budgets {
            get {
                return this.budgetsField;
            }
            set {
                this.budgetsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectDepartmentKey : Key {
        
        private string idField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
}
