namespace WelreRio.Intuit.QuickBooks.Rest {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class SyncActivity : IntuitEntity {
        
        private System.DateTime latestUploadDateTimeField;
        
        private bool latestUploadDateTimeFieldSpecified;
        
        private System.DateTime latestWriteBackDateTimeField;
        
        private bool latestWriteBackDateTimeFieldSpecified;
        
        private SyncType syncTypeField;
        
        private bool syncTypeFieldSpecified;
        
        private System.DateTime startSyncTMSField;
        
        private bool startSyncTMSFieldSpecified;
        
        private System.DateTime endSyncTMSField;
        
        private bool endSyncTMSFieldSpecified;
        
        private string entityNameField;
        
        private int entityRowCountField;
        
        private bool entityRowCountFieldSpecified;
        
        public System.DateTime LatestUploadDateTime {
            get {
                return this.latestUploadDateTimeField;
            }
            set {
                this.latestUploadDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatestUploadDateTimeSpecified {
            get {
                return this.latestUploadDateTimeFieldSpecified;
            }
            set {
                this.latestUploadDateTimeFieldSpecified = value;
            }
        }
        
        public System.DateTime LatestWriteBackDateTime {
            get {
                return this.latestWriteBackDateTimeField;
            }
            set {
                this.latestWriteBackDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatestWriteBackDateTimeSpecified {
            get {
                return this.latestWriteBackDateTimeFieldSpecified;
            }
            set {
                this.latestWriteBackDateTimeFieldSpecified = value;
            }
        }
        
        public SyncType SyncType {
            get {
                return this.syncTypeField;
            }
            set {
                this.syncTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SyncTypeSpecified {
            get {
                return this.syncTypeFieldSpecified;
            }
            set {
                this.syncTypeFieldSpecified = value;
            }
        }
        
        public System.DateTime StartSyncTMS {
            get {
                return this.startSyncTMSField;
            }
            set {
                this.startSyncTMSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartSyncTMSSpecified {
            get {
                return this.startSyncTMSFieldSpecified;
            }
            set {
                this.startSyncTMSFieldSpecified = value;
            }
        }
        
        public System.DateTime EndSyncTMS {
            get {
                return this.endSyncTMSField;
            }
            set {
                this.endSyncTMSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndSyncTMSSpecified {
            get {
                return this.endSyncTMSFieldSpecified;
            }
            set {
                this.endSyncTMSFieldSpecified = value;
            }
        }
        
        public string EntityName {
            get {
                return this.entityNameField;
            }
            set {
                this.entityNameField = value;
            }
        }
        
        public int EntityRowCount {
            get {
                return this.entityRowCountField;
            }
            set {
                this.entityRowCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntityRowCountSpecified {
            get {
                return this.entityRowCountFieldSpecified;
            }
            set {
                this.entityRowCountFieldSpecified = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class TDSMetadata : IntuitEntity {
        
        private NameValue[] tDSEntityTypesField;
        
        private NameValue[] tDSSectionTypesField;
        
        [System.Xml.Serialization.XmlElementAttribute("TDSEntityTypes")]
        public NameValue[] TDSEntityTypes {
            get {
                return this.tDSEntityTypesField;
            }
            set {
                this.tDSEntityTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TDSSectionTypes")]
        public NameValue[] TDSSectionTypes {
            get {
                return this.tDSSectionTypesField;
            }
            set {
                this.tDSSectionTypesField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Task : IntuitEntity {
        
        private string notesField;
        
        private string fromField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private bool doneField;
        
        private bool doneFieldSpecified;
        
        private System.DateTime reminderDateField;
        
        private bool reminderDateFieldSpecified;
        
        private IntuitAnyType taskExField;
        
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string From {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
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
        
        public bool Done {
            get {
                return this.doneField;
            }
            set {
                this.doneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DoneSpecified {
            get {
                return this.doneFieldSpecified;
            }
            set {
                this.doneFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ReminderDate {
            get {
                return this.reminderDateField;
            }
            set {
                this.reminderDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReminderDateSpecified {
            get {
                return this.reminderDateFieldSpecified;
            }
            set {
                this.reminderDateFieldSpecified = value;
            }
        }
        
        public IntuitAnyType TaskEx {
            get {
                return this.taskExField;
            }
            set {
                this.taskExField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class TaxAgency : Vendor {
        
        private ReferenceType salesTaxCodeRefField;
        
        private string salesTaxCountryField;
        
        private ReferenceType salesTaxReturnRefField;
        
        private string taxRegistrationNumberField;
        
        private string reportingPeriodField;
        
        private bool taxTrackedOnPurchasesField;
        
        private bool taxTrackedOnPurchasesFieldSpecified;
        
        private ReferenceType taxOnPurchasesAccountRefField;
        
        private bool taxTrackedOnSalesField;
        
        private bool taxTrackedOnSalesFieldSpecified;
        
        private ReferenceType taxTrackedOnSalesAccountRefField;
        
        private bool taxOnTaxField;
        
        private bool taxOnTaxFieldSpecified;
        
        private System.DateTime lastFileDateField;
        
        private bool lastFileDateFieldSpecified;
        
        private IntuitAnyType taxAgencyExtField;
        
        public ReferenceType SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string SalesTaxCountry {
            get {
                return this.salesTaxCountryField;
            }
            set {
                this.salesTaxCountryField = value;
            }
        }
        
        public ReferenceType SalesTaxReturnRef {
            get {
                return this.salesTaxReturnRefField;
            }
            set {
                this.salesTaxReturnRefField = value;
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
        
        public string ReportingPeriod {
            get {
                return this.reportingPeriodField;
            }
            set {
                this.reportingPeriodField = value;
            }
        }
        
        public bool TaxTrackedOnPurchases {
            get {
                return this.taxTrackedOnPurchasesField;
            }
            set {
                this.taxTrackedOnPurchasesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxTrackedOnPurchasesSpecified {
            get {
                return this.taxTrackedOnPurchasesFieldSpecified;
            }
            set {
                this.taxTrackedOnPurchasesFieldSpecified = value;
            }
        }
        
        public ReferenceType TaxOnPurchasesAccountRef {
            get {
                return this.taxOnPurchasesAccountRefField;
            }
            set {
                this.taxOnPurchasesAccountRefField = value;
            }
        }
        
        public bool TaxTrackedOnSales {
            get {
                return this.taxTrackedOnSalesField;
            }
            set {
                this.taxTrackedOnSalesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxTrackedOnSalesSpecified {
            get {
                return this.taxTrackedOnSalesFieldSpecified;
            }
            set {
                this.taxTrackedOnSalesFieldSpecified = value;
            }
        }
        
        public ReferenceType TaxTrackedOnSalesAccountRef {
            get {
                return this.taxTrackedOnSalesAccountRefField;
            }
            set {
                this.taxTrackedOnSalesAccountRefField = value;
            }
        }
        
        public bool TaxOnTax {
            get {
                return this.taxOnTaxField;
            }
            set {
                this.taxOnTaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxOnTaxSpecified {
            get {
                return this.taxOnTaxFieldSpecified;
            }
            set {
                this.taxOnTaxFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime LastFileDate {
            get {
                return this.lastFileDateField;
            }
            set {
                this.lastFileDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastFileDateSpecified {
            get {
                return this.lastFileDateFieldSpecified;
            }
            set {
                this.lastFileDateFieldSpecified = value;
            }
        }
        
        public IntuitAnyType TaxAgencyExt {
            get {
                return this.taxAgencyExtField;
            }
            set {
                this.taxAgencyExtField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxAgency))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Vendor : NameBase {
        
        private string contactNameField;
        
        private string altContactNameField;
        
        private string notesField;
        
        private PhysicalAddress billAddrField;
        
        private PhysicalAddress shipAddrField;
        
        private PhysicalAddress[] otherAddrField;
        
        private string taxCountryField;
        
        private string taxIdentifierField;
        
        private System.DateTime taxIdEffectiveDateField;
        
        private bool taxIdEffectiveDateFieldSpecified;
        
        private string businessNumberField;
        
        private ReferenceType parentRefField;
        
        private ReferenceType vendorTypeRefField;
        
        private ReferenceType termRefField;
        
        private ReferenceType prefillAccountRefField;
        
        private decimal balanceField;
        
        private bool balanceFieldSpecified;
        
        private decimal billRateField;
        
        private bool billRateFieldSpecified;
        
        private System.DateTime openBalanceDateField;
        
        private bool openBalanceDateFieldSpecified;
        
        private decimal creditLimitField;
        
        private bool creditLimitFieldSpecified;
        
        private string acctNumField;
        
        private bool vendor1099Field;
        
        private bool vendor1099FieldSpecified;
        
        private bool t4AEligibleField;
        
        private bool t4AEligibleFieldSpecified;
        
        private bool t5018EligibleField;
        
        private bool t5018EligibleFieldSpecified;
        
        private ReferenceType currencyRefField;
        
        private bool tDSEnabledField;
        
        private bool tDSEnabledFieldSpecified;
        
        private int tDSEntityTypeIdField;
        
        private bool tDSEntityTypeIdFieldSpecified;
        
        private int tDSSectionTypeIdField;
        
        private bool tDSSectionTypeIdFieldSpecified;
        
        private bool tDSOverrideThresholdField;
        
        private bool tDSOverrideThresholdFieldSpecified;
        
        private string taxReportingBasisField;
        
        private ReferenceType aPAccountRefField;
        
        private IntuitAnyType vendorExField;
        
        private string gSTINField;
        
        private string gSTRegistrationTypeField;
        
        private bool isSubContractorField;
        
        private bool isSubContractorFieldSpecified;
        
        private string subcontractorTypeField;
        
        private string cISRateField;
        
        private bool hasTPARField;
        
        private bool hasTPARFieldSpecified;
        
        private VendorBankAccountDetail vendorPaymentBankDetailField;
        
        public string ContactName {
            get {
                return this.contactNameField;
            }
            set {
                this.contactNameField = value;
            }
        }
        
        public string AltContactName {
            get {
                return this.altContactNameField;
            }
            set {
                this.altContactNameField = value;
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
        
        public PhysicalAddress BillAddr {
            get {
                return this.billAddrField;
            }
            set {
                this.billAddrField = value;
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
        
        public string TaxCountry {
            get {
                return this.taxCountryField;
            }
            set {
                this.taxCountryField = value;
            }
        }
        
        public string TaxIdentifier {
            get {
                return this.taxIdentifierField;
            }
            set {
                this.taxIdentifierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime TaxIdEffectiveDate {
            get {
                return this.taxIdEffectiveDateField;
            }
            set {
                this.taxIdEffectiveDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxIdEffectiveDateSpecified {
            get {
                return this.taxIdEffectiveDateFieldSpecified;
            }
            set {
                this.taxIdEffectiveDateFieldSpecified = value;
            }
        }
        
        public string BusinessNumber {
            get {
                return this.businessNumberField;
            }
            set {
                this.businessNumberField = value;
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
        
        public ReferenceType VendorTypeRef {
            get {
                return this.vendorTypeRefField;
            }
            set {
                this.vendorTypeRefField = value;
            }
        }
        
        public ReferenceType TermRef {
            get {
                return this.termRefField;
            }
            set {
                this.termRefField = value;
            }
        }
        
        public ReferenceType PrefillAccountRef {
            get {
                return this.prefillAccountRefField;
            }
            set {
                this.prefillAccountRefField = value;
            }
        }
        
        public decimal Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceSpecified {
            get {
                return this.balanceFieldSpecified;
            }
            set {
                this.balanceFieldSpecified = value;
            }
        }
        
        public decimal BillRate {
            get {
                return this.billRateField;
            }
            set {
                this.billRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BillRateSpecified {
            get {
                return this.billRateFieldSpecified;
            }
            set {
                this.billRateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime OpenBalanceDate {
            get {
                return this.openBalanceDateField;
            }
            set {
                this.openBalanceDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpenBalanceDateSpecified {
            get {
                return this.openBalanceDateFieldSpecified;
            }
            set {
                this.openBalanceDateFieldSpecified = value;
            }
        }
        
        public decimal CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditLimitSpecified {
            get {
                return this.creditLimitFieldSpecified;
            }
            set {
                this.creditLimitFieldSpecified = value;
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
        
        public bool Vendor1099 {
            get {
                return this.vendor1099Field;
            }
            set {
                this.vendor1099Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Vendor1099Specified {
            get {
                return this.vendor1099FieldSpecified;
            }
            set {
                this.vendor1099FieldSpecified = value;
            }
        }
        
        public bool T4AEligible {
            get {
                return this.t4AEligibleField;
            }
            set {
                this.t4AEligibleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool T4AEligibleSpecified {
            get {
                return this.t4AEligibleFieldSpecified;
            }
            set {
                this.t4AEligibleFieldSpecified = value;
            }
        }
        
        public bool T5018Eligible {
            get {
                return this.t5018EligibleField;
            }
            set {
                this.t5018EligibleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool T5018EligibleSpecified {
            get {
                return this.t5018EligibleFieldSpecified;
            }
            set {
                this.t5018EligibleFieldSpecified = value;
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
        
        public bool TDSEnabled {
            get {
                return this.tDSEnabledField;
            }
            set {
                this.tDSEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TDSEnabledSpecified {
            get {
                return this.tDSEnabledFieldSpecified;
            }
            set {
                this.tDSEnabledFieldSpecified = value;
            }
        }
        
        public int TDSEntityTypeId {
            get {
                return this.tDSEntityTypeIdField;
            }
            set {
                this.tDSEntityTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TDSEntityTypeIdSpecified {
            get {
                return this.tDSEntityTypeIdFieldSpecified;
            }
            set {
                this.tDSEntityTypeIdFieldSpecified = value;
            }
        }
        
        public int TDSSectionTypeId {
            get {
                return this.tDSSectionTypeIdField;
            }
            set {
                this.tDSSectionTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TDSSectionTypeIdSpecified {
            get {
                return this.tDSSectionTypeIdFieldSpecified;
            }
            set {
                this.tDSSectionTypeIdFieldSpecified = value;
            }
        }
        
        public bool TDSOverrideThreshold {
            get {
                return this.tDSOverrideThresholdField;
            }
            set {
                this.tDSOverrideThresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TDSOverrideThresholdSpecified {
            get {
                return this.tDSOverrideThresholdFieldSpecified;
            }
            set {
                this.tDSOverrideThresholdFieldSpecified = value;
            }
        }
        
        public string TaxReportingBasis {
            get {
                return this.taxReportingBasisField;
            }
            set {
                this.taxReportingBasisField = value;
            }
        }
        
        public ReferenceType APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public IntuitAnyType VendorEx {
            get {
                return this.vendorExField;
            }
            set {
                this.vendorExField = value;
            }
        }
        
        public string GSTIN {
            get {
                return this.gSTINField;
            }
            set {
                this.gSTINField = value;
            }
        }
        
        public string GSTRegistrationType {
            get {
                return this.gSTRegistrationTypeField;
            }
            set {
                this.gSTRegistrationTypeField = value;
            }
        }

        public bool IsSubContractor {
            get {
                return this.isSubContractorField;
            }
            set {
                this.isSubContractorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsSubContractorSpecified {
            get {
                return this.isSubContractorFieldSpecified;
            }
            set {
                this.isSubContractorFieldSpecified = value;
            }
        }

        public string SubcontractorType {
            get {
                return this.subcontractorTypeField;
            }
            set {
                this.subcontractorTypeField = value;
            }
        }
        
        public string CISRate {
            get {
                return this.cISRateField;
            }
            set {
                this.cISRateField = value;
            }
        }
        
        public bool HasTPAR {
            get {
                return this.hasTPARField;
            }
            set {
                this.hasTPARField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasTPARSpecified {
            get {
                return this.hasTPARFieldSpecified;
            }
            set {
                this.hasTPARFieldSpecified = value;
            }
        }

        public VendorBankAccountDetail VendorPaymentBankDetail {
            get {
                return this.vendorPaymentBankDetailField;
            }
            set {
                this.vendorPaymentBankDetailField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class VendorBankAccountDetail {
        
        private string bankBranchIdentifierField;
        
        private string bankAccountNumberField;
        
        private string bankAccountNameField;
        
        private string statementTextField;
        
        public string BankBranchIdentifier {
            get {
                return this.bankBranchIdentifierField;
            }
            set {
                this.bankBranchIdentifierField = value;
            }
        }
        
        public string BankAccountNumber {
            get {
                return this.bankAccountNumberField;
            }
            set {
                this.bankAccountNumberField = value;
            }
        }
        
        public string BankAccountName {
            get {
                return this.bankAccountNameField;
            }
            set {
                this.bankAccountNameField = value;
            }
        }
        
        public string StatementText {
            get {
                return this.statementTextField;
            }
            set {
                this.statementTextField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class TaxClassification : IntuitEntity {
        
        private string codeField;
        
        private string nameField;
        
        private string descriptionField;
        
        private string levelField;
        
        private ReferenceType parentRefField;
        
        private ItemTypeEnum[] applicableToField;
        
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
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("ApplicableTo")]
        public ItemTypeEnum[] ApplicableTo {
            get {
                return this.applicableToField;
            }
            set {
                this.applicableToField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class TaxCode : IntuitEntity {
        
        private string nameField;
        
        private string descriptionField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private bool hiddenField;
        
        private bool hiddenFieldSpecified;
        
        private bool taxableField;
        
        private bool taxableFieldSpecified;
        
        private bool taxGroupField;
        
        private bool taxGroupFieldSpecified;
        
        private TaxRateList salesTaxRateListField;
        
        private TaxRateList purchaseTaxRateListField;
        
        private TaxRateList adjustmentTaxRateListField;
        
        private IntuitAnyType taxCodeExField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public bool Hidden {
            get {
                return this.hiddenField;
            }
            set {
                this.hiddenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HiddenSpecified {
            get {
                return this.hiddenFieldSpecified;
            }
            set {
                this.hiddenFieldSpecified = value;
            }
        }
        
        public bool Taxable {
            get {
                return this.taxableField;
            }
            set {
                this.taxableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxableSpecified {
            get {
                return this.taxableFieldSpecified;
            }
            set {
                this.taxableFieldSpecified = value;
            }
        }
        
        public bool TaxGroup {
            get {
                return this.taxGroupField;
            }
            set {
                this.taxGroupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxGroupSpecified {
            get {
                return this.taxGroupFieldSpecified;
            }
            set {
                this.taxGroupFieldSpecified = value;
            }
        }
        
        public TaxRateList SalesTaxRateList {
            get {
                return this.salesTaxRateListField;
            }
            set {
                this.salesTaxRateListField = value;
            }
        }
        
        public TaxRateList PurchaseTaxRateList {
            get {
                return this.purchaseTaxRateListField;
            }
            set {
                this.purchaseTaxRateListField = value;
            }
        }
        
        public TaxRateList AdjustmentTaxRateList {
            get {
                return this.adjustmentTaxRateListField;
            }
            set {
                this.adjustmentTaxRateListField = value;
            }
        }
        
        public IntuitAnyType TaxCodeEx {
            get {
                return this.taxCodeExField;
            }
            set {
                this.taxCodeExField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class TaxRateList {
        
        private TaxRateDetail[] taxRateDetailField;
        
        private string originatingGroupIdField;
        
        [System.Xml.Serialization.XmlElementAttribute("TaxRateDetail")]
        public TaxRateDetail[] TaxRateDetail {
            get {
                return this.taxRateDetailField;
            }
            set {
                this.taxRateDetailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string originatingGroupId {
            get {
                return this.originatingGroupIdField;
            }
            set {
                this.originatingGroupIdField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class TaxRateDetail {
        
        private ReferenceType taxRateRefField;
        
        private TaxTypeApplicablityEnum taxTypeApplicableField;
        
        private bool taxTypeApplicableFieldSpecified;
        
        private int taxOrderField;
        
        private bool taxOrderFieldSpecified;
        
        private int taxOnTaxOrderField;
        
        private bool taxOnTaxOrderFieldSpecified;
        
        public ReferenceType TaxRateRef {
            get {
                return this.taxRateRefField;
            }
            set {
                this.taxRateRefField = value;
            }
        }
        
        public TaxTypeApplicablityEnum TaxTypeApplicable {
            get {
                return this.taxTypeApplicableField;
            }
            set {
                this.taxTypeApplicableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxTypeApplicableSpecified {
            get {
                return this.taxTypeApplicableFieldSpecified;
            }
            set {
                this.taxTypeApplicableFieldSpecified = value;
            }
        }
        
        public int TaxOrder {
            get {
                return this.taxOrderField;
            }
            set {
                this.taxOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxOrderSpecified {
            get {
                return this.taxOrderFieldSpecified;
            }
            set {
                this.taxOrderFieldSpecified = value;
            }
        }
        
        public int TaxOnTaxOrder {
            get {
                return this.taxOnTaxOrderField;
            }
            set {
                this.taxOnTaxOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxOnTaxOrderSpecified {
            get {
                return this.taxOnTaxOrderFieldSpecified;
            }
            set {
                this.taxOnTaxOrderFieldSpecified = value;
            }
        }
    }
}
