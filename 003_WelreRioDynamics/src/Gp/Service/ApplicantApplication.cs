namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantApplication : BusinessObject {
        
        private string companyCodeField;
        
        private ApplicantSequenceKey applicantApplicationKeyField;
        
        private HRRequisitionNumberKey requisitionKeyField;
        
        private DivisionKey divisionKeyField;
        
        private DepartmentKey departmentKeyField;
        
        private PositionKey positionKeyField;
        
        private System.DateTime dateAppliedField;
        
        private System.Nullable<ApplicationStatus> statusField;
        
        private string locationField;
        
        private System.Nullable<bool> isWillRelocateField;
        
        private System.Nullable<bool> isReplyLetterSentField;
        
        private string lastModifiedByField;
        
        private System.DateTime lastModifiedDateField;
        
        private ApplicationRejectionInformation rejectionInfomationField;
        
        private ApplicationReferenceInformation referenceInformationField;
        
        private ApplicationColor colorField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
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
        public ApplicantSequenceKey ApplicantApplicationKey {
            get {
                return this.applicantApplicationKeyField;
            }
            set {
                this.applicantApplicationKeyField = value;
            }
        }
        
        /// <remarks/>
        public HRRequisitionNumberKey RequisitionKey {
            get {
                return this.requisitionKeyField;
            }
            set {
                this.requisitionKeyField = value;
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
        public System.DateTime DateApplied {
            get {
                return this.dateAppliedField;
            }
            set {
                this.dateAppliedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ApplicationStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        /// <remarks/>
        public ApplicationRejectionInformation RejectionInfomation {
            get {
                return this.rejectionInfomationField;
            }
            set {
                this.rejectionInfomationField = value;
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
        public ApplicationColor Color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
}
