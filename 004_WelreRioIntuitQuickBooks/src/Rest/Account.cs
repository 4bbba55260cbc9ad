  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MasterAccount))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Account : IntuitEntity {
        
        private string nameField;
        
        private bool subAccountField;
        
        private bool subAccountFieldSpecified;
        
        private ReferenceType parentRefField;
        
        private string descriptionField;
        
        private string fullyQualifiedNameField;
        
        private string accountAliasField;
        
        private string txnLocationTypeField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private AccountClassificationEnum classificationField;
        
        private bool classificationFieldSpecified;
        
        private AccountTypeEnum accountTypeField;
        
        private bool accountTypeFieldSpecified;
        
        private string accountSubTypeField;
        
        private string acctNumField;
        
        private string acctNumExtnField;
        
        private string bankNumField;
        
        private decimal openingBalanceField;
        
        private bool openingBalanceFieldSpecified;
        
        private System.DateTime openingBalanceDateField;
        
        private bool openingBalanceDateFieldSpecified;
        
        private decimal currentBalanceField;
        
        private bool currentBalanceFieldSpecified;
        
        private decimal currentBalanceWithSubAccountsField;
        
        private bool currentBalanceWithSubAccountsFieldSpecified;
        
        private ReferenceType currencyRefField;
        
        private bool taxAccountField;
        
        private bool taxAccountFieldSpecified;
        
        private ReferenceType taxCodeRefField;
        
        private bool onlineBankingEnabledField;
        
        private bool onlineBankingEnabledFieldSpecified;
        
        private string fINameField;
        
        private ReferenceType journalCodeRefField;
        
        private IntuitAnyType accountExField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool SubAccount {
            get {
                return this.subAccountField;
            }
            set {
                this.subAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubAccountSpecified {
            get {
                return this.subAccountFieldSpecified;
            }
            set {
                this.subAccountFieldSpecified = value;
            }
        }
        
        public ReferenceType ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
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
        
        public string FullyQualifiedName {
            get {
                return this.fullyQualifiedNameField;
            }
            set {
                this.fullyQualifiedNameField = value;
            }
        }
        
        public string AccountAlias {
            get {
                return this.accountAliasField;
            }
            set {
                this.accountAliasField = value;
            }
        }
        
        public string TxnLocationType {
            get {
                return this.txnLocationTypeField;
            }
            set {
                this.txnLocationTypeField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified {
            get {
                return this.activeFieldSpecified;
            }
            set {
                this.activeFieldSpecified = value;
            }
        }
        
        public AccountClassificationEnum Classification {
            get {
                return this.classificationField;
            }
            set {
                this.classificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClassificationSpecified {
            get {
                return this.classificationFieldSpecified;
            }
            set {
                this.classificationFieldSpecified = value;
            }
        }
        
        public AccountTypeEnum AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountTypeSpecified {
            get {
                return this.accountTypeFieldSpecified;
            }
            set {
                this.accountTypeFieldSpecified = value;
            }
        }
        
        public string AccountSubType {
            get {
                return this.accountSubTypeField;
            }
            set {
                this.accountSubTypeField = value;
            }
        }
        
        public string AcctNum {
            get {
                return this.acctNumField;
            }
            set {
                this.acctNumField = value;
            }
        }
        
        public string AcctNumExtn {
            get {
                return this.acctNumExtnField;
            }
            set {
                this.acctNumExtnField = value;
            }
        }
        
        public string BankNum {
            get {
                return this.bankNumField;
            }
            set {
                this.bankNumField = value;
            }
        }
        
        public decimal OpeningBalance {
            get {
                return this.openingBalanceField;
            }
            set {
                this.openingBalanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpeningBalanceSpecified {
            get {
                return this.openingBalanceFieldSpecified;
            }
            set {
                this.openingBalanceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime OpeningBalanceDate {
            get {
                return this.openingBalanceDateField;
            }
            set {
                this.openingBalanceDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpeningBalanceDateSpecified {
            get {
                return this.openingBalanceDateFieldSpecified;
            }
            set {
                this.openingBalanceDateFieldSpecified = value;
            }
        }
        
        public decimal CurrentBalance {
            get {
                return this.currentBalanceField;
            }
            set {
                this.currentBalanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentBalanceSpecified {
            get {
                return this.currentBalanceFieldSpecified;
            }
            set {
                this.currentBalanceFieldSpecified = value;
            }
        }
        
        public decimal CurrentBalanceWithSubAccounts {
            get {
                return this.currentBalanceWithSubAccountsField;
            }
            set {
                this.currentBalanceWithSubAccountsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentBalanceWithSubAccountsSpecified {
            get {
                return this.currentBalanceWithSubAccountsFieldSpecified;
            }
            set {
                this.currentBalanceWithSubAccountsFieldSpecified = value;
            }
        }
        
        public ReferenceType CurrencyRef {
            get {
                return this.currencyRefField;
            }
            set {
                this.currencyRefField = value;
            }
        }
        
        public bool TaxAccount {
            get {
                return this.taxAccountField;
            }
            set {
                this.taxAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxAccountSpecified {
            get {
                return this.taxAccountFieldSpecified;
            }
            set {
                this.taxAccountFieldSpecified = value;
            }
        }
        
        public ReferenceType TaxCodeRef {
            get {
                return this.taxCodeRefField;
            }
            set {
                this.taxCodeRefField = value;
            }
        }
        
        public bool OnlineBankingEnabled {
            get {
                return this.onlineBankingEnabledField;
            }
            set {
                this.onlineBankingEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnlineBankingEnabledSpecified {
            get {
                return this.onlineBankingEnabledFieldSpecified;
            }
            set {
                this.onlineBankingEnabledFieldSpecified = value;
            }
        }
        
        public string FIName {
            get {
                return this.fINameField;
            }
            set {
                this.fINameField = value;
            }
        }
        
        public ReferenceType JournalCodeRef {
            get {
                return this.journalCodeRefField;
            }
            set {
                this.journalCodeRefField = value;
            }
        }
        
        public IntuitAnyType AccountEx {
            get {
                return this.accountExField;
            }
            set {
                this.accountExField = value;
            }
        }
    }
}
