using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantTestCriteria : Criteria {
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private LikeRestrictionOfString testCodeKeyIdField;
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private BetweenRestrictionOfNullableOfDateTime testDateField;
        
        private LikeRestrictionOfString scoreField;
        
        public BetweenRestrictionOfNullableOfDateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        public LikeRestrictionOfString TestCodeKeyId {
            get {
                return this.testCodeKeyIdField;
            }
            set {
                this.testCodeKeyIdField = value;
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
        
        public BetweenRestrictionOfNullableOfDateTime TestDate {
            get {
                return this.testDateField;
            }
            set {
                this.testDateField = value;
            }
        }
        
        public LikeRestrictionOfString Score {
            get {
                return this.scoreField;
            }
            set {
                this.scoreField = value;
            }
        }
    }
}
