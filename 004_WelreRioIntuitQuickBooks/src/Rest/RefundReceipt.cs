namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("RefundReceipt", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class RefundReceipt : SalesTransaction {
        
        private decimal remainingCreditField;
        
        private bool remainingCreditFieldSpecified;
        
        private IntuitAnyType refundReceiptExField;
        
        public decimal RemainingCredit {
            get {
                return this.remainingCreditField;
            }
            set {
                this.remainingCreditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RemainingCreditSpecified {
            get {
                return this.remainingCreditFieldSpecified;
            }
            set {
                this.remainingCreditFieldSpecified = value;
            }
        }
        
        public IntuitAnyType RefundReceiptEx {
            get {
                return this.refundReceiptExField;
            }
            set {
                this.refundReceiptExField = value;
            }
        }
    }
}
