namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesFinanceCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesServiceRepair))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesDebitMemo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReceivablesInvoice))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ReceivablesDebitDocument : ReceivablesDocument {
        
        private ReceivablesPayment paymentField;
        
        private ReceivablesTerms termsField;
        
        private MoneyAmount writeoffAmountField;
        
        private MoneyAmount gSTDiscountAmountField;
        
        private PaymentTermsKey paymentTermsKeyField;
        
        public ReceivablesPayment Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
        
        public ReceivablesTerms Terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
            }
        }
        
        public MoneyAmount WriteoffAmount {
            get {
                return this.writeoffAmountField;
            }
            set {
                this.writeoffAmountField = value;
            }
        }
        
        public MoneyAmount GSTDiscountAmount {
            get {
                return this.gSTDiscountAmountField;
            }
            set {
                this.gSTDiscountAmountField = value;
            }
        }
        
        public PaymentTermsKey PaymentTermsKey {
            get {
                return this.paymentTermsKeyField;
            }
            set {
                this.paymentTermsKeyField = value;
            }
        }
    }
}
