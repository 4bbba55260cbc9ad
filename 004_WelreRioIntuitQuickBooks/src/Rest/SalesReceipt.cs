namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("SalesReceipt", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class SalesReceipt : SalesTransaction {
        
        private IntuitAnyType salesReceiptExField;
        
        private decimal lessCISField;
        
        private bool lessCISFieldSpecified;
        
        public IntuitAnyType SalesReceiptEx {
            get {
                return this.salesReceiptExField;
            }
            set {
                this.salesReceiptExField = value;
            }
        }
        
        public decimal LessCIS {
            get {
                return this.lessCISField;
            }
            set {
                this.lessCISField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LessCISSpecified {
            get {
                return this.lessCISFieldSpecified;
            }
            set {
                this.lessCISFieldSpecified = value;
            }
        }
    }
}
