  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class CustomField {
        
        private string definitionIdField;
        
        private string nameField;
        
        private CustomFieldTypeEnum typeField;
        
        private object itemField;
        
        public string DefinitionId {
            get {
                return this.definitionIdField;
            }
            set {
                this.definitionIdField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public CustomFieldTypeEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BooleanValue", typeof(bool))]
        [System.Xml.Serialization.XmlElementAttribute("DateValue", typeof(System.DateTime), DataType="date")]
        [System.Xml.Serialization.XmlElementAttribute("NumberValue", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("StringValue", typeof(string))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
