namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("SalesRep", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class SalesRep : IntuitEntity {
        
        private SalesRepTypeEnum nameOfField;
        
        private bool nameOfFieldSpecified;
        
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private ReferenceType itemField;
        
        private ItemChoiceType3 itemElementNameField;
        
        private string initialsField;
        
        private IntuitAnyType salesRepExField;
        
        public SalesRepTypeEnum NameOf {
            get {
                return this.nameOfField;
            }
            set {
                this.nameOfField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NameOfSpecified {
            get {
                return this.nameOfFieldSpecified;
            }
            set {
                this.nameOfFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("EmployeeRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public ReferenceType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType3 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string Initials {
            get {
                return this.initialsField;
            }
            set {
                this.initialsField = value;
            }
        }
        
        public IntuitAnyType SalesRepEx {
            get {
                return this.salesRepExField;
            }
            set {
                this.salesRepExField = value;
            }
        }
    }
}
