using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantInterviewCriteria : Criteria {
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString departmentKeyIdField;
        
        private LikeRestrictionOfString divisionKeyIdField;
        
        private LikeRestrictionOfString positionKeyIdField;
        
        private BetweenRestrictionOfNullableOfDateTime dateAppliedField;
        
        private BetweenRestrictionOfNullableOfDateTime interviewDateField;
        
        private LikeRestrictionOfString interviewTypeKeyIdField;
        
        public LikeRestrictionOfNullableOfInt32 ApplicantKeyId {
            get {
                return this.applicantKeyIdField;
            }
            set {
                this.applicantKeyIdField = value;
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

        public LikeRestrictionOfString DivisionKeyId {
            get {
                return this.divisionKeyIdField;
            }
            set {
                this.divisionKeyIdField = value;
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
        
        public BetweenRestrictionOfNullableOfDateTime DateApplied {
            get {
                return this.dateAppliedField;
            }
            set {
                this.dateAppliedField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime InterviewDate {
            get {
                return this.interviewDateField;
            }
            set {
                this.interviewDateField = value;
            }
        }
        
        public LikeRestrictionOfString InterviewTypeKeyId {
            get {
                return this.interviewTypeKeyIdField;
            }
            set {
                this.interviewTypeKeyIdField = value;
            }
        }
    }
}
