using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantWorkHistoryCriteria : Criteria {
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString employerField;
        
        private BetweenRestrictionOfNullableOfDecimal wageField;
        
        private BetweenRestrictionOfString yearsOfExperienceField;
        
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
        
        public LikeRestrictionOfString Employer {
            get {
                return this.employerField;
            }
            set {
                this.employerField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDecimal Wage {
            get {
                return this.wageField;
            }
            set {
                this.wageField = value;
            }
        }
        
        public BetweenRestrictionOfString YearsOfExperience {
            get {
                return this.yearsOfExperienceField;
            }
            set {
                this.yearsOfExperienceField = value;
            }
        }
    }
}
