namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationShipToAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallShipToAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnMaterialAuthorizationReturnToAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceEquipmentAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Address))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ApplicantAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InternationalAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmployeeAddressSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmployeeAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BusinessAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerAddressSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorAddressSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConstituentAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedBusinessAddress))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompanyAddress))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class AddressBase : BusinessObject {
        
        private string line1Field;
        
        private string line2Field;
        
        private string line3Field;
        
        private string cityField;
        
        private string stateField;
        
        private string postalCodeField;
        
        public string Line1 {
            get {
                return this.line1Field;
            }
            set {
                this.line1Field = value;
            }
        }
        
        public string Line2 {
            get {
                return this.line2Field;
            }
            set {
                this.line2Field = value;
            }
        }
        
        public string Line3 {
            get {
                return this.line3Field;
            }
            set {
                this.line3Field = value;
            }
        }
        
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }
    }
}
