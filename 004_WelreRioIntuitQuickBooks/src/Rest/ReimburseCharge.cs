namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("ReimburseCharge", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class ReimburseCharge : Transaction {
        
        private ReferenceType customerRefField;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        public ReferenceType CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
    }
}
