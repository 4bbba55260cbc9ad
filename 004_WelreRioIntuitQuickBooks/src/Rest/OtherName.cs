namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class OtherName : NameBase {
        
        private string acctNumField;
        
        private PhysicalAddress primaryAddrField;
        
        private PhysicalAddress[] otherAddrField;
        
        private IntuitAnyType otherNameExField;
        
        public string AcctNum {
            get {
                return this.acctNumField;
            }
            set {
                this.acctNumField = value;
            }
        }
        
        public PhysicalAddress PrimaryAddr {
            get {
                return this.primaryAddrField;
            }
            set {
                this.primaryAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OtherAddr")]
        public PhysicalAddress[] OtherAddr {
            get {
                return this.otherAddrField;
            }
            set {
                this.otherAddrField = value;
            }
        }
        
        public IntuitAnyType OtherNameEx {
            get {
                return this.otherNameExField;
            }
            set {
                this.otherNameExField = value;
            }
        }
    }
}
