namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class DateTypeCustomFieldDefinition : CustomFieldDefinition {
        
        private System.DateTime defaultDateField;
        
        private bool defaultDateFieldSpecified;
        
        private System.DateTime minDateField;
        
        private bool minDateFieldSpecified;
        
        private System.DateTime maxDateField;
        
        private bool maxDateFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DefaultDate {
            get {
                return this.defaultDateField;
            }
            set {
                this.defaultDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultDateSpecified {
            get {
                return this.defaultDateFieldSpecified;
            }
            set {
                this.defaultDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime MinDate {
            get {
                return this.minDateField;
            }
            set {
                this.minDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinDateSpecified {
            get {
                return this.minDateFieldSpecified;
            }
            set {
                this.minDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime MaxDate {
            get {
                return this.maxDateField;
            }
            set {
                this.maxDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxDateSpecified {
            get {
                return this.maxDateFieldSpecified;
            }
            set {
                this.maxDateFieldSpecified = value;
            }
        }
    }
}
