using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantReferenceCriteria : Criteria {
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString referenceNameField;
        
        private LikeRestrictionOfString relationshipField;
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private LikeRestrictionOfString companyNameField;
        
        public LikeRestrictionOfNullableOfInt32 ApplicantKeyId {
            get {
                return this.applicantKeyIdField;
            }
            set {
                this.applicantKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString ReferenceName {
            get {
                return this.referenceNameField;
            }
            set {
                this.referenceNameField = value;
            }
        }
        
        public LikeRestrictionOfString Relationship {
            get {
                return this.relationshipField;
            }
            set {
                this.relationshipField = value;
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
        
        public LikeRestrictionOfString CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
            }
        }
    }
}
