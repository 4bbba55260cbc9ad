namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostedPayablesVendorPaymentSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesFinanceCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesVendorPayment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesMiscellaneousCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostedPayablesVendorPayment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PayablesInvoice))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class PayablesDebitDocument : PayablesDocument {
        
        private PayablesTerms termsField;
        
        private MoneyAmount writeoffAmountField;
        
        private PayablesPayment paymentField;
        
        private MoneyAmount totalPaymentsField;
        
        /// <remarks/>
        public PayablesTerms Terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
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
        public PayablesPayment Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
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
    }
}
