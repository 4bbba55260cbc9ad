namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Applicant : BusinessObject {
        
        private System.Nullable<bool> isDisabledVeteranField;
        
        private SequenceKey sequenceKeyField;
        
        private ApplicantAddress addressField;
        
        private string taxIdentifierField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string middleNameField;
        
        private System.Nullable<System.DateTime> dateAppliedField;
        
        private HRRequisitionNumberKey hRRequisistionKeyField;
        
        private string companyCodeField;
        
        private DivisionKey divisionKeyField;
        
        private DepartmentKey departmentKeyField;
        
        private PositionKey positionKeyField;
        
        private string locationField;
        
        private System.Nullable<ApplicationStatus> applicationStatusField;
        
        private ApplicationRejectionInformation rejectionInformationField;
        
        private System.Nullable<bool> isWillRelocateField;
        
        private System.Nullable<bool> isReplyLetterSentField;
        
        private ApplicationColor applicationColorField;
        
        private ApplicationReferenceInformation referenceInformationField;
        
        private System.Nullable<Gender> genderField;
        
        private System.Nullable<Ethnicity> ethnicityField;
        
        private System.Nullable<bool> isDisabledField;
        
        private System.Nullable<bool> isVeteranField;
        
        private System.Nullable<bool> isVietnamEraVeteranField;
        
        private System.Nullable<bool> isOtherVeteranField;
        
        private System.Nullable<AgeCode> ageCodeField;
        
        private ApplicantApplication[] applicationsField;
        
        private ApplicantSkill[] skillsField;
        
        private ApplicantReference[] referencesField;
        
        private ApplicantEducation[] schoolsField;
        
        private ApplicantTest[] testsField;
        
        private ApplicantInterview[] interviewsField;
        
        private ApplicantWorkHistory[] previousEmployersField;
        
        private ApplicantKey applicantKeyField;
        
        private string lastModifiedByField;
        
        private System.DateTime lastModifiedDateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDisabledVeteran {
            get {
                return this.isDisabledVeteranField;
            }
            set {
                this.isDisabledVeteranField = value;
            }
        }
        
        /// <remarks/>
        public SequenceKey SequenceKey {
            get {
                return this.sequenceKeyField;
            }
            set {
                this.sequenceKeyField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantAddress Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        /// <remarks/>
        public string TaxIdentifier {
            get {
                return this.taxIdentifierField;
            }
            set {
                this.taxIdentifierField = value;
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
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateApplied {
            get {
                return this.dateAppliedField;
            }
            set {
                this.dateAppliedField = value;
            }
        }
        
        /// <remarks/>
        public HRRequisitionNumberKey HRRequisistionKey {
            get {
                return this.hRRequisistionKeyField;
            }
            set {
                this.hRRequisistionKeyField = value;
            }
        }
        
        /// <remarks/>
        public string CompanyCode {
            get {
                return this.companyCodeField;
            }
            set {
                this.companyCodeField = value;
            }
        }
        
        /// <remarks/>
        public DivisionKey DivisionKey {
            get {
                return this.divisionKeyField;
            }
            set {
                this.divisionKeyField = value;
            }
        }
        
        /// <remarks/>
        public DepartmentKey DepartmentKey {
            get {
                return this.departmentKeyField;
            }
            set {
                this.departmentKeyField = value;
            }
        }
        
        /// <remarks/>
        public PositionKey PositionKey {
            get {
                return this.positionKeyField;
            }
            set {
                this.positionKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ApplicationStatus> ApplicationStatus {
            get {
                return this.applicationStatusField;
            }
            set {
                this.applicationStatusField = value;
            }
        }
        
        /// <remarks/>
        public ApplicationRejectionInformation RejectionInformation {
            get {
                return this.rejectionInformationField;
            }
            set {
                this.rejectionInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsWillRelocate {
            get {
                return this.isWillRelocateField;
            }
            set {
                this.isWillRelocateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsReplyLetterSent {
            get {
                return this.isReplyLetterSentField;
            }
            set {
                this.isReplyLetterSentField = value;
            }
        }
        
        /// <remarks/>
        public ApplicationColor ApplicationColor {
            get {
                return this.applicationColorField;
            }
            set {
                this.applicationColorField = value;
            }
        }
        
        /// <remarks/>
        public ApplicationReferenceInformation ReferenceInformation {
            get {
                return this.referenceInformationField;
            }
            set {
                this.referenceInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<Gender> Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<Ethnicity> Ethnicity {
            get {
                return this.ethnicityField;
            }
            set {
                this.ethnicityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDisabled {
            get {
                return this.isDisabledField;
            }
            set {
                this.isDisabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVeteran {
            get {
                return this.isVeteranField;
            }
            set {
                this.isVeteranField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVietnamEraVeteran {
            get {
                return this.isVietnamEraVeteranField;
            }
            set {
                this.isVietnamEraVeteranField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOtherVeteran {
            get {
                return this.isOtherVeteranField;
            }
            set {
                this.isOtherVeteranField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<AgeCode> AgeCode {
            get {
                return this.ageCodeField;
            }
            set {
                this.ageCodeField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantApplication[] Applications {
            get {
                return this.applicationsField;
            }
            set {
                this.applicationsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantSkill[] Skills {
            get {
                return this.skillsField;
            }
            set {
                this.skillsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantReference[] References {
            get {
                return this.referencesField;
            }
            set {
                this.referencesField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantEducation[] Schools {
            get {
                return this.schoolsField;
            }
            set {
                this.schoolsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantTest[] Tests {
            get {
                return this.testsField;
            }
            set {
                this.testsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantInterview[] Interviews {
            get {
                return this.interviewsField;
            }
            set {
                this.interviewsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantWorkHistory[] PreviousEmployers {
            get {
                return this.previousEmployersField;
            }
            set {
                this.previousEmployersField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantKey ApplicantKey {
            get {
                return this.applicantKeyField;
            }
            set {
                this.applicantKeyField = value;
            }
        }
        
        /// <remarks/>
        public string LastModifiedBy {
            get {
                return this.lastModifiedByField;
            }
            set {
                this.lastModifiedByField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
    }
}
