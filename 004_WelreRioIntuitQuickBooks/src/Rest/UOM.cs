  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class UOM : IntuitEntity {
        
        private string nameField;
        
        private string abbrvField;
        
        private UOMBaseTypeEnum baseTypeField;
        
        private bool baseTypeFieldSpecified;
        
        private UOMConvUnit[] convUnitField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Abbrv {
            get {
                return this.abbrvField;
            }
            set {
                this.abbrvField = value;
            }
        }
        
        public UOMBaseTypeEnum BaseType {
            get {
                return this.baseTypeField;
            }
            set {
                this.baseTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BaseTypeSpecified {
            get {
                return this.baseTypeFieldSpecified;
            }
            set {
                this.baseTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ConvUnit")]
        public UOMConvUnit[] ConvUnit {
            get {
                return this.convUnitField;
            }
            set {
                this.convUnitField = value;
            }
        }
    }
}
