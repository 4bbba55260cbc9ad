namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class InternetAddresses {
        
        private string messengerAddressField;
        
        private string emailToAddressField;
        
        private string emailCcAddressField;
        
        private string emailBccAddressField;
        
        private string internetField1Field;
        
        private string internetField2Field;
        
        private string internetField3Field;
        
        private string internetField4Field;
        
        private string internetField5Field;
        
        private string internetField6Field;
        
        private string internetField7Field;
        
        private string internetField8Field;
        
        private string additionalInformationField;

        /// <remarks/>
        public string MessengerAddress {
            get {
                return this.messengerAddressField;
            }
            set {
                this.messengerAddressField = value;
            }
        }
        
        /// <remarks/>
        public string EmailToAddress {
            get {
                return this.emailToAddressField;
            }
            set {
                this.emailToAddressField = value;
            }
        }
        
        /// <remarks/>
        public string EmailCcAddress {
            get {
                return this.emailCcAddressField;
            }
            set {
                this.emailCcAddressField = value;
            }
        }
        
        /// <remarks/>
        public string EmailBccAddress {
            get {
                return this.emailBccAddressField;
            }
            set {
                this.emailBccAddressField = value;
            }
        }
        
        /// <remarks/>
        public string InternetField1 {
            get {
                return this.internetField1Field;
            }
            set {
                this.internetField1Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField2 {
            get {
                return this.internetField2Field;
            }
            set {
                this.internetField2Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField3 {
            get {
                return this.internetField3Field;
            }
            set {
                this.internetField3Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField4 {
            get {
                return this.internetField4Field;
            }
            set {
                this.internetField4Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField5 {
            get {
                return this.internetField5Field;
            }
            set {
                this.internetField5Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField6 {
            get {
                return this.internetField6Field;
            }
            set {
                this.internetField6Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField7 {
            get {
                return this.internetField7Field;
            }
            set {
                this.internetField7Field = value;
            }
        }
        
        /// <remarks/>
        public string InternetField8 {
            get {
                return this.internetField8Field;
            }
            set {
                this.internetField8Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalInformation {
            get {
                return this.additionalInformationField;
            }
            set {
                this.additionalInformationField = value;
            }
        }
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/2006/01")]
    public partial class Extension {
        
        private System.Xml.XmlElement docExtensionField;
        
        private string extensionIdField;

        /// <remarks/>
        public System.Xml.XmlElement DocExtension {
            get {
                return this.docExtensionField;
            }
            set {
                this.docExtensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ExtensionId {
            get {
                return this.extensionIdField;
            }
            set {
                this.extensionIdField = value;
            }
        }
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class CashReceipt : BusinessObject {
        
        private CustomerKey customerKeyField;
        
        private CustomerKey corporateAccountKeyField;
        
        private ReceivablesDocumentKey keyField;
        
        private string checkCardNumberField;
        
        private PaymentCardTypeKey paymentCardTypeKeyField;
        
        private BatchKey batchKeyField;
        
        private string auditTrailCodeField;
        
        private CashReceiptType? typeField;
        
        private BankAccountKey bankAccountKeyField;
        
        private System.Nullable<System.DateTime> dateField;
        
        private System.Nullable<System.DateTime> postedDateField;
        
        private string postedByField;
        
        private System.Nullable<System.DateTime> generalLedgerPostingDateField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private string modifiedByField;
        
        private MoneyAmount amountField;
        
        private string descriptionField;
        
        private CurrencyKey currencyKeyField;
        
        private System.Nullable<decimal> exchangeRateField;
        
        private System.Nullable<System.DateTime> exchangeDateField;
        
        private System.Nullable<bool> isVoidedField;
        
        private System.Nullable<System.DateTime> voidDateField;
        
        private CashReceiptDistribution[] distributionsField;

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
        public CustomerKey CorporateAccountKey {
            get {
                return this.corporateAccountKeyField;
            }
            set {
                this.corporateAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public ReceivablesDocumentKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string CheckCardNumber {
            get {
                return this.checkCardNumberField;
            }
            set {
                this.checkCardNumberField = value;
            }
        }
        
        /// <remarks/>
        public PaymentCardTypeKey PaymentCardTypeKey {
            get {
                return this.paymentCardTypeKeyField;
            }
            set {
                this.paymentCardTypeKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CashReceiptType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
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
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVoided {
            get {
                return this.isVoidedField;
            }
            set {
                this.isVoidedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> VoidDate {
            get {
                return this.voidDateField;
            }
            set {
                this.voidDateField = value;
            }
        }
        
        /// <remarks/>
        public CashReceiptDistribution[] Distributions {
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CashReceiptDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDistribution))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationDistribution))]
    public abstract partial class Distribution : BusinessObject {
        
        private DistributionTypeKey distributionTypeKeyField;
        
        private string referenceField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private Amount debitAmountField;
        
        private Amount creditAmountField;

        /// <remarks/>
        public DistributionTypeKey DistributionTypeKey {
            get {
                return this.distributionTypeKeyField;
            }
            set {
                this.distributionTypeKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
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
        
        /// <remarks/>
        public Amount DebitAmount {
            get {
                return this.debitAmountField;
            }
            set {
                this.debitAmountField = value;
            }
        }
        
        /// <remarks/>
        public Amount CreditAmount {
            get {
                return this.creditAmountField;
            }
            set {
                this.creditAmountField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class CashReceiptDistribution : Distribution {
        
        private ReceivablesDistributionKey keyField;

        /// <remarks/>
        public ReceivablesDistributionKey Key {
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
    public partial class ReceivablesDistribution : Distribution {
        
        private ReceivablesDistributionKey keyField;
        
        private System.Nullable<bool> isPostedField;

        /// <remarks/>
        public ReceivablesDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesDistribution : Distribution {
        
        private SalesDistributionKey keyField;
        
        private System.Nullable<bool> isPostedField;

        /// <remarks/>
        public SalesDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PayablesDistribution : Distribution {
        
        private PayablesDistributionKey keyField;
        
        private CompanyKey companyKeyField;
        
        private System.Nullable<System.DateTime> postingDateField;
        
        private System.Nullable<bool> isPostedField;

        /// <remarks/>
        public PayablesDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public CompanyKey CompanyKey {
            get {
                return this.companyKeyField;
            }
            set {
                this.companyKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PostingDate {
            get {
                return this.postingDateField;
            }
            set {
                this.postingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceDistribution : Distribution {
        
        private ServiceLineKey keyField;
        
        private System.Nullable<bool> isPostedField;
        
        private System.Nullable<System.DateTime> postedDateField;

        /// <remarks/>
        public ServiceLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ReturnMaterialAuthorizationDistribution : Distribution {
        
        private ServiceLineDetailKey keyField;
        
        private System.Nullable<bool> isPostedField;
        
        private System.Nullable<System.DateTime> postedDateField;

        /// <remarks/>
        public ServiceLineDetailKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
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
    }
}
