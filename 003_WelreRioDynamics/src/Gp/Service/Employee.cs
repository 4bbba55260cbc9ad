namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Employee : BusinessObject {
        
        private EmployeeKey employeeKeyField;
        
        private EmployeeClassKey classKeyField;
        
        private System.Nullable<bool> isActiveField;
        
        private Name nameField;
        
        private EmployeeAddressKey defaultAddressKeyField;
        
        private string taxIdentifierField;
        
        private System.Nullable<System.DateTime> birthDateField;
        
        private System.Nullable<Gender> genderCodeField;
        
        private System.Nullable<Ethnicity> ethnicityField;
        
        private System.Nullable<bool> doesCalculateMinimumWageBalanceField;
        
        private DivisionKey divisionKeyField;
        
        private DepartmentKey departmentKeyField;
        
        private PositionKey positionKeyField;
        
        private SupervisorKey supervisorKeyField;
        
        private CompanyAddressKey companyAddressKeyField;
        
        private System.Nullable<CashAccountFromType> defaultCashAccountFromTypeField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private System.Nullable<int> workHoursPerYearField;
        
        private System.Nullable<System.DateTime> employmentStartDateField;
        
        private System.Nullable<System.DateTime> employeeInactivatedDateField;
        
        private string reasonEmployeeInactivatedField;
        
        private MoneyAmount minimumNetPayField;
        
        private SUTAStateKey sUTAStateKeyField;
        
        private WorkersCompensationKey workersCompensationKeyField;
        
        private Vacation vacationField;
        
        private SickTime sickTimeField;
        
        private string userDefined1Field;
        
        private string userDefined2Field;
        
        private System.Nullable<EmploymentType> employmentTypeField;
        
        private System.Nullable<MaritalStatus> maritalStatusField;
        
        private System.Nullable<System.DateTime> benefitStartDateField;
        
        private System.Nullable<System.DateTime> lastWorkedDateField;
        
        private System.Nullable<int> dayOfBirthField;
        
        private System.Nullable<ISO8061Month> monthOfBirthField;
        
        private Spouse spouseField;
        
        private System.Nullable<HRStatus> hRStatusField;
        
        private Review reviewField;
        
        private System.Nullable<bool> isDisabledField;
        
        private System.Nullable<bool> isVeteranField;
        
        private System.Nullable<bool> isVietnamEraVeteranField;
        
        private System.Nullable<bool> isDisabledVeteranField;
        
        private System.Nullable<bool> isUnionEmployeeField;
        
        private System.Nullable<bool> isSmokerField;
        
        private System.Nullable<bool> isUnitedStatesCitizenField;
        
        private System.Nullable<bool> isI9VerifiedField;
        
        private System.Nullable<System.DateTime> i9RenewDateField;
        
        private PrimaryPayCodeKey primaryPayCodeKeyField;
        
        private string modifiedByField;
        
        private System.Nullable<System.DateTime> modifiedDateField;
        
        private UnionKey unionKeyField;
        
        private System.Nullable<bool> isOtherVeteranField;
        
        private System.Nullable<System.DateTime> militaryDischargeDateField;
        
        private System.Nullable<System.DateTime> benefitExpirationField;
        
        private string rateClassField;
        
        private string federalClassField;
        
        private string statusField;
        
        private EmployeeAddress[] addressesField;
        
        public EmployeeKey EmployeeKey {
            get {
                return this.employeeKeyField;
            }
            set {
                this.employeeKeyField = value;
            }
        }
        
        public EmployeeClassKey ClassKey {
            get {
                return this.classKeyField;
            }
            set {
                this.classKeyField = value;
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
        
        public Name Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public EmployeeAddressKey DefaultAddressKey {
            get {
                return this.defaultAddressKeyField;
            }
            set {
                this.defaultAddressKeyField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BirthDate {
            get {
                return this.birthDateField;
            }
            set {
                this.birthDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<Gender> GenderCode {
            get {
                return this.genderCodeField;
            }
            set {
                this.genderCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<Ethnicity> Ethnicity {
            get {
                return this.ethnicityField;
            }
            set {
                this.ethnicityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesCalculateMinimumWageBalance {
            get {
                return this.doesCalculateMinimumWageBalanceField;
            }
            set {
                this.doesCalculateMinimumWageBalanceField = value;
            }
        }
        
        public DivisionKey DivisionKey {
            get {
                return this.divisionKeyField;
            }
            set {
                this.divisionKeyField = value;
            }
        }
        
        public DepartmentKey DepartmentKey {
            get {
                return this.departmentKeyField;
            }
            set {
                this.departmentKeyField = value;
            }
        }
        
        public PositionKey PositionKey {
            get {
                return this.positionKeyField;
            }
            set {
                this.positionKeyField = value;
            }
        }
        
        public SupervisorKey SupervisorKey {
            get {
                return this.supervisorKeyField;
            }
            set {
                this.supervisorKeyField = value;
            }
        }
        
        public CompanyAddressKey CompanyAddressKey {
            get {
                return this.companyAddressKeyField;
            }
            set {
                this.companyAddressKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CashAccountFromType> DefaultCashAccountFromType {
            get {
                return this.defaultCashAccountFromTypeField;
            }
            set {
                this.defaultCashAccountFromTypeField = value;
            }
        }
        
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> WorkHoursPerYear {
            get {
                return this.workHoursPerYearField;
            }
            set {
                this.workHoursPerYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EmploymentStartDate {
            get {
                return this.employmentStartDateField;
            }
            set {
                this.employmentStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EmployeeInactivatedDate {
            get {
                return this.employeeInactivatedDateField;
            }
            set {
                this.employeeInactivatedDateField = value;
            }
        }
        
        public string ReasonEmployeeInactivated {
            get {
                return this.reasonEmployeeInactivatedField;
            }
            set {
                this.reasonEmployeeInactivatedField = value;
            }
        }
        
        public MoneyAmount MinimumNetPay {
            get {
                return this.minimumNetPayField;
            }
            set {
                this.minimumNetPayField = value;
            }
        }
        
        public SUTAStateKey SUTAStateKey {
            get {
                return this.sUTAStateKeyField;
            }
            set {
                this.sUTAStateKeyField = value;
            }
        }
        
        public WorkersCompensationKey WorkersCompensationKey {
            get {
                return this.workersCompensationKeyField;
            }
            set {
                this.workersCompensationKeyField = value;
            }
        }
        
        public Vacation Vacation {
            get {
                return this.vacationField;
            }
            set {
                this.vacationField = value;
            }
        }
        
        public SickTime SickTime {
            get {
                return this.sickTimeField;
            }
            set {
                this.sickTimeField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EmploymentType> EmploymentType {
            get {
                return this.employmentTypeField;
            }
            set {
                this.employmentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<MaritalStatus> MaritalStatus {
            get {
                return this.maritalStatusField;
            }
            set {
                this.maritalStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BenefitStartDate {
            get {
                return this.benefitStartDateField;
            }
            set {
                this.benefitStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastWorkedDate {
            get {
                return this.lastWorkedDateField;
            }
            set {
                this.lastWorkedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DayOfBirth {
            get {
                return this.dayOfBirthField;
            }
            set {
                this.dayOfBirthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ISO8061Month> MonthOfBirth {
            get {
                return this.monthOfBirthField;
            }
            set {
                this.monthOfBirthField = value;
            }
        }
        
        public Spouse Spouse {
            get {
                return this.spouseField;
            }
            set {
                this.spouseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<HRStatus> HRStatus {
            get {
                return this.hRStatusField;
            }
            set {
                this.hRStatusField = value;
            }
        }
        
        public Review Review {
            get {
                return this.reviewField;
            }
            set {
                this.reviewField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDisabled {
            get {
                return this.isDisabledField;
            }
            set {
                this.isDisabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVeteran {
            get {
                return this.isVeteranField;
            }
            set {
                this.isVeteranField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVietnamEraVeteran {
            get {
                return this.isVietnamEraVeteranField;
            }
            set {
                this.isVietnamEraVeteranField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDisabledVeteran {
            get {
                return this.isDisabledVeteranField;
            }
            set {
                this.isDisabledVeteranField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsUnionEmployee {
            get {
                return this.isUnionEmployeeField;
            }
            set {
                this.isUnionEmployeeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsSmoker {
            get {
                return this.isSmokerField;
            }
            set {
                this.isSmokerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsUnitedStatesCitizen {
            get {
                return this.isUnitedStatesCitizenField;
            }
            set {
                this.isUnitedStatesCitizenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsI9Verified {
            get {
                return this.isI9VerifiedField;
            }
            set {
                this.isI9VerifiedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> I9RenewDate {
            get {
                return this.i9RenewDateField;
            }
            set {
                this.i9RenewDateField = value;
            }
        }
        
        public PrimaryPayCodeKey PrimaryPayCodeKey {
            get {
                return this.primaryPayCodeKeyField;
            }
            set {
                this.primaryPayCodeKeyField = value;
            }
        }
        
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        public UnionKey UnionKey {
            get {
                return this.unionKeyField;
            }
            set {
                this.unionKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOtherVeteran {
            get {
                return this.isOtherVeteranField;
            }
            set {
                this.isOtherVeteranField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> MilitaryDischargeDate {
            get {
                return this.militaryDischargeDateField;
            }
            set {
                this.militaryDischargeDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BenefitExpiration {
            get {
                return this.benefitExpirationField;
            }
            set {
                this.benefitExpirationField = value;
            }
        }
        
        public string RateClass {
            get {
                return this.rateClassField;
            }
            set {
                this.rateClassField = value;
            }
        }
        
        public string FederalClass {
            get {
                return this.federalClassField;
            }
            set {
                this.federalClassField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public EmployeeAddress[] Addresses {
            get {
                return this.addressesField;
            }
            set {
                this.addressesField = value;
            }
        }
    }
}
