using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantApplicationCriteria : Criteria {
        
        private LikeRestrictionOfNullableOfInt32 sequenceKeyIdField;
        
        private LikeRestrictionOfNullableOfInt32 applicantKeyIdField;
        
        private LikeRestrictionOfString requisitionKeyIdField;
        
        private LikeRestrictionOfString divisionKeyIdField;
        
        private LikeRestrictionOfString departmentKeyIdField;
        
        private LikeRestrictionOfString positionKeyIdField;
        
        private ListRestrictionOfNullableOfApplicationStatus statusField;
        
        private BetweenRestrictionOfNullableOfDateTime dateAppliedField;
        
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
        
        public LikeRestrictionOfString RequisitionKeyId {
            get {
                return this.requisitionKeyIdField;
            }
            set {
                this.requisitionKeyIdField = value;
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
        
        public LikeRestrictionOfString PositionKeyId {
            get {
                return this.positionKeyIdField;
            }
            set {
                this.positionKeyIdField = value;
            }
        }
        
        public ListRestrictionOfNullableOfApplicationStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
    }
}
