using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantEducationCriteria : Criteria {
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private LikeRestrictionOfNullableOfInt32 sequenceKeyIdField;
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString degreeField;
        
        private LikeRestrictionOfString schoolField;
        
        private LikeRestrictionOfString majorField;
        
        private LikeRestrictionOfString gradePointAverageField;
        
        private LikeRestrictionOfString yearGraduatedField;
        
        public BetweenRestrictionOfNullableOfDateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        public LikeRestrictionOfNullableOfInt32 SequenceKeyId {
            get {
                return this.sequenceKeyIdField;
            }
            set {
                this.sequenceKeyIdField = value;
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
        
        public LikeRestrictionOfString Degree {
            get {
                return this.degreeField;
            }
            set {
                this.degreeField = value;
            }
        }
        
        public LikeRestrictionOfString School {
            get {
                return this.schoolField;
            }
            set {
                this.schoolField = value;
            }
        }
        
        public LikeRestrictionOfString Major {
            get {
                return this.majorField;
            }
            set {
                this.majorField = value;
            }
        }
        
        public LikeRestrictionOfString GradePointAverage {
            get {
                return this.gradePointAverageField;
            }
            set {
                this.gradePointAverageField = value;
            }
        }
        
        public LikeRestrictionOfString YearGraduated {
            get {
                return this.yearGraduatedField;
            }
            set {
                this.yearGraduatedField = value;
            }
        }
    }
}
