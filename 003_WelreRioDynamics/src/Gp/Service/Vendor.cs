namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Vendor : BusinessObject {
        
        private VendorKey keyField;
        
        private string nameField;
        
        private string shortNameField;
        
        private string checkNameField;
        
        private System.Nullable<bool> isOnHoldField;
        
        private System.Nullable<bool> isActiveField;
        
        private System.Nullable<bool> isOneTimeField;
        
        private VendorClassKey classKeyField;
        
        private VendorAddressKey defaultAddressKeyField;
        
        private VendorAddressKey purchaseAddressKeyField;
        
        private VendorAddressKey remitToAddressKeyField;
        
        private VendorAddressKey shipFromAddressKeyField;
        
        private string vendorAccountNumberField;
        
        private string comment1Field;
        
        private string comment2Field;
        
        private string notesField;
        
        private CurrencyKey currencyKeyField;
        
        private RateTypeKey rateTypeKeyField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        private System.Nullable<int> discountGracePeriodField;
        
        private System.Nullable<int> dueDateGracePeriodField;
        
        private string paymentPriorityField;
        
        private MoneyAmount minimumOrderAmountField;
        
        private Percent tradeDiscountPercentField;
        
        private string taxScheduleField;
        
        private string taxIdentificationNumberField;
        
        private string taxRegistrationNumberField;
        
        private BankAccountKey bankAccountKeyField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private System.Nullable<Tax1099Type> tax1099TypeField;
        
        private System.Nullable<int> tax1099BoxNumberField;
        
        private System.Nullable<FreeOnBoard> freeOnBoardField;
        
        private LanguageKey userLanguageKeyField;
        
        private MoneyPercentChoice minimumPaymentField;
        
        private MaximumInvoice maximumInvoiceField;
        
        private VendorCreditLimit creditLimitField;
        
        private MaximumWriteoff maximumWriteoffField;
        
        private System.Nullable<bool> allowRevaluationField;
        
        private PayablesPostResultsTo postResultsToField;
        
        private HistoryOptions historyOptionsField;
        
        private System.Nullable<PayablesCashAccountType> defaultCashAccountTypeField;
        
        private GLAccountNumberKey cashGLAccountKeyField;
        
        private GLAccountNumberKey accountsPayableGLAccountKeyField;
        
        private GLAccountNumberKey termsDiscountAvailableGLAccountKeyField;
        
        private GLAccountNumberKey termsDiscountTakenGLAccountKeyField;
        
        private GLAccountNumberKey financeChargesGLAccountKeyField;
        
        private GLAccountNumberKey purchasesGLAccountKeyField;
        
        private GLAccountNumberKey tradeDiscountGLAccountKeyField;
        
        private GLAccountNumberKey miscellaneousGLAccountKeyField;
        
        private GLAccountNumberKey freightGLAccountKeyField;
        
        private GLAccountNumberKey taxGLAccountKeyField;
        
        private GLAccountNumberKey writeoffGLAccountKeyField;
        
        private GLAccountNumberKey accruedPurchasesGLAccountKeyField;
        
        private GLAccountNumberKey purchasePriceVarianceGLAccountKeyField;
        
        private System.DateTime createdDateField;
        
        private System.DateTime modifiedDateField;
        
        private ProjectAccountingOptions projectAccountingOptionsField;
        
        private VendorAddress[] addressesField;
        
        private System.Nullable<WorkflowPriority> workflowPriorityField;
        
        private Workflow[] workflowsField;

        private string languageField;

        /// <remarks/>
        public VendorKey Key {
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
        public string ShortName {
            get {
                return this.shortNameField;
            }
            set {
                this.shortNameField = value;
            }
        }
        
        /// <remarks/>
        public string CheckName {
            get {
                return this.checkNameField;
            }
            set {
                this.checkNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOnHold {
            get {
                return this.isOnHoldField;
            }
            set {
                this.isOnHoldField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOneTime {
            get {
                return this.isOneTimeField;
            }
            set {
                this.isOneTimeField = value;
            }
        }
        
        /// <remarks/>
        public VendorClassKey ClassKey {
            get {
                return this.classKeyField;
            }
            set {
                this.classKeyField = value;
            }
        }
        
        /// <remarks/>
        public VendorAddressKey DefaultAddressKey {
            get {
                return this.defaultAddressKeyField;
            }
            set {
                this.defaultAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public VendorAddressKey PurchaseAddressKey {
            get {
                return this.purchaseAddressKeyField;
            }
            set {
                this.purchaseAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public VendorAddressKey RemitToAddressKey {
            get {
                return this.remitToAddressKeyField;
            }
            set {
                this.remitToAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public VendorAddressKey ShipFromAddressKey {
            get {
                return this.shipFromAddressKeyField;
            }
            set {
                this.shipFromAddressKeyField = value;
            }
        }
        
        /// <remarks/>
        public string VendorAccountNumber {
            get {
                return this.vendorAccountNumberField;
            }
            set {
                this.vendorAccountNumberField = value;
            }
        }
        
        /// <remarks/>
        public string Comment1 {
            get {
                return this.comment1Field;
            }
            set {
                this.comment1Field = value;
            }
        }
        
        /// <remarks/>
        public string Comment2 {
            get {
                return this.comment2Field;
            }
            set {
                this.comment2Field = value;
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
        public CurrencyKey CurrencyKey {
            get {
                return this.currencyKeyField;
            }
            set {
                this.currencyKeyField = value;
            }
        }
        
        /// <remarks/>
        public RateTypeKey RateTypeKey {
            get {
                return this.rateTypeKeyField;
            }
            set {
                this.rateTypeKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DiscountGracePeriod {
            get {
                return this.discountGracePeriodField;
            }
            set {
                this.discountGracePeriodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DueDateGracePeriod {
            get {
                return this.dueDateGracePeriodField;
            }
            set {
                this.dueDateGracePeriodField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentPriority {
            get {
                return this.paymentPriorityField;
            }
            set {
                this.paymentPriorityField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MinimumOrderAmount {
            get {
                return this.minimumOrderAmountField;
            }
            set {
                this.minimumOrderAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent TradeDiscountPercent {
            get {
                return this.tradeDiscountPercentField;
            }
            set {
                this.tradeDiscountPercentField = value;
            }
        }
        
        /// <remarks/>
        public string TaxSchedule {
            get {
                return this.taxScheduleField;
            }
            set {
                this.taxScheduleField = value;
            }
        }
        
        /// <remarks/>
        public string TaxIdentificationNumber {
            get {
                return this.taxIdentificationNumberField;
            }
            set {
                this.taxIdentificationNumberField = value;
            }
        }
        
        /// <remarks/>
        public string TaxRegistrationNumber {
            get {
                return this.taxRegistrationNumberField;
            }
            set {
                this.taxRegistrationNumberField = value;
            }
        }
        
        /// <remarks/>
        public BankAccountKey BankAccountKey {
            get {
                return this.bankAccountKeyField;
            }
            set {
                this.bankAccountKeyField = value;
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
        public System.Nullable<Tax1099Type> Tax1099Type {
            get {
                return this.tax1099TypeField;
            }
            set {
                this.tax1099TypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Tax1099BoxNumber {
            get {
                return this.tax1099BoxNumberField;
            }
            set {
                this.tax1099BoxNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<FreeOnBoard> FreeOnBoard {
            get {
                return this.freeOnBoardField;
            }
            set {
                this.freeOnBoardField = value;
            }
        }
        
        /// <remarks/>
        public LanguageKey UserLanguageKey {
            get {
                return this.userLanguageKeyField;
            }
            set {
                this.userLanguageKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyPercentChoice MinimumPayment {
            get {
                return this.minimumPaymentField;
            }
            set {
                this.minimumPaymentField = value;
            }
        }
        
        /// <remarks/>
        public MaximumInvoice MaximumInvoice {
            get {
                return this.maximumInvoiceField;
            }
            set {
                this.maximumInvoiceField = value;
            }
        }
        
        /// <remarks/>
        public VendorCreditLimit CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
            }
        }
        
        /// <remarks/>
        public MaximumWriteoff MaximumWriteoff {
            get {
                return this.maximumWriteoffField;
            }
            set {
                this.maximumWriteoffField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowRevaluation {
            get {
                return this.allowRevaluationField;
            }
            set {
                this.allowRevaluationField = value;
            }
        }
        
        /// <remarks/>
        public PayablesPostResultsTo PostResultsTo {
            get {
                return this.postResultsToField;
            }
            set {
                this.postResultsToField = value;
            }
        }
        
        /// <remarks/>
        public HistoryOptions HistoryOptions {
            get {
                return this.historyOptionsField;
            }
            set {
                this.historyOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PayablesCashAccountType> DefaultCashAccountType {
            get {
                return this.defaultCashAccountTypeField;
            }
            set {
                this.defaultCashAccountTypeField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey CashGLAccountKey {
            get {
                return this.cashGLAccountKeyField;
            }
            set {
                this.cashGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey AccountsPayableGLAccountKey {
            get {
                return this.accountsPayableGLAccountKeyField;
            }
            set {
                this.accountsPayableGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey TermsDiscountAvailableGLAccountKey {
            get {
                return this.termsDiscountAvailableGLAccountKeyField;
            }
            set {
                this.termsDiscountAvailableGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey TermsDiscountTakenGLAccountKey {
            get {
                return this.termsDiscountTakenGLAccountKeyField;
            }
            set {
                this.termsDiscountTakenGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey FinanceChargesGLAccountKey {
            get {
                return this.financeChargesGLAccountKeyField;
            }
            set {
                this.financeChargesGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey PurchasesGLAccountKey {
            get {
                return this.purchasesGLAccountKeyField;
            }
            set {
                this.purchasesGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey TradeDiscountGLAccountKey {
            get {
                return this.tradeDiscountGLAccountKeyField;
            }
            set {
                this.tradeDiscountGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey MiscellaneousGLAccountKey {
            get {
                return this.miscellaneousGLAccountKeyField;
            }
            set {
                this.miscellaneousGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey FreightGLAccountKey {
            get {
                return this.freightGLAccountKeyField;
            }
            set {
                this.freightGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey TaxGLAccountKey {
            get {
                return this.taxGLAccountKeyField;
            }
            set {
                this.taxGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey WriteoffGLAccountKey {
            get {
                return this.writeoffGLAccountKeyField;
            }
            set {
                this.writeoffGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey AccruedPurchasesGLAccountKey {
            get {
                return this.accruedPurchasesGLAccountKeyField;
            }
            set {
                this.accruedPurchasesGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey PurchasePriceVarianceGLAccountKey {
            get {
                return this.purchasePriceVarianceGLAccountKeyField;
            }
            set {
                this.purchasePriceVarianceGLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public ProjectAccountingOptions ProjectAccountingOptions {
            get {
                return this.projectAccountingOptionsField;
            }
            set {
                this.projectAccountingOptionsField = value;
            }
        }
        
        /// <remarks/>
        public VendorAddress[] Addresses {
            get {
                return this.addressesField;
            }
            set {
                this.addressesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<WorkflowPriority> WorkflowPriority {
            get {
                return this.workflowPriorityField;
            }
            set {
                this.workflowPriorityField = value;
            }
        }
        
        /// <remarks/>
        public Workflow[] Workflows {
            get {
                return this.workflowsField;
            }
            set {
                this.workflowsField = value;
            }
        }

        /// <remarks/>
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
    }
}
