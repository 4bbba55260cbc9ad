namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectContractAccountType : BusinessObject {
        
        private ProjectContractAccountTypeKey keyField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        /// <remarks/>
        public ProjectContractAccountTypeKey Key {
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
    public class ProjectContractBillingCycle : BusinessObject {
        
        private ProjectContractBillingCycleKey keyField;
        
        private string billingFormatField;
        
        /// <remarks/>
        public ProjectContractBillingCycleKey Key {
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
    public class ProjectContract : BusinessObject {
        
        private ProjectContractKey keyField;
        
        private CustomerKey customerKeyField;
        
        private string projectContractIdField;
        
        private string nameField;
        
        private ProjectClassKey classKeyField;
        
        private System.Nullable<ProjectType> projectTypeField;
        
        private System.Nullable<ProjectAccountingMethod> accountingMethodField;
        
        private System.Nullable<ProjectStatus> statusField;
        
        private CurrencyKey currencyKeyField;
        
        private string customerPONumberField;
        
        private ProjectCloseToProjectCosts closeToProjectCostsField;
        
        private ProjectCloseToBillings closeToBillingsField;
        
        private EmployeeKey contractManagerKeyField;
        
        private EmployeeKey businessManagerKeyField;
        
        private SalespersonKey salespersonKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private Percent commissionPercentField;
        
        private System.Nullable<CommissionBasedOn> commissionBasedOnField;
        
        private string defaultBillingFormatField;
        
        private AddressKey addressKeyField;
        
        private string contactPersonField;
        
        private AddressKey billToAddressKeyField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private System.Nullable<bool> doesCombineForRevenueRecognitionField;
        
        private System.Nullable<bool> restrictToCustomerListField;
        
        private Percent discountPercentField;
        
        private MoneyAmount projectAmountField;
        
        private MoneyAmount writeUpDownAmountField;
        
        private Percent costCompletedPercentField;
        
        private Percent quantityCompletedPercentField;
        
        private MoneyAmount serviceFeeAmountField;
        
        private MoneyAmount retainerAmountField;
        
        private MoneyAmount projectFeeAmountField;
        
        private MoneyAmount retentionFeeAmountField;
        
        private MoneyAmount pOCommittedCostsField;
        
        private Quantity pOCommittedQuantityField;

        private CurrencyKey transactionalCurrencyKeyField;
        
        private ProjectContractForecast forecastField;
        
        private ProjectContractBaseline baselineField;
        
        private ProjectContractBilled billedField;
        
        private ProjectContractUnposted unpostedField;
        
        private ProjectContractActual actualField;
        
        private ProjectContractBillingCycle[] billingCyclesField;
        
        private ProjectContractAccountType[] accountsField;
        
        /// <remarks/>
        public ProjectContractKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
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
        public string ProjectContractId {
            get {
                return this.projectContractIdField;
            }
            set {
                this.projectContractIdField = value;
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
        public ProjectClassKey ClassKey {
            get {
                return this.classKeyField;
            }
            set {
                this.classKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectType> ProjectType {
            get {
                return this.projectTypeField;
            }
            set {
                this.projectTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectAccountingMethod> AccountingMethod {
            get {
                return this.accountingMethodField;
            }
            set {
                this.accountingMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectStatus> Status {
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
        public ProjectCloseToProjectCosts CloseToProjectCosts {
            get {
                return this.closeToProjectCostsField;
            }
            set {
                this.closeToProjectCostsField = value;
            }
        }
        
        /// <remarks/>
        public ProjectCloseToBillings CloseToBillings {
            get {
                return this.closeToBillingsField;
            }
            set {
                this.closeToBillingsField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeKey ContractManagerKey {
            get {
                return this.contractManagerKeyField;
            }
            set {
                this.contractManagerKeyField = value;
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
        public System.Nullable<CommissionBasedOn> CommissionBasedOn {
            get {
                return this.commissionBasedOnField;
            }
            set {
                this.commissionBasedOnField = value;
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
        public AddressKey AddressKey {
            get {
                return this.addressKeyField;
            }
            set {
                this.addressKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesCombineForRevenueRecognition {
            get {
                return this.doesCombineForRevenueRecognitionField;
            }
            set {
                this.doesCombineForRevenueRecognitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RestrictToCustomerList {
            get {
                return this.restrictToCustomerListField;
            }
            set {
                this.restrictToCustomerListField = value;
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
        public MoneyAmount ProjectAmount {
            get {
                return this.projectAmountField;
            }
            set {
                this.projectAmountField = value;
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
        public MoneyAmount ServiceFeeAmount {
            get {
                return this.serviceFeeAmountField;
            }
            set {
                this.serviceFeeAmountField = value;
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
        public MoneyAmount ProjectFeeAmount {
            get {
                return this.projectFeeAmountField;
            }
            set {
                this.projectFeeAmountField = value;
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
        public CurrencyKey TransactionalCurrencyKey {
            get {
                return this.transactionalCurrencyKeyField;
            }
            set {
                this.transactionalCurrencyKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractForecast Forecast {
            get {
                return this.forecastField;
            }
            set {
                this.forecastField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractBaseline Baseline {
            get {
                return this.baselineField;
            }
            set {
                this.baselineField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractBilled Billed {
            get {
                return this.billedField;
            }
            set {
                this.billedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractUnposted Unposted {
            get {
                return this.unpostedField;
            }
            set {
                this.unpostedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractActual Actual {
            get {
                return this.actualField;
            }
            set {
                this.actualField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractBillingCycle[] BillingCycles {
            get {
                return this.billingCyclesField;
            }
            set {
                this.billingCyclesField = value;
            }
        }
        
        /// <remarks/>
        public ProjectContractAccountType[] Accounts {
            get {
                return this.accountsField;
            }
            set {
                this.accountsField = value;
            }
        }
    }
}
