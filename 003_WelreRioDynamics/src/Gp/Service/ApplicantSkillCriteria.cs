using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantSkillCriteria : Criteria {
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString skillKeyIdField;
        
        private LikeRestrictionOfNullableOfInt32 proficiencyField;
        
        public LikeRestrictionOfNullableOfInt32 ApplicantKeyId {
            get {
                return this.applicantKeyIdField;
            }
            set {
                this.applicantKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString SkillKeyId {
            get {
                return this.skillKeyIdField;
            }
            set {
                this.skillKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfNullableOfInt32 Proficiency {
            get {
                return this.proficiencyField;
            }
            set {
                this.proficiencyField = value;
            }
        }
    }
}
