#pragma warning disable 1591

namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Budget : IntuitEntity {
        
        private string nameField;
        
        private System.DateTime startDateField;
        
        private bool startDateFieldSpecified;
        
        private System.DateTime endDateField;
        
        private bool endDateFieldSpecified;
        
        private BudgetTypeEnum budgetTypeField;
        
        private bool budgetTypeFieldSpecified;
        
        private BudgetEntryTypeEnum budgetEntryTypeField;
        
        private bool budgetEntryTypeFieldSpecified;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private BudgetDetail[] budgetDetailField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartDateSpecified {
            get {
                return this.startDateFieldSpecified;
            }
            set {
                this.startDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndDateSpecified {
            get {
                return this.endDateFieldSpecified;
            }
            set {
                this.endDateFieldSpecified = value;
            }
        }
        
        public BudgetTypeEnum BudgetType {
            get {
                return this.budgetTypeField;
            }
            set {
                this.budgetTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BudgetTypeSpecified {
            get {
                return this.budgetTypeFieldSpecified;
            }
            set {
                this.budgetTypeFieldSpecified = value;
            }
        }
        
        public BudgetEntryTypeEnum BudgetEntryType {
            get {
                return this.budgetEntryTypeField;
            }
            set {
                this.budgetEntryTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BudgetEntryTypeSpecified {
            get {
                return this.budgetEntryTypeFieldSpecified;
            }
            set {
                this.budgetEntryTypeFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("BudgetDetail")]
        public BudgetDetail[] BudgetDetail {
            get {
                return this.budgetDetailField;
            }
            set {
                this.budgetDetailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class BudgetDetail {
        
        private System.DateTime budgetDateField;
        
        private bool budgetDateFieldSpecified;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private ReferenceType accountRefField;
        
        private ReferenceType customerRefField;
        
        private ReferenceType classRefField;
        
        private ReferenceType departmentRefField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime BudgetDate {
            get {
                return this.budgetDateField;
            }
            set {
                this.budgetDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BudgetDateSpecified {
            get {
                return this.budgetDateFieldSpecified;
            }
            set {
                this.budgetDateFieldSpecified = value;
            }
        }
        
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        public ReferenceType AccountRef {
            get {
                return this.accountRefField;
            }
            set {
                this.accountRefField = value;
            }
        }
        
        public ReferenceType CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public ReferenceType ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        public ReferenceType DepartmentRef {
            get {
                return this.departmentRefField;
            }
            set {
                this.departmentRefField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class ChargeCredit : Transaction {
        
        private bool creditField;
        
        private bool creditFieldSpecified;
        
        private ReferenceType customerRefField;
        
        private ReferenceType remitToRefField;
        
        private ReferenceType aRAccountRefField;
        
        private ReferenceType classRefField;
        
        private System.DateTime dueDateField;
        
        private bool dueDateFieldSpecified;
        
        private System.DateTime billedDateField;
        
        private bool billedDateFieldSpecified;
        
        private decimal totalAmtField;
        
        private bool totalAmtFieldSpecified;
        
        private IntuitAnyType chargeCreditExField;
        
        public bool Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }
        
        public ReferenceType CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public ReferenceType RemitToRef {
            get {
                return this.remitToRefField;
            }
            set {
                this.remitToRefField = value;
            }
        }
        
        public ReferenceType ARAccountRef {
            get {
                return this.aRAccountRefField;
            }
            set {
                this.aRAccountRefField = value;
            }
        }
        
        public ReferenceType ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DueDate {
            get {
                return this.dueDateField;
            }
            set {
                this.dueDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDateSpecified {
            get {
                return this.dueDateFieldSpecified;
            }
            set {
                this.dueDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime BilledDate {
            get {
                return this.billedDateField;
            }
            set {
                this.billedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BilledDateSpecified {
            get {
                return this.billedDateFieldSpecified;
            }
            set {
                this.billedDateFieldSpecified = value;
            }
        }
        
        public decimal TotalAmt {
            get {
                return this.totalAmtField;
            }
            set {
                this.totalAmtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmtSpecified {
            get {
                return this.totalAmtFieldSpecified;
            }
            set {
                this.totalAmtFieldSpecified = value;
            }
        }
        
        public IntuitAnyType ChargeCreditEx {
            get {
                return this.chargeCreditExField;
            }
            set {
                this.chargeCreditExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Class : IntuitEntity {
        
        private string nameField;
        
        private bool subClassField;
        
        private bool subClassFieldSpecified;
        
        private ReferenceType parentRefField;
        
        private string fullyQualifiedNameField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private IntuitAnyType classExField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool SubClass {
            get {
                return this.subClassField;
            }
            set {
                this.subClassField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubClassSpecified {
            get {
                return this.subClassFieldSpecified;
            }
            set {
                this.subClassFieldSpecified = value;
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
        
        public string FullyQualifiedName {
            get {
                return this.fullyQualifiedNameField;
            }
            set {
                this.fullyQualifiedNameField = value;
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
        
        public IntuitAnyType ClassEx {
            get {
                return this.classExField;
            }
            set {
                this.classExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Company : IntuitEntity {
        
        private string companyNameField;
        
        private string legalNameField;
        
        private PhysicalAddress companyAddrField;
        
        private PhysicalAddress customerCommunicationAddrField;
        
        private PhysicalAddress legalAddrField;
        
        private EmailAddress companyEmailAddrField;
        
        private EmailAddress customerCommunicationEmailAddrField;
        
        private WebSiteAddress companyURLField;
        
        private TelephoneNumber primaryPhoneField;
        
        private ContactInfo[] otherContactInfoField;
        
        private string companyFileNameField;
        
        private string flavorStratumField;
        
        private bool sampleFileField;
        
        private bool sampleFileFieldSpecified;
        
        private string companyUserIdField;
        
        private string companyUserAdminEmailField;
        
        private System.DateTime companyStartDateField;
        
        private bool companyStartDateFieldSpecified;
        
        private string employerIdField;
        
        private MonthEnum fiscalYearStartMonthField;
        
        private bool fiscalYearStartMonthFieldSpecified;
        
        private MonthEnum taxYearStartMonthField;
        
        private bool taxYearStartMonthFieldSpecified;
        
        private string qBVersionField;
        
        private string countryField;
        
        private PhysicalAddress shipAddrField;
        
        private PhysicalAddress[] otherAddrField;
        
        private TelephoneNumber mobileField;
        
        private TelephoneNumber faxField;
        
        private EmailAddress emailField;
        
        private WebSiteAddress webSiteField;
        
        private System.DateTime lastImportedTimeField;
        
        private bool lastImportedTimeFieldSpecified;
        
        private string supportedLanguagesField;
        
        private string defaultTimeZoneField;
        
        private bool multiByteCharsSupportedField;
        
        private bool multiByteCharsSupportedFieldSpecified;
        
        private NameValue[] nameValueField;
        
        private IntuitAnyType companyInfoExField;
        
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
            }
        }
        
        public string LegalName {
            get {
                return this.legalNameField;
            }
            set {
                this.legalNameField = value;
            }
        }
        
        public PhysicalAddress CompanyAddr {
            get {
                return this.companyAddrField;
            }
            set {
                this.companyAddrField = value;
            }
        }
        
        public PhysicalAddress CustomerCommunicationAddr {
            get {
                return this.customerCommunicationAddrField;
            }
            set {
                this.customerCommunicationAddrField = value;
            }
        }
        
        public PhysicalAddress LegalAddr {
            get {
                return this.legalAddrField;
            }
            set {
                this.legalAddrField = value;
            }
        }
        
        public EmailAddress CompanyEmailAddr {
            get {
                return this.companyEmailAddrField;
            }
            set {
                this.companyEmailAddrField = value;
            }
        }
        
        public EmailAddress CustomerCommunicationEmailAddr {
            get {
                return this.customerCommunicationEmailAddrField;
            }
            set {
                this.customerCommunicationEmailAddrField = value;
            }
        }
        
        public WebSiteAddress CompanyURL {
            get {
                return this.companyURLField;
            }
            set {
                this.companyURLField = value;
            }
        }
        
        public TelephoneNumber PrimaryPhone {
            get {
                return this.primaryPhoneField;
            }
            set {
                this.primaryPhoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OtherContactInfo")]
        public ContactInfo[] OtherContactInfo {
            get {
                return this.otherContactInfoField;
            }
            set {
                this.otherContactInfoField = value;
            }
        }
        
        public string CompanyFileName {
            get {
                return this.companyFileNameField;
            }
            set {
                this.companyFileNameField = value;
            }
        }
        
        public string FlavorStratum {
            get {
                return this.flavorStratumField;
            }
            set {
                this.flavorStratumField = value;
            }
        }
        
        public bool SampleFile {
            get {
                return this.sampleFileField;
            }
            set {
                this.sampleFileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SampleFileSpecified {
            get {
                return this.sampleFileFieldSpecified;
            }
            set {
                this.sampleFileFieldSpecified = value;
            }
        }
        
        public string CompanyUserId {
            get {
                return this.companyUserIdField;
            }
            set {
                this.companyUserIdField = value;
            }
        }
        
        public string CompanyUserAdminEmail {
            get {
                return this.companyUserAdminEmailField;
            }
            set {
                this.companyUserAdminEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime CompanyStartDate {
            get {
                return this.companyStartDateField;
            }
            set {
                this.companyStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanyStartDateSpecified {
            get {
                return this.companyStartDateFieldSpecified;
            }
            set {
                this.companyStartDateFieldSpecified = value;
            }
        }
        
        public string EmployerId {
            get {
                return this.employerIdField;
            }
            set {
                this.employerIdField = value;
            }
        }
        
        public MonthEnum FiscalYearStartMonth {
            get {
                return this.fiscalYearStartMonthField;
            }
            set {
                this.fiscalYearStartMonthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FiscalYearStartMonthSpecified {
            get {
                return this.fiscalYearStartMonthFieldSpecified;
            }
            set {
                this.fiscalYearStartMonthFieldSpecified = value;
            }
        }
        
        public MonthEnum TaxYearStartMonth {
            get {
                return this.taxYearStartMonthField;
            }
            set {
                this.taxYearStartMonthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxYearStartMonthSpecified {
            get {
                return this.taxYearStartMonthFieldSpecified;
            }
            set {
                this.taxYearStartMonthFieldSpecified = value;
            }
        }
        
        public string QBVersion {
            get {
                return this.qBVersionField;
            }
            set {
                this.qBVersionField = value;
            }
        }
        
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public PhysicalAddress ShipAddr {
            get {
                return this.shipAddrField;
            }
            set {
                this.shipAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OtherAddr")]
        public PhysicalAddress[] OtherAddr {
            get {
                return this.otherAddrField;
            }
            set {
                this.otherAddrField = value;
            }
        }
        
        public TelephoneNumber Mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }
        
        public TelephoneNumber Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public EmailAddress Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public WebSiteAddress WebSite {
            get {
                return this.webSiteField;
            }
            set {
                this.webSiteField = value;
            }
        }
        
        public System.DateTime LastImportedTime {
            get {
                return this.lastImportedTimeField;
            }
            set {
                this.lastImportedTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastImportedTimeSpecified {
            get {
                return this.lastImportedTimeFieldSpecified;
            }
            set {
                this.lastImportedTimeFieldSpecified = value;
            }
        }
        
        public string SupportedLanguages {
            get {
                return this.supportedLanguagesField;
            }
            set {
                this.supportedLanguagesField = value;
            }
        }
        
        public string DefaultTimeZone {
            get {
                return this.defaultTimeZoneField;
            }
            set {
                this.defaultTimeZoneField = value;
            }
        }
        
        public bool MultiByteCharsSupported {
            get {
                return this.multiByteCharsSupportedField;
            }
            set {
                this.multiByteCharsSupportedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultiByteCharsSupportedSpecified {
            get {
                return this.multiByteCharsSupportedFieldSpecified;
            }
            set {
                this.multiByteCharsSupportedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("NameValue")]
        public NameValue[] NameValue {
            get {
                return this.nameValueField;
            }
            set {
                this.nameValueField = value;
            }
        }
        
        public IntuitAnyType CompanyInfoEx {
            get {
                return this.companyInfoExField;
            }
            set {
                this.companyInfoExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class CompanyCurrency : IntuitEntity {
        
        private string codeField;
        
        private string nameField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private IntuitAnyType companyCurrencyExField;
        
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
        
        public IntuitAnyType CompanyCurrencyEx {
            get {
                return this.companyCurrencyExField;
            }
            set {
                this.companyCurrencyExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class CompanyInfo : IntuitEntity {
        
        private string companyNameField;
        
        private string legalNameField;
        
        private PhysicalAddress companyAddrField;
        
        private PhysicalAddress customerCommunicationAddrField;
        
        private PhysicalAddress legalAddrField;
        
        private EmailAddress companyEmailAddrField;
        
        private EmailAddress customerCommunicationEmailAddrField;
        
        private WebSiteAddress companyURLField;
        
        private TelephoneNumber primaryPhoneField;
        
        private ContactInfo[] otherContactInfoField;
        
        private string companyFileNameField;
        
        private string flavorStratumField;
        
        private bool sampleFileField;
        
        private bool sampleFileFieldSpecified;
        
        private string companyUserIdField;
        
        private string companyUserAdminEmailField;
        
        private System.DateTime companyStartDateField;
        
        private bool companyStartDateFieldSpecified;
        
        private string employerIdField;
        
        private MonthEnum fiscalYearStartMonthField;
        
        private bool fiscalYearStartMonthFieldSpecified;
        
        private MonthEnum taxYearStartMonthField;
        
        private bool taxYearStartMonthFieldSpecified;
        
        private string qBVersionField;
        
        private string countryField;
        
        private PhysicalAddress shipAddrField;
        
        private PhysicalAddress[] otherAddrField;
        
        private TelephoneNumber mobileField;
        
        private TelephoneNumber faxField;
        
        private EmailAddress emailField;
        
        private WebSiteAddress webAddrField;
        
        private System.DateTime lastImportedTimeField;
        
        private bool lastImportedTimeFieldSpecified;
        
        private System.DateTime lastSyncTimeField;
        
        private bool lastSyncTimeFieldSpecified;
        
        private string supportedLanguagesField;
        
        private string defaultTimeZoneField;
        
        private bool multiByteCharsSupportedField;
        
        private bool multiByteCharsSupportedFieldSpecified;
        
        private NameValue[] nameValueField;
        
        private FifoCalculationStatus fifoCalculationStatusField;
        
        private bool fifoCalculationStatusFieldSpecified;
        
        private IntuitAnyType companyInfoExField;
        
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
            }
        }
        
        public string LegalName {
            get {
                return this.legalNameField;
            }
            set {
                this.legalNameField = value;
            }
        }
        
        public PhysicalAddress CompanyAddr {
            get {
                return this.companyAddrField;
            }
            set {
                this.companyAddrField = value;
            }
        }
        
        public PhysicalAddress CustomerCommunicationAddr {
            get {
                return this.customerCommunicationAddrField;
            }
            set {
                this.customerCommunicationAddrField = value;
            }
        }
        
        public PhysicalAddress LegalAddr {
            get {
                return this.legalAddrField;
            }
            set {
                this.legalAddrField = value;
            }
        }
        
        public EmailAddress CompanyEmailAddr {
            get {
                return this.companyEmailAddrField;
            }
            set {
                this.companyEmailAddrField = value;
            }
        }
        
        public EmailAddress CustomerCommunicationEmailAddr {
            get {
                return this.customerCommunicationEmailAddrField;
            }
            set {
                this.customerCommunicationEmailAddrField = value;
            }
        }
        
        public WebSiteAddress CompanyURL {
            get {
                return this.companyURLField;
            }
            set {
                this.companyURLField = value;
            }
        }
        
        public TelephoneNumber PrimaryPhone {
            get {
                return this.primaryPhoneField;
            }
            set {
                this.primaryPhoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OtherContactInfo")]
        public ContactInfo[] OtherContactInfo {
            get {
                return this.otherContactInfoField;
            }
            set {
                this.otherContactInfoField = value;
            }
        }
        
        public string CompanyFileName {
            get {
                return this.companyFileNameField;
            }
            set {
                this.companyFileNameField = value;
            }
        }
        
        public string FlavorStratum {
            get {
                return this.flavorStratumField;
            }
            set {
                this.flavorStratumField = value;
            }
        }
        
        public bool SampleFile {
            get {
                return this.sampleFileField;
            }
            set {
                this.sampleFileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SampleFileSpecified {
            get {
                return this.sampleFileFieldSpecified;
            }
            set {
                this.sampleFileFieldSpecified = value;
            }
        }
        
        public string CompanyUserId {
            get {
                return this.companyUserIdField;
            }
            set {
                this.companyUserIdField = value;
            }
        }
        
        public string CompanyUserAdminEmail {
            get {
                return this.companyUserAdminEmailField;
            }
            set {
                this.companyUserAdminEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime CompanyStartDate {
            get {
                return this.companyStartDateField;
            }
            set {
                this.companyStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanyStartDateSpecified {
            get {
                return this.companyStartDateFieldSpecified;
            }
            set {
                this.companyStartDateFieldSpecified = value;
            }
        }
        
        public string EmployerId {
            get {
                return this.employerIdField;
            }
            set {
                this.employerIdField = value;
            }
        }
        
        public MonthEnum FiscalYearStartMonth {
            get {
                return this.fiscalYearStartMonthField;
            }
            set {
                this.fiscalYearStartMonthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FiscalYearStartMonthSpecified {
            get {
                return this.fiscalYearStartMonthFieldSpecified;
            }
            set {
                this.fiscalYearStartMonthFieldSpecified = value;
            }
        }
        
        public MonthEnum TaxYearStartMonth {
            get {
                return this.taxYearStartMonthField;
            }
            set {
                this.taxYearStartMonthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxYearStartMonthSpecified {
            get {
                return this.taxYearStartMonthFieldSpecified;
            }
            set {
                this.taxYearStartMonthFieldSpecified = value;
            }
        }
        
        public string QBVersion {
            get {
                return this.qBVersionField;
            }
            set {
                this.qBVersionField = value;
            }
        }
        
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public PhysicalAddress ShipAddr {
            get {
                return this.shipAddrField;
            }
            set {
                this.shipAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OtherAddr")]
        public PhysicalAddress[] OtherAddr {
            get {
                return this.otherAddrField;
            }
            set {
                this.otherAddrField = value;
            }
        }
        
        public TelephoneNumber Mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }
        
        public TelephoneNumber Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public EmailAddress Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public WebSiteAddress WebAddr {
            get {
                return this.webAddrField;
            }
            set {
                this.webAddrField = value;
            }
        }
        
        public System.DateTime LastImportedTime {
            get {
                return this.lastImportedTimeField;
            }
            set {
                this.lastImportedTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastImportedTimeSpecified {
            get {
                return this.lastImportedTimeFieldSpecified;
            }
            set {
                this.lastImportedTimeFieldSpecified = value;
            }
        }
        
        public System.DateTime LastSyncTime {
            get {
                return this.lastSyncTimeField;
            }
            set {
                this.lastSyncTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastSyncTimeSpecified {
            get {
                return this.lastSyncTimeFieldSpecified;
            }
            set {
                this.lastSyncTimeFieldSpecified = value;
            }
        }
        
        public string SupportedLanguages {
            get {
                return this.supportedLanguagesField;
            }
            set {
                this.supportedLanguagesField = value;
            }
        }
        
        public string DefaultTimeZone {
            get {
                return this.defaultTimeZoneField;
            }
            set {
                this.defaultTimeZoneField = value;
            }
        }
        
        public bool MultiByteCharsSupported {
            get {
                return this.multiByteCharsSupportedField;
            }
            set {
                this.multiByteCharsSupportedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultiByteCharsSupportedSpecified {
            get {
                return this.multiByteCharsSupportedFieldSpecified;
            }
            set {
                this.multiByteCharsSupportedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("NameValue")]
        public NameValue[] NameValue {
            get {
                return this.nameValueField;
            }
            set {
                this.nameValueField = value;
            }
        }
        
        public FifoCalculationStatus FifoCalculationStatus {
            get {
                return this.fifoCalculationStatusField;
            }
            set {
                this.fifoCalculationStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FifoCalculationStatusSpecified {
            get {
                return this.fifoCalculationStatusFieldSpecified;
            }
            set {
                this.fifoCalculationStatusFieldSpecified = value;
            }
        }
        
        public IntuitAnyType CompanyInfoEx {
            get {
                return this.companyInfoExField;
            }
            set {
                this.companyInfoExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class CreditMemo : SalesTransaction {
        
        private decimal remainingCreditField;
        
        private bool remainingCreditFieldSpecified;
        
        private ReferenceType invoiceRefField;
        
        private IntuitAnyType creditMemoExField;
        
        public decimal RemainingCredit {
            get {
                return this.remainingCreditField;
            }
            set {
                this.remainingCreditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RemainingCreditSpecified {
            get {
                return this.remainingCreditFieldSpecified;
            }
            set {
                this.remainingCreditFieldSpecified = value;
            }
        }
        
        public ReferenceType InvoiceRef {
            get {
                return this.invoiceRefField;
            }
            set {
                this.invoiceRefField = value;
            }
        }
        
        public IntuitAnyType CreditMemoEx {
            get {
                return this.creditMemoExField;
            }
            set {
                this.creditMemoExField = value;
            }
        }
    }
}

#pragma warning restore 1591
