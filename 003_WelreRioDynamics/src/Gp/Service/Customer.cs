namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Customer : BusinessObject {
        
        private CustomerKey keyField;
        
        private System.Nullable<bool> isOnHoldField;
        
        private System.Nullable<bool> isActiveField;
        
        private System.Nullable<bool> shipCompleteOnlyField;
        
        private string nameField;
        
        private string shortnameField;
        
        private string statementNameField;
        
        private CustomerClassKey classKeyField;
        
        private System.Nullable<int> priorityField;
        
        private CustomerAddressKey defaultAddressKeyField;
        
        private CustomerAddressKey shipToAddressKeyField;
        
        private CustomerAddressKey billToAddressKeyField;
        
        private CustomerAddressKey statementToAddressKeyField;
        
        private string comment1Field;
        
        private string comment2Field;
        
        private Percent tradeDiscountPercentField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private System.Nullable<int> discountGracePeriodField;
        
        private System.Nullable<int> dueDateGracePeriodField;
        
        private PriceLevelKey priceLevelKeyField;
        
        private string notesField;
        
        private System.Nullable<BalanceType> balanceTypeField;
        
        private MoneyPercentChoice financeChargeField;
        
        private MoneyPercentChoice minimumPaymentField;
        
        private CustomerCreditLimit creditLimitField;
        
        private MaximumWriteoff maximumWriteoffField;
        
        private System.Nullable<bool> allowRevaluationField;
        
        private ReceivablesPostResultsTo postResultsToField;
        
        private System.Nullable<OrderFullfillmentShortage> orderFullfillmentShortageDefaultField;
        
        private System.Nullable<bool> includeInDemandPlanningField;
        
        private PaymentCardAccount paymentCardAccountField;
        
        private string bankNameField;
        
        private string bankBranchField;
        
        private LanguageKey userLanguageKeyField;
        
        private string[] taxExemptNumbersField;
        
        private string taxRegistrationNumberField;
        
        private CurrencyKey currencyKeyField;
        
        private RateTypeKey rateTypeKeyField;
        
        private System.Nullable<StatementCycle> statementCycleField;
        
        private HistoryOptions historyOptionsField;
        
        private System.Nullable<bool> sendEmailStatementsField;
        
        private BankAccountKey bankAccountKeyField;
        
        private System.Nullable<ReceivablesCashAccountType> defaultCashAccountTypeField;
        
        private GLAccountNumberKey cashGLAccountKeyField;
        
        private GLAccountNumberKey accountsReceivableGLAccountKeyField;
        
        private GLAccountNumberKey salesGLAccountKeyField;
        
        private GLAccountNumberKey costOfGoodsSoldGLAccountKeyField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private GLAccountNumberKey paymentTermsDiscountTakenGLAccountKeyField;
        
        private GLAccountNumberKey paymentTermsDiscountAvailableGLAccountKeyField;
        
        private GLAccountNumberKey financeChargesGLAccountKeyField;
        
        private GLAccountNumberKey writeoffGLAccountKeyField;
        
        private GLAccountNumberKey salesOrderReturnsGLAccountKeyField;
        
        private GLAccountNumberKey overpaymentWriteoffGLAccountKeyField;
        
        private EmailRecipients statementRecipientsField;
        
        private System.DateTime createdDateField;
        
        private System.DateTime modifiedDateField;
        
        private System.DateTime lastModifiedDateField;
        
        private CustomerKey corporateAccountKeyField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private CustomerAddress[] addressesField;
        
        public CustomerKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOnHold {
            get {
                return this.isOnHoldField;
            }
            set {
                this.isOnHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ShipCompleteOnly {
            get {
                return this.shipCompleteOnlyField;
            }
            set {
                this.shipCompleteOnlyField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Shortname {
            get {
                return this.shortnameField;
            }
            set {
                this.shortnameField = value;
            }
        }
        
        public string StatementName {
            get {
                return this.statementNameField;
            }
            set {
                this.statementNameField = value;
            }
        }
        
        public CustomerClassKey ClassKey {
            get {
                return this.classKeyField;
            }
            set {
                this.classKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        public CustomerAddressKey DefaultAddressKey {
            get {
                return this.defaultAddressKeyField;
            }
            set {
                this.defaultAddressKeyField = value;
            }
        }
        
        public CustomerAddressKey ShipToAddressKey {
            get {
                return this.shipToAddressKeyField;
            }
            set {
                this.shipToAddressKeyField = value;
            }
        }
        
        public CustomerAddressKey BillToAddressKey {
            get {
                return this.billToAddressKeyField;
            }
            set {
                this.billToAddressKeyField = value;
            }
        }
        
        public CustomerAddressKey StatementToAddressKey {
            get {
                return this.statementToAddressKeyField;
            }
            set {
                this.statementToAddressKeyField = value;
            }
        }
        
        public string Comment1 {
            get {
                return this.comment1Field;
            }
            set {
                this.comment1Field = value;
            }
        }
        
        public string Comment2 {
            get {
                return this.comment2Field;
            }
            set {
                this.comment2Field = value;
            }
        }
        
        public Percent TradeDiscountPercent {
            get {
                return this.tradeDiscountPercentField;
            }
            set {
                this.tradeDiscountPercentField = value;
            }
        }
        
        public PaymentTermsKey PaymentTermsKey {
            get {
                return this.paymentTermsKeyField;
            }
            set {
                this.paymentTermsKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DiscountGracePeriod {
            get {
                return this.discountGracePeriodField;
            }
            set {
                this.discountGracePeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DueDateGracePeriod {
            get {
                return this.dueDateGracePeriodField;
            }
            set {
                this.dueDateGracePeriodField = value;
            }
        }
        
        public PriceLevelKey PriceLevelKey {
            get {
                return this.priceLevelKeyField;
            }
            set {
                this.priceLevelKeyField = value;
            }
        }
        
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BalanceType> BalanceType {
            get {
                return this.balanceTypeField;
            }
            set {
                this.balanceTypeField = value;
            }
        }
        
        public MoneyPercentChoice FinanceCharge {
            get {
                return this.financeChargeField;
            }
            set {
                this.financeChargeField = value;
            }
        }
        
        public MoneyPercentChoice MinimumPayment {
            get {
                return this.minimumPaymentField;
            }
            set {
                this.minimumPaymentField = value;
            }
        }
        
        public CustomerCreditLimit CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
            }
        }
        
        public MaximumWriteoff MaximumWriteoff {
            get {
                return this.maximumWriteoffField;
            }
            set {
                this.maximumWriteoffField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowRevaluation {
            get {
                return this.allowRevaluationField;
            }
            set {
                this.allowRevaluationField = value;
            }
        }
        
        public ReceivablesPostResultsTo PostResultsTo {
            get {
                return this.postResultsToField;
            }
            set {
                this.postResultsToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<OrderFullfillmentShortage> OrderFullfillmentShortageDefault {
            get {
                return this.orderFullfillmentShortageDefaultField;
            }
            set {
                this.orderFullfillmentShortageDefaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IncludeInDemandPlanning {
            get {
                return this.includeInDemandPlanningField;
            }
            set {
                this.includeInDemandPlanningField = value;
            }
        }
        
        public PaymentCardAccount PaymentCardAccount {
            get {
                return this.paymentCardAccountField;
            }
            set {
                this.paymentCardAccountField = value;
            }
        }
        
        public string BankName {
            get {
                return this.bankNameField;
            }
            set {
                this.bankNameField = value;
            }
        }
        
        public string BankBranch {
            get {
                return this.bankBranchField;
            }
            set {
                this.bankBranchField = value;
            }
        }
        
        public LanguageKey UserLanguageKey {
            get {
                return this.userLanguageKeyField;
            }
            set {
                this.userLanguageKeyField = value;
            }
        }
        
        public string[] TaxExemptNumbers {
            get {
                return this.taxExemptNumbersField;
            }
            set {
                this.taxExemptNumbersField = value;
            }
        }
        
        public string TaxRegistrationNumber {
            get {
                return this.taxRegistrationNumberField;
            }
            set {
                this.taxRegistrationNumberField = value;
            }
        }
        
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        public RateTypeKey RateTypeKey {
            get {
                return this.rateTypeKeyField;
            }
            set {
                this.rateTypeKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<StatementCycle> StatementCycle {
            get {
                return this.statementCycleField;
            }
            set {
                this.statementCycleField = value;
            }
        }
        
        public HistoryOptions HistoryOptions {
            get {
                return this.historyOptionsField;
            }
            set {
                this.historyOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> SendEmailStatements {
            get {
                return this.sendEmailStatementsField;
            }
            set {
                this.sendEmailStatementsField = value;
            }
        }
        
        public BankAccountKey BankAccountKey {
            get {
                return this.bankAccountKeyField;
            }
            set {
                this.bankAccountKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReceivablesCashAccountType> DefaultCashAccountType {
            get {
                return this.defaultCashAccountTypeField;
            }
            set {
                this.defaultCashAccountTypeField = value;
            }
        }
        
        public GLAccountNumberKey CashGLAccountKey {
            get {
                return this.cashGLAccountKeyField;
            }
            set {
                this.cashGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey AccountsReceivableGLAccountKey {
            get {
                return this.accountsReceivableGLAccountKeyField;
            }
            set {
                this.accountsReceivableGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey SalesGLAccountKey {
            get {
                return this.salesGLAccountKeyField;
            }
            set {
                this.salesGLAccountKeyField = value;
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
        
        public GLAccountNumberKey InventoryGLAccountKey {
            get {
                return this.inventoryGLAccountKeyField;
            }
            set {
                this.inventoryGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey PaymentTermsDiscountTakenGLAccountKey {
            get {
                return this.paymentTermsDiscountTakenGLAccountKeyField;
            }
            set {
                this.paymentTermsDiscountTakenGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey PaymentTermsDiscountAvailableGLAccountKey {
            get {
                return this.paymentTermsDiscountAvailableGLAccountKeyField;
            }
            set {
                this.paymentTermsDiscountAvailableGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey FinanceChargesGLAccountKey {
            get {
                return this.financeChargesGLAccountKeyField;
            }
            set {
                this.financeChargesGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey WriteoffGLAccountKey {
            get {
                return this.writeoffGLAccountKeyField;
            }
            set {
                this.writeoffGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey SalesOrderReturnsGLAccountKey {
            get {
                return this.salesOrderReturnsGLAccountKeyField;
            }
            set {
                this.salesOrderReturnsGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey OverpaymentWriteoffGLAccountKey {
            get {
                return this.overpaymentWriteoffGLAccountKeyField;
            }
            set {
                this.overpaymentWriteoffGLAccountKeyField = value;
            }
        }
        
        public EmailRecipients StatementRecipients {
            get {
                return this.statementRecipientsField;
            }
            set {
                this.statementRecipientsField = value;
            }
        }
        
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        public System.DateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        public System.DateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        public CustomerKey CorporateAccountKey {
            get {
                return this.corporateAccountKeyField;
            }
            set {
                this.corporateAccountKeyField = value;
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
        
        public CustomerAddress[] Addresses {
            get {
                return this.addressesField;
            }
            set {
                this.addressesField = value;
            }
        }
    }
}
