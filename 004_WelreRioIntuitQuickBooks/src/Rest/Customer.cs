namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Customer : NameBase {
        
        private bool taxableField;
        
        private bool taxableFieldSpecified;
        
        private PhysicalAddress billAddrField;
        
        private PhysicalAddress shipAddrField;
        
        private PhysicalAddress[] otherAddrField;
        
        private string contactNameField;
        
        private string altContactNameField;
        
        private string notesField;
        
        private bool jobField;
        
        private bool jobFieldSpecified;
        
        private bool billWithParentField;
        
        private bool billWithParentFieldSpecified;
        
        private ReferenceType rootCustomerRefField;
        
        private ReferenceType parentRefField;
        
        private int levelField;
        
        private bool levelFieldSpecified;
        
        private ReferenceType customerTypeRefField;
        
        private ReferenceType salesTermRefField;
        
        private ReferenceType salesRepRefField;
        
        private ReferenceType itemField;
        
        private ItemChoiceType itemElementNameField;
        
        private ReferenceType paymentMethodRefField;
        
        private CreditChargeInfo cCDetailField;
        
        private ReferenceType priceLevelRefField;
        
        private decimal balanceField;
        
        private bool balanceFieldSpecified;
        
        private System.DateTime openBalanceDateField;
        
        private bool openBalanceDateFieldSpecified;
        
        private decimal balanceWithJobsField;
        
        private bool balanceWithJobsFieldSpecified;
        
        private decimal creditLimitField;
        
        private bool creditLimitFieldSpecified;
        
        private string acctNumField;
        
        private ReferenceType currencyRefField;
        
        private decimal overDueBalanceField;
        
        private bool overDueBalanceFieldSpecified;
        
        private decimal totalRevenueField;
        
        private bool totalRevenueFieldSpecified;
        
        private decimal totalExpenseField;
        
        private bool totalExpenseFieldSpecified;
        
        private string preferredDeliveryMethodField;
        
        private string resaleNumField;
        
        private JobInfo jobInfoField;
        
        private bool tDSEnabledField;
        
        private bool tDSEnabledFieldSpecified;
        
        private IntuitAnyType customerExField;
        
        private string secondaryTaxIdentifierField;
        
        private ReferenceType aRAccountRefField;
        
        private string primaryTaxIdentifierField;
        
        private string taxExemptionReasonIdField;
        
        private bool isProjectField;
        
        private bool isProjectFieldSpecified;
        
        private string businessNumberField;
        
        private string gSTINField;
        
        private string gSTRegistrationTypeField;
        
        private bool isCISContractorField;
        
        private bool isCISContractorFieldSpecified;
        
        private string clientCompanyIdField;
        
        private string clientEntityIdField;
        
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
        
        public bool Job {
            get {
                return this.jobField;
            }
            set {
                this.jobField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JobSpecified {
            get {
                return this.jobFieldSpecified;
            }
            set {
                this.jobFieldSpecified = value;
            }
        }
        
        public bool BillWithParent {
            get {
                return this.billWithParentField;
            }
            set {
                this.billWithParentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BillWithParentSpecified {
            get {
                return this.billWithParentFieldSpecified;
            }
            set {
                this.billWithParentFieldSpecified = value;
            }
        }
        
        public ReferenceType RootCustomerRef {
            get {
                return this.rootCustomerRefField;
            }
            set {
                this.rootCustomerRefField = value;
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
        
        public int Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LevelSpecified {
            get {
                return this.levelFieldSpecified;
            }
            set {
                this.levelFieldSpecified = value;
            }
        }
        
        public ReferenceType CustomerTypeRef {
            get {
                return this.customerTypeRefField;
            }
            set {
                this.customerTypeRefField = value;
            }
        }
        
        public ReferenceType SalesTermRef {
            get {
                return this.salesTermRefField;
            }
            set {
                this.salesTermRefField = value;
            }
        }
        
        public ReferenceType SalesRepRef {
            get {
                return this.salesRepRefField;
            }
            set {
                this.salesRepRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TaxGroupCodeRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlElementAttribute("TaxRateRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public ReferenceType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public ReferenceType PaymentMethodRef {
            get {
                return this.paymentMethodRefField;
            }
            set {
                this.paymentMethodRefField = value;
            }
        }
        
        public CreditChargeInfo CCDetail {
            get {
                return this.cCDetailField;
            }
            set {
                this.cCDetailField = value;
            }
        }
        
        public ReferenceType PriceLevelRef {
            get {
                return this.priceLevelRefField;
            }
            set {
                this.priceLevelRefField = value;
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
        
        public decimal BalanceWithJobs {
            get {
                return this.balanceWithJobsField;
            }
            set {
                this.balanceWithJobsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceWithJobsSpecified {
            get {
                return this.balanceWithJobsFieldSpecified;
            }
            set {
                this.balanceWithJobsFieldSpecified = value;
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
        
        public ReferenceType CurrencyRef {
            get {
                return this.currencyRefField;
            }
            set {
                this.currencyRefField = value;
            }
        }
        
        public decimal OverDueBalance {
            get {
                return this.overDueBalanceField;
            }
            set {
                this.overDueBalanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverDueBalanceSpecified {
            get {
                return this.overDueBalanceFieldSpecified;
            }
            set {
                this.overDueBalanceFieldSpecified = value;
            }
        }
        
        public decimal TotalRevenue {
            get {
                return this.totalRevenueField;
            }
            set {
                this.totalRevenueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalRevenueSpecified {
            get {
                return this.totalRevenueFieldSpecified;
            }
            set {
                this.totalRevenueFieldSpecified = value;
            }
        }
        
        public decimal TotalExpense {
            get {
                return this.totalExpenseField;
            }
            set {
                this.totalExpenseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalExpenseSpecified {
            get {
                return this.totalExpenseFieldSpecified;
            }
            set {
                this.totalExpenseFieldSpecified = value;
            }
        }
        
        public string PreferredDeliveryMethod {
            get {
                return this.preferredDeliveryMethodField;
            }
            set {
                this.preferredDeliveryMethodField = value;
            }
        }
        
        public string ResaleNum {
            get {
                return this.resaleNumField;
            }
            set {
                this.resaleNumField = value;
            }
        }
        
        public JobInfo JobInfo {
            get {
                return this.jobInfoField;
            }
            set {
                this.jobInfoField = value;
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
        
        public IntuitAnyType CustomerEx {
            get {
                return this.customerExField;
            }
            set {
                this.customerExField = value;
            }
        }
        
        public string SecondaryTaxIdentifier {
            get {
                return this.secondaryTaxIdentifierField;
            }
            set {
                this.secondaryTaxIdentifierField = value;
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
        
        public string PrimaryTaxIdentifier {
            get {
                return this.primaryTaxIdentifierField;
            }
            set {
                this.primaryTaxIdentifierField = value;
            }
        }
        
        public string TaxExemptionReasonId {
            get {
                return this.taxExemptionReasonIdField;
            }
            set {
                this.taxExemptionReasonIdField = value;
            }
        }
        
        public bool IsProject {
            get {
                return this.isProjectField;
            }
            set {
                this.isProjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsProjectSpecified {
            get {
                return this.isProjectFieldSpecified;
            }
            set {
                this.isProjectFieldSpecified = value;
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
        
        public bool IsCISContractor {
            get {
                return this.isCISContractorField;
            }
            set {
                this.isCISContractorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsCISContractorSpecified {
            get {
                return this.isCISContractorFieldSpecified;
            }
            set {
                this.isCISContractorFieldSpecified = value;
            }
        }
        
        public string ClientCompanyId {
            get {
                return this.clientCompanyIdField;
            }
            set {
                this.clientCompanyIdField = value;
            }
        }
        
        public string ClientEntityId {
            get {
                return this.clientEntityIdField;
            }
            set {
                this.clientEntityIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class JobInfo {
        
        private JobStatusEnum statusField;
        
        private bool statusFieldSpecified;
        
        private System.DateTime startDateField;
        
        private bool startDateFieldSpecified;
        
        private System.DateTime projectedEndDateField;
        
        private bool projectedEndDateFieldSpecified;
        
        private System.DateTime endDateField;
        
        private bool endDateFieldSpecified;
        
        private string descriptionField;
        
        private ReferenceType jobTypeRefField;
        
        public JobStatusEnum Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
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
        public System.DateTime ProjectedEndDate {
            get {
                return this.projectedEndDateField;
            }
            set {
                this.projectedEndDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectedEndDateSpecified {
            get {
                return this.projectedEndDateFieldSpecified;
            }
            set {
                this.projectedEndDateFieldSpecified = value;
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
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public ReferenceType JobTypeRef {
            get {
                return this.jobTypeRefField;
            }
            set {
                this.jobTypeRefField = value;
            }
        }
    }
}
