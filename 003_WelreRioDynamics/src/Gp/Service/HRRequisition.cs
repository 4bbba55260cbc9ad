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
    public partial class HRRequisition : BusinessObject {
        
        private string companyCodeField;
        
        private PositionKey positionKeyField;
        
        private ManagerKey managerKeyField;
        
        private HRRequisitionNumberKey requisitionNumberField;
        
        private System.Nullable<HRRequisitionStatus> statusField;
        
        private DepartmentKey departmentKeyField;
        
        private DivisionKey divisionKeyField;
        
        private SupervisorKey supervisorKeyField;
        
        private System.Nullable<System.DateTime> internalPostDateField;
        
        private System.Nullable<System.DateTime> internalCloseDateField;
        
        private System.Nullable<System.DateTime> openingDateField;
        
        private string recruiterField;
        
        private System.Nullable<HRRequisitionPostingType> jobPostingTypeField;
        
        private HRRequisitionAdvertisingList advertisingListField;
        
        private System.Nullable<int> positionsAvailableField;
        
        private System.Nullable<int> positionsFilledField;
        
        private System.Nullable<int> applicantsAppliedField;
        
        private System.Nullable<int> applicantsInterviewedField;
        
        private HRRequisitionCosts requisitionCostsField;
        
        private string lastModifiedByField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        public string CompanyCode {
            get {
                return this.companyCodeField;
            }
            set {
                this.companyCodeField = value;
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
        
        public ManagerKey ManagerKey {
            get {
                return this.managerKeyField;
            }
            set {
                this.managerKeyField = value;
            }
        }
        
        public HRRequisitionNumberKey RequisitionNumber {
            get {
                return this.requisitionNumberField;
            }
            set {
                this.requisitionNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<HRRequisitionStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public DivisionKey DivisionKey {
            get {
                return this.divisionKeyField;
            }
            set {
                this.divisionKeyField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> InternalPostDate {
            get {
                return this.internalPostDateField;
            }
            set {
                this.internalPostDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> InternalCloseDate {
            get {
                return this.internalCloseDateField;
            }
            set {
                this.internalCloseDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> OpeningDate {
            get {
                return this.openingDateField;
            }
            set {
                this.openingDateField = value;
            }
        }
        
        public string Recruiter {
            get {
                return this.recruiterField;
            }
            set {
                this.recruiterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<HRRequisitionPostingType> JobPostingType {
            get {
                return this.jobPostingTypeField;
            }
            set {
                this.jobPostingTypeField = value;
            }
        }
        
        public HRRequisitionAdvertisingList AdvertisingList {
            get {
                return this.advertisingListField;
            }
            set {
                this.advertisingListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> PositionsAvailable {
            get {
                return this.positionsAvailableField;
            }
            set {
                this.positionsAvailableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> PositionsFilled {
            get {
                return this.positionsFilledField;
            }
            set {
                this.positionsFilledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ApplicantsApplied {
            get {
                return this.applicantsAppliedField;
            }
            set {
                this.applicantsAppliedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ApplicantsInterviewed {
            get {
                return this.applicantsInterviewedField;
            }
            set {
                this.applicantsInterviewedField = value;
            }
        }
        
        public HRRequisitionCosts RequisitionCosts {
            get {
                return this.requisitionCostsField;
            }
            set {
                this.requisitionCostsField = value;
            }
        }
        
        public string LastModifiedBy {
            get {
                return this.lastModifiedByField;
            }
            set {
                this.lastModifiedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
    }
}
