using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class EmployeeCriteria : Criteria {
        
        private LikeRestrictionOfString employeeKeyIdField;
        
        private LikeRestrictionOfString familyNameField;
        
        private LikeRestrictionOfString givenNameField;
        
        private LikeRestrictionOfString employeeClassIdField;
        
        private LikeRestrictionOfString positionIdField;
        
        private LikeRestrictionOfString divisionIdField;
        
        private LikeRestrictionOfString workersCompensationIdField;
        
        private LikeRestrictionOfString departmentIdField;
        
        private LikeRestrictionOfString supervisorIdField;
        
        private LikeRestrictionOfString companyAddressIdField;
        
        private RestrictionOfNullableOfBoolean isActiveField;
        
        private EmployeeScope scopeField;
        
        public LikeRestrictionOfString EmployeeKeyId {
            get {
                return this.employeeKeyIdField;
            }
            set {
                this.employeeKeyIdField = value;
            }
        }
        
        public LikeRestrictionOfString FamilyName {
            get {
                return this.familyNameField;
            }
            set {
                this.familyNameField = value;
            }
        }
        
        public LikeRestrictionOfString GivenName {
            get {
                return this.givenNameField;
            }
            set {
                this.givenNameField = value;
            }
        }
        
        public LikeRestrictionOfString EmployeeClassId {
            get {
                return this.employeeClassIdField;
            }
            set {
                this.employeeClassIdField = value;
            }
        }
        
        public LikeRestrictionOfString PositionId {
            get {
                return this.positionIdField;
            }
            set {
                this.positionIdField = value;
            }
        }
        
        public LikeRestrictionOfString DivisionId {
            get {
                return this.divisionIdField;
            }
            set {
                this.divisionIdField = value;
            }
        }
        
        public LikeRestrictionOfString WorkersCompensationId {
            get {
                return this.workersCompensationIdField;
            }
            set {
                this.workersCompensationIdField = value;
            }
        }
        
        public LikeRestrictionOfString DepartmentId {
            get {
                return this.departmentIdField;
            }
            set {
                this.departmentIdField = value;
            }
        }
        
        public LikeRestrictionOfString SupervisorId {
            get {
                return this.supervisorIdField;
            }
            set {
                this.supervisorIdField = value;
            }
        }
        
        public LikeRestrictionOfString CompanyAddressId {
            get {
                return this.companyAddressIdField;
            }
            set {
                this.companyAddressIdField = value;
            }
        }
        
        public RestrictionOfNullableOfBoolean IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public EmployeeScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
    }
}
