using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantCriteria : Criteria {
        
        private LikeRestrictionOfNullableOfInt32 requisitionKeyIdField;
        
        private LikeRestrictionOfString firstNameField;
        
        private LikeRestrictionOfString lastNameField;
        
        private LikeRestrictionOfString positionKeyIdField;
        
        private LikeRestrictionOfString divisionKeyIdField;
        
        private LikeRestrictionOfString departmentKeyIdField;
        
        private ListRestrictionOfNullableOfApplicationStatus applicationStatusField;
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        public LikeRestrictionOfNullableOfInt32 RequisitionKeyId {
            get {
                return this.requisitionKeyIdField;
            }
            set {
                this.requisitionKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        public LikeRestrictionOfString LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        public LikeRestrictionOfString PositionKeyId {
            get {
                return this.positionKeyIdField;
            }
            set {
                this.positionKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString DivisionKeyId {
            get {
                return this.divisionKeyIdField;
            }
            set {
                this.divisionKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString DepartmentKeyId {
            get {
                return this.departmentKeyIdField;
            }
            set {
                this.departmentKeyIdField = value;
            }
        }
        
        public ListRestrictionOfNullableOfApplicationStatus ApplicationStatus {
            get {
                return this.applicationStatusField;
            }
            set {
                this.applicationStatusField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        public LikeRestrictionOfNullableOfInt32 ApplicantKeyId {
            get {
                return this.applicantKeyIdField;
            }
            set {
                this.applicantKeyIdField = value;
            }
        }
    }
}
