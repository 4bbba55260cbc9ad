namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CustomerAddressCriteria : Criteria {
        
        private CustomerScope scopeField;
        
        private LikeRestrictionOfString salesPersonKeyIdField;
        
        private LikeRestrictionOfString salesTerritoryKeyIdField;
        
        private LikeRestrictionOfString customerAddressKeyIdField;
        
        private LikeRestrictionOfString customerKeyIdField;
        
        private LikeRestrictionOfString phoneNumberField;
        
        private LikeRestrictionOfString addressField;
        
        private LikeRestrictionOfString cityField;
        
        private LikeRestrictionOfString stateField;
        
        private LikeRestrictionOfString postalCodeField;
        
        /// <remarks/>
        public CustomerScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }

        /// <remarks/>
        public LikeRestrictionOfString SalesPersonKeyId {
            get {
                return this.salesPersonKeyIdField;
            }
            set {
                this.salesPersonKeyIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString SalesTerritoryKeyId {
            get {
                return this.salesTerritoryKeyIdField;
            }
            set {
                this.salesTerritoryKeyIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString CustomerAddressKeyId {
            get {
                return this.customerAddressKeyIdField;
            }
            set {
                this.customerAddressKeyIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString CustomerKeyId {
            get {
                return this.customerKeyIdField;
            }
            set {
                this.customerKeyIdField = value;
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
        public LikeRestrictionOfString Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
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
        public LikeRestrictionOfString PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }
    }
}
