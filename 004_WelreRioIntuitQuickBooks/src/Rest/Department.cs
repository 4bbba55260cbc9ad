namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Department : IntuitEntity {
        
        private string nameField;
        
        private bool subDepartmentField;
        
        private bool subDepartmentFieldSpecified;
        
        private ReferenceType parentRefField;
        
        private string fullyQualifiedNameField;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private IntuitAnyType departmentExField;
        
        private PhysicalAddress addressField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool SubDepartment {
            get {
                return this.subDepartmentField;
            }
            set {
                this.subDepartmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubDepartmentSpecified {
            get {
                return this.subDepartmentFieldSpecified;
            }
            set {
                this.subDepartmentFieldSpecified = value;
            }
        }
        
        public ReferenceType ParentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        public string FullyQualifiedName {
            get {
                return this.fullyQualifiedNameField;
            }
            set {
                this.fullyQualifiedNameField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified {
            get {
                return this.activeFieldSpecified;
            }
            set {
                this.activeFieldSpecified = value;
            }
        }
        
        public IntuitAnyType DepartmentEx {
            get {
                return this.departmentExField;
            }
            set {
                this.departmentExField = value;
            }
        }
        
        public PhysicalAddress Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
    }
}
