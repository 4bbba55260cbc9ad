using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class EmployeeAddressCriteria : Criteria {
        
        private EmployeeScope scopeField;
        
        private LikeRestrictionOfString employeeKeyIdField;
        
        private LikeRestrictionOfString employeeAddressKeyIdField;
        
        private LikeRestrictionOfString phoneNumberField;
        
        private LikeRestrictionOfString addressField;
        
        private LikeRestrictionOfString cityField;
        
        private LikeRestrictionOfString stateField;
        
        private LikeRestrictionOfString postalCodeField;
        
        public EmployeeScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
        
        public LikeRestrictionOfString EmployeeKeyId {
            get {
                return this.employeeKeyIdField;
            }
            set {
                this.employeeKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString EmployeeAddressKeyId {
            get {
                return this.employeeAddressKeyIdField;
            }
            set {
                this.employeeAddressKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString PhoneNumber {
            get {
                return this.phoneNumberField;
            }
            set {
                this.phoneNumberField = value;
            }
        }
        
        public LikeRestrictionOfString Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public LikeRestrictionOfString City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public LikeRestrictionOfString State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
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
