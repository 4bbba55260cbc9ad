namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class CurrencyPrefs {
        private bool multiCurrencyEnabledField;

        private bool multiCurrencyEnabledFieldSpecified;

        private ReferenceType homeCurrencyField;

        public bool MultiCurrencyEnabled {
            get {
                return this.multiCurrencyEnabledField;
            }
            set {
                this.multiCurrencyEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultiCurrencyEnabledSpecified {
            get {
                return this.multiCurrencyEnabledFieldSpecified;
            }
            set {
                this.multiCurrencyEnabledFieldSpecified = value;
            }
        }
        
        public ReferenceType HomeCurrency {
            get {
                return this.homeCurrencyField;
            }
            set {
                this.homeCurrencyField = value;
            }
        }
    }
}
