namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Payment : Transaction {
        
        private ReferenceType customerRefField;
        
        private ReferenceType remitToRefField;
        
        private ReferenceType aRAccountRefField;
        
        private ReferenceType depositToAccountRefField;
        
        private ReferenceType paymentMethodRefField;
        
        private string paymentRefNumField;
        
        private PaymentTypeEnum paymentTypeField;

        private bool paymentTypeFieldSpecified;
        
        private System.Object itemField;
        
        private decimal totalAmtField;

        private bool totalAmtFieldSpecified;
        
        private decimal unappliedAmtField;

        private bool unappliedAmtFieldSpecified;

        private bool processPaymentField;
        
        private bool processPaymentFieldSpecified;
        
        private IntuitAnyType paymentExField;
        
        public ReferenceType CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public ReferenceType RemitToRef {
            get {
                return this.remitToRefField;
            }
            set {
                this.remitToRefField = value;
            }
        }
        
        public ReferenceType ARAccountRef {
            get {
                return this.aRAccountRefField;
            }
            set {
                this.aRAccountRefField = value;
            }
        }
        
        public ReferenceType DepositToAccountRef {
            get {
                return this.depositToAccountRefField;
            }
            set {
                this.depositToAccountRefField = value;
            }
        }
        
        public ReferenceType PaymentMethodRef {
            get {
                return this.paymentMethodRefField;
            }
            set {
                this.paymentMethodRefField = value;
            }
        }
        
        public string PaymentRefNum {
            get {
                return this.paymentRefNumField;
            }
            set {
                this.paymentRefNumField = value;
            }
        }
        
        public PaymentTypeEnum PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentTypeSpecified {
            get {
                return this.paymentTypeFieldSpecified;
            }
            set {
                this.paymentTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CheckPayment", typeof(CheckPayment))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardPayment", typeof(CreditCardPayment))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public decimal TotalAmt {
            get {
                return this.totalAmtField;
            }
            set {
                this.totalAmtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmtSpecified {
            get {
                return this.totalAmtFieldSpecified;
            }
            set {
                this.totalAmtFieldSpecified = value;
            }
        }
        
        public decimal UnappliedAmt {
            get {
                return this.unappliedAmtField;
            }
            set {
                this.unappliedAmtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnappliedAmtSpecified {
            get {
                return this.unappliedAmtFieldSpecified;
            }
            set {
                this.unappliedAmtFieldSpecified = value;
            }
        }
        
        public bool ProcessPayment {
            get {
                return this.processPaymentField;
            }
            set {
                this.processPaymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessPaymentSpecified {
            get {
                return this.processPaymentFieldSpecified;
            }
            set {
                this.processPaymentFieldSpecified = value;
            }
        }
        
        public IntuitAnyType PaymentEx {
            get {
                return this.paymentExField;
            }
            set {
                this.paymentExField = value;
            }
        }
    }
}
