namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PayablesReturn : PayablesCreditDocument {
        
        private MoneyAmount discountReturnedAmountField;
        
        private MoneyAmount writeoffAmountField;
        
        private MoneyAmount totalPaymentsField;
        
        private PayablesPayment paymentField;
        
        /// <remarks/>
        public MoneyAmount DiscountReturnedAmount {
            get {
                return this.discountReturnedAmountField;
            }
            set {
                this.discountReturnedAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount WriteoffAmount {
            get {
                return this.writeoffAmountField;
            }
            set {
                this.writeoffAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalPayments {
            get {
                return this.totalPaymentsField;
            }
            set {
                this.totalPaymentsField = value;
            }
        }
        
        /// <remarks/>
        public PayablesPayment Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
    }
}
