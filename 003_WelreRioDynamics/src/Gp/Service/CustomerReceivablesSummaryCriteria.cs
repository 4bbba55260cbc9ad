namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CustomerReceivablesSummaryCriteria : Criteria {
        
        private LikeRestrictionOfString customerIdField;
        
        private BetweenRestrictionOfNullableOfDateTime lastAgedDateField;
        
        private BetweenRestrictionOfNullableOfDateTime lastPaymentDateField;
        
        private BetweenRestrictionOfNullableOfDateTime lastTransactionDateField;
        
        private LikeRestrictionOfString salespersonIdField;
        
        private CustomerScope scopeField;
        
        /// <remarks/>
        public LikeRestrictionOfString CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime LastAgedDate {
            get {
                return this.lastAgedDateField;
            }
            set {
                this.lastAgedDateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime LastPaymentDate {
            get {
                return this.lastPaymentDateField;
            }
            set {
                this.lastPaymentDateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime LastTransactionDate {
            get {
                return this.lastTransactionDateField;
            }
            set {
                this.lastTransactionDateField = value;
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
