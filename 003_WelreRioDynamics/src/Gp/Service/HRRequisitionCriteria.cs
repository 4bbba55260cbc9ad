using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class HRRequisitionCriteria : Criteria {
        
        private BetweenRestrictionOfNullableOfInt32 requisitionNumberField;
        
        private ListRestrictionOfNullableOfHRRequisitionStatus statusField;
        
        private LikeRestrictionOfString companyKeyField;
        
        private BetweenRestrictionOfNullableOfDateTime openingDateField;
        
        private BetweenRestrictionOfNullableOfDateTime internalPostDateField;
        
        private BetweenRestrictionOfNullableOfDateTime internalCloseDateField;
        
        private LikeRestrictionOfString managerKeyField;
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        public BetweenRestrictionOfNullableOfInt32 RequisitionNumber {
            get {
                return this.requisitionNumberField;
            }
            set {
                this.requisitionNumberField = value;
            }
        }
        
        public ListRestrictionOfNullableOfHRRequisitionStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public LikeRestrictionOfString CompanyKey {
            get {
                return this.companyKeyField;
            }
            set {
                this.companyKeyField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime OpeningDate {
            get {
                return this.openingDateField;
            }
            set {
                this.openingDateField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime InternalPostDate {
            get {
                return this.internalPostDateField;
            }
            set {
                this.internalPostDateField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime InternalCloseDate {
            get {
                return this.internalCloseDateField;
            }
            set {
                this.internalCloseDateField = value;
            }
        }
        
        public LikeRestrictionOfString ManagerKey {
            get {
                return this.managerKeyField;
            }
            set {
                this.managerKeyField = value;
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
    }
}
