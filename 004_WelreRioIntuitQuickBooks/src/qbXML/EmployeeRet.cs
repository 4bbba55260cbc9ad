using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class EmployeeRet {
        
        private string listIDField;
        
        private string timeCreatedField;
        
        private string timeModifiedField;
        
        private string editSequenceField;
        
        private string nameField;
        
        private string isActiveField;
        
        private string salutationField;
        
        private string firstNameField;
        
        private string middleNameField;
        
        private string lastNameField;
        
        private string suffixField;
        
        private string jobTitleField;
        
        private SupervisorRef supervisorRefField;
        
        private string departmentField;
        
        private string descriptionField;
        
        private string targetBonusField;
        
        private EmployeeAddress employeeAddressField;
        
        private string printAsField;
        
        private string phoneField;
        
        private string mobileField;
        
        private string pagerField;
        
        private string pagerPINField;
        
        private string altPhoneField;
        
        private string faxField;
        
        private string sSNField;
        
        private string emailField;
        
        private AdditionalContactRef[] additionalContactRefField;
        
        private EmergencyContacts emergencyContactsField;
        
        private EmployeeType employeeTypeField;
        
        private bool employeeTypeFieldSpecified;
        
        private PartOrFullTime partOrFullTimeField;
        
        private bool partOrFullTimeFieldSpecified;
        
        private Exempt exemptField;
        
        private bool exemptFieldSpecified;
        
        private KeyEmployee keyEmployeeField;
        
        private bool keyEmployeeFieldSpecified;
        
        private Gender genderField;
        
        private bool genderFieldSpecified;
        
        private string hiredDateField;
        
        private string originalHireDateField;
        
        private string adjustedServiceDateField;
        
        private string releasedDateField;
        
        private string birthDateField;
        
        private USCitizen uSCitizenField;
        
        private bool uSCitizenFieldSpecified;
        
        private Ethnicity ethnicityField;
        
        private bool ethnicityFieldSpecified;
        
        private Disabled disabledField;
        
        private bool disabledFieldSpecified;
        
        private string disabilityDescField;
        
        private OnFile onFileField;
        
        private bool onFileFieldSpecified;
        
        private string workAuthExpireDateField;
        
        private USVeteran uSVeteranField;
        
        private bool uSVeteranFieldSpecified;
        
        private MilitaryStatus militaryStatusField;
        
        private bool militaryStatusFieldSpecified;
        
        private string accountNumberField;
        
        private string notesField;
        
        private AdditionalNotesRet[] additionalNotesRetField;
        
        private BillingRateRef billingRateRefField;
        
        private EmployeePayrollInfo employeePayrollInfoField;
        
        private string externalGUIDField;
        
        private DataExtRet[] dataExtRetField;
        
        public EmployeeRet() {
            this.employeeTypeField = qbXML.EmployeeType.Regular;
        }
        
        /// <remarks/>
        public string ListID {
            get {
                return this.listIDField;
            }
            set {
                this.listIDField = value;
            }
        }
        
        /// <remarks/>
        public string TimeCreated {
            get {
                return this.timeCreatedField;
            }
            set {
                this.timeCreatedField = value;
            }
        }
        
        /// <remarks/>
        public string TimeModified {
            get {
                return this.timeModifiedField;
            }
            set {
                this.timeModifiedField = value;
            }
        }
        
        /// <remarks/>
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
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
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        public string Salutation {
            get {
                return this.salutationField;
            }
            set {
                this.salutationField = value;
            }
        }
        
        /// <remarks/>
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        /// <remarks/>
        public string MiddleName {
            get {
                return this.middleNameField;
            }
            set {
                this.middleNameField = value;
            }
        }
        
        /// <remarks/>
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        /// <remarks/>
        public string Suffix {
            get {
                return this.suffixField;
            }
            set {
                this.suffixField = value;
            }
        }
        
        /// <remarks/>
        public string JobTitle {
            get {
                return this.jobTitleField;
            }
            set {
                this.jobTitleField = value;
            }
        }
        
        /// <remarks/>
        public SupervisorRef SupervisorRef {
            get {
                return this.supervisorRefField;
            }
            set {
                this.supervisorRefField = value;
            }
        }
        
        /// <remarks/>
        public string Department {
            get {
                return this.departmentField;
            }
            set {
                this.departmentField = value;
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
        public string TargetBonus {
            get {
                return this.targetBonusField;
            }
            set {
                this.targetBonusField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeAddress EmployeeAddress {
            get {
                return this.employeeAddressField;
            }
            set {
                this.employeeAddressField = value;
            }
        }
        
        /// <remarks/>
        public string PrintAs {
            get {
                return this.printAsField;
            }
            set {
                this.printAsField = value;
            }
        }
        
        /// <remarks/>
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        /// <remarks/>
        public string Mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }
        
        /// <remarks/>
        public string Pager {
            get {
                return this.pagerField;
            }
            set {
                this.pagerField = value;
            }
        }
        
        /// <remarks/>
        public string PagerPIN {
            get {
                return this.pagerPINField;
            }
            set {
                this.pagerPINField = value;
            }
        }
        
        /// <remarks/>
        public string AltPhone {
            get {
                return this.altPhoneField;
            }
            set {
                this.altPhoneField = value;
            }
        }
        
        /// <remarks/>
        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        /// <remarks/>
        public string SSN {
            get {
                return this.sSNField;
            }
            set {
                this.sSNField = value;
            }
        }
        
        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AdditionalContactRef")]
        public AdditionalContactRef[] AdditionalContactRef {
            get {
                return this.additionalContactRefField;
            }
            set {
                this.additionalContactRefField = value;
            }
        }
        
        /// <remarks/>
        public EmergencyContacts EmergencyContacts {
            get {
                return this.emergencyContactsField;
            }
            set {
                this.emergencyContactsField = value;
            }
        }
        
        /// <remarks/>
        public EmployeeType EmployeeType {
            get {
                return this.employeeTypeField;
            }
            set {
                this.employeeTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmployeeTypeSpecified {
            get {
                return this.employeeTypeFieldSpecified;
            }
            set {
                this.employeeTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public PartOrFullTime PartOrFullTime {
            get {
                return this.partOrFullTimeField;
            }
            set {
                this.partOrFullTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartOrFullTimeSpecified {
            get {
                return this.partOrFullTimeFieldSpecified;
            }
            set {
                this.partOrFullTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Exempt Exempt {
            get {
                return this.exemptField;
            }
            set {
                this.exemptField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExemptSpecified {
            get {
                return this.exemptFieldSpecified;
            }
            set {
                this.exemptFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public KeyEmployee KeyEmployee {
            get {
                return this.keyEmployeeField;
            }
            set {
                this.keyEmployeeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeyEmployeeSpecified {
            get {
                return this.keyEmployeeFieldSpecified;
            }
            set {
                this.keyEmployeeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Gender Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenderSpecified {
            get {
                return this.genderFieldSpecified;
            }
            set {
                this.genderFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string HiredDate {
            get {
                return this.hiredDateField;
            }
            set {
                this.hiredDateField = value;
            }
        }
        
        /// <remarks/>
        public string OriginalHireDate {
            get {
                return this.originalHireDateField;
            }
            set {
                this.originalHireDateField = value;
            }
        }
        
        /// <remarks/>
        public string AdjustedServiceDate {
            get {
                return this.adjustedServiceDateField;
            }
            set {
                this.adjustedServiceDateField = value;
            }
        }
        
        /// <remarks/>
        public string ReleasedDate {
            get {
                return this.releasedDateField;
            }
            set {
                this.releasedDateField = value;
            }
        }
        
        /// <remarks/>
        public string BirthDate {
            get {
                return this.birthDateField;
            }
            set {
                this.birthDateField = value;
            }
        }
        
        /// <remarks/>
        public USCitizen USCitizen {
            get {
                return this.uSCitizenField;
            }
            set {
                this.uSCitizenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool USCitizenSpecified {
            get {
                return this.uSCitizenFieldSpecified;
            }
            set {
                this.uSCitizenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Ethnicity Ethnicity {
            get {
                return this.ethnicityField;
            }
            set {
                this.ethnicityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EthnicitySpecified {
            get {
                return this.ethnicityFieldSpecified;
            }
            set {
                this.ethnicityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Disabled Disabled {
            get {
                return this.disabledField;
            }
            set {
                this.disabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisabledSpecified {
            get {
                return this.disabledFieldSpecified;
            }
            set {
                this.disabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DisabilityDesc {
            get {
                return this.disabilityDescField;
            }
            set {
                this.disabilityDescField = value;
            }
        }
        
        /// <remarks/>
        public OnFile OnFile {
            get {
                return this.onFileField;
            }
            set {
                this.onFileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnFileSpecified {
            get {
                return this.onFileFieldSpecified;
            }
            set {
                this.onFileFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string WorkAuthExpireDate {
            get {
                return this.workAuthExpireDateField;
            }
            set {
                this.workAuthExpireDateField = value;
            }
        }
        
        /// <remarks/>
        public USVeteran USVeteran {
            get {
                return this.uSVeteranField;
            }
            set {
                this.uSVeteranField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool USVeteranSpecified {
            get {
                return this.uSVeteranFieldSpecified;
            }
            set {
                this.uSVeteranFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public MilitaryStatus MilitaryStatus {
            get {
                return this.militaryStatusField;
            }
            set {
                this.militaryStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MilitaryStatusSpecified {
            get {
                return this.militaryStatusFieldSpecified;
            }
            set {
                this.militaryStatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string AccountNumber {
            get {
                return this.accountNumberField;
            }
            set {
                this.accountNumberField = value;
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
        [System.Xml.Serialization.XmlElementAttribute("AdditionalNotesRet")]
        public AdditionalNotesRet[] AdditionalNotesRet {
            get {
                return this.additionalNotesRetField;
            }
            set {
                this.additionalNotesRetField = value;
            }
        }
        
        /// <remarks/>
        public BillingRateRef BillingRateRef {
            get {
                return this.billingRateRefField;
            }
            set {
                this.billingRateRefField = value;
            }
        }
        
        /// <remarks/>
        public EmployeePayrollInfo EmployeePayrollInfo {
            get {
                return this.employeePayrollInfoField;
            }
            set {
                this.employeePayrollInfoField = value;
            }
        }
        
        /// <remarks/>
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DataExtRet")]
        public DataExtRet[] DataExtRet {
            get {
                return this.dataExtRetField;
            }
            set {
                this.dataExtRetField = value;
            }
        }
    }
}
