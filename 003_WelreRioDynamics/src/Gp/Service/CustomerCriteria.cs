namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CustomerCriteria : Criteria {
        
        private BetweenRestrictionOfString idField;
        
        private LikeRestrictionOfString nameField;
        
        private RestrictionOfNullableOfBoolean isActiveField;
        
        private RestrictionOfNullableOfBoolean isOnHoldField;
        
        private LikeRestrictionOfString salespersonIdField;
        
        private LikeRestrictionOfString classIdField;
        
        private LikeRestrictionOfString corporateAccountIdField;
        
        private LikeRestrictionOfString stateField;
        
        private LikeRestrictionOfString phoneNumberField;
        
        private BetweenRestrictionOfNullableOfDateTime createdDateField;
        
        private BetweenRestrictionOfNullableOfDateTime modifiedDateField;
        
        private BetweenRestrictionOfNullableOfDateTime lastModifiedDateField;
        
        private CustomerScope scopeField;
        
        /// <remarks/>
        public BetweenRestrictionOfString Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public RestrictionOfNullableOfBoolean IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        public RestrictionOfNullableOfBoolean IsOnHold {
            get {
                return this.isOnHoldField;
            }
            set {
                this.isOnHoldField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString SalespersonId {
            get {
                return this.salespersonIdField;
            }
            set {
                this.salespersonIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString ClassId {
            get {
                return this.classIdField;
            }
            set {
                this.classIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString CorporateAccountId {
            get {
                return this.corporateAccountIdField;
            }
            set {
                this.corporateAccountIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString PhoneNumber {
            get {
                return this.phoneNumberField;
            }
            set {
                this.phoneNumberField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public CustomerScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
    }
}
