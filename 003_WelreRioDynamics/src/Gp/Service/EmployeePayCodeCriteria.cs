using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class EmployeePayCodeCriteria : Criteria {
        
        private LikeRestrictionOfString employeeKeyIdField;
        
        private LikeRestrictionOfString payCodeKeyIdField;
        
        private RestrictionOfNullableOfBoolean isInactiveField;
        
        private ListRestrictionOfNullableOfCompensationPeriod payPeriodField;
        
        private RestrictionOfNullableOfBoolean isTaxableField;
        
        private BetweenRestrictionOfNullableOfDecimal payRateField;
        
        private ListRestrictionOfNullableOfEmployeePayTypes payTypeField;
        
        public LikeRestrictionOfString EmployeeKeyId {
            get {
                return this.employeeKeyIdField;
            }
            set {
                this.employeeKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString PayCodeKeyId {
            get {
                return this.payCodeKeyIdField;
            }
            set {
                this.payCodeKeyIdField = value;
            }
        }
        
        public RestrictionOfNullableOfBoolean IsInactive {
            get {
                return this.isInactiveField;
            }
            set {
                this.isInactiveField = value;
            }
        }
        
        public ListRestrictionOfNullableOfCompensationPeriod PayPeriod {
            get {
                return this.payPeriodField;
            }
            set {
                this.payPeriodField = value;
            }
        }
        
        public RestrictionOfNullableOfBoolean IsTaxable {
            get {
                return this.isTaxableField;
            }
            set {
                this.isTaxableField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDecimal PayRate {
            get {
                return this.payRateField;
            }
            set {
                this.payRateField = value;
            }
        }
        
        public ListRestrictionOfNullableOfEmployeePayTypes PayType {
            get {
                return this.payTypeField;
            }
            set {
                this.payTypeField = value;
            }
        }
    }
}
