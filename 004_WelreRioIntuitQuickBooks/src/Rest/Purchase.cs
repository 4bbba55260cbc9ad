namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("Purchase", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class Purchase : Transaction {
        
        private ReferenceType accountRefField;
        
        private ReferenceType paymentMethodRefField;
        
        private string paymentRefNumField;
        
        private PaymentTypeEnum paymentTypeField;
        
        private bool paymentTypeFieldSpecified;
        
        private object itemField;
        
        private ReferenceType entityRefField;
        
        private bool creditField;
        
        private bool creditFieldSpecified;
        
        private PhysicalAddress remitToAddrField;
        
        private decimal totalAmtField;
        
        private bool totalAmtFieldSpecified;
        
        private string txnIdField;
        
        private string txnNumField;
        
        private string memoField;
        
        private PrintStatusEnum printStatusField;
        
        private bool printStatusFieldSpecified;
        
        private GlobalTaxCalculationEnum globalTaxCalculationField;
        
        private bool globalTaxCalculationFieldSpecified;
        
        private IntuitAnyType purchaseExField;
        
        private decimal lessCISField;
        
        private bool lessCISFieldSpecified;
        
        private bool includeInAnnualTPARField;
        
        private bool includeInAnnualTPARFieldSpecified;
        
        public ReferenceType AccountRef {
            get {
                return this.accountRefField;
            }
            set {
                this.accountRefField = value;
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
        
        public ReferenceType EntityRef {
            get {
                return this.entityRefField;
            }
            set {
                this.entityRefField = value;
            }
        }
        
        public bool Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }
        
        public PhysicalAddress RemitToAddr {
            get {
                return this.remitToAddrField;
            }
            set {
                this.remitToAddrField = value;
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
        
        public string TxnId {
            get {
                return this.txnIdField;
            }
            set {
                this.txnIdField = value;
            }
        }
        
        public string TxnNum {
            get {
                return this.txnNumField;
            }
            set {
                this.txnNumField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public PrintStatusEnum PrintStatus {
            get {
                return this.printStatusField;
            }
            set {
                this.printStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrintStatusSpecified {
            get {
                return this.printStatusFieldSpecified;
            }
            set {
                this.printStatusFieldSpecified = value;
            }
        }
        
        public GlobalTaxCalculationEnum GlobalTaxCalculation {
            get {
                return this.globalTaxCalculationField;
            }
            set {
                this.globalTaxCalculationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GlobalTaxCalculationSpecified {
            get {
                return this.globalTaxCalculationFieldSpecified;
            }
            set {
                this.globalTaxCalculationFieldSpecified = value;
            }
        }
        
        public IntuitAnyType PurchaseEx {
            get {
                return this.purchaseExField;
            }
            set {
                this.purchaseExField = value;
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
        
        public bool IncludeInAnnualTPAR {
            get {
                return this.includeInAnnualTPARField;
            }
            set {
                this.includeInAnnualTPARField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeInAnnualTPARSpecified {
            get {
                return this.includeInAnnualTPARFieldSpecified;
            }
            set {
                this.includeInAnnualTPARFieldSpecified = value;
            }
        }
    }
}
