namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("StringTypeCustomFieldDefinition", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class StringTypeCustomFieldDefinition : CustomFieldDefinition {
        
        private string defaultStringField;
        
        private string regularExpressionField;
        
        private int maxLengthField;
        
        private bool maxLengthFieldSpecified;
        
        public string DefaultString {
            get {
                return this.defaultStringField;
            }
            set {
                this.defaultStringField = value;
            }
        }
        
        public string RegularExpression {
            get {
                return this.regularExpressionField;
            }
            set {
                this.regularExpressionField = value;
            }
        }
        
        public int MaxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLengthSpecified {
            get {
                return this.maxLengthFieldSpecified;
            }
            set {
                this.maxLengthFieldSpecified = value;
            }
        }
    }
}
