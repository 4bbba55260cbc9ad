namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class EmailDeliveryInfo : IntuitEntity {
        
        private EmailAddress deliveryAddressField;
        
        private EmailAddress deliveryAddressCcField;
        
        private EmailAddress deliveryAddressBccField;
        
        private EmailMessage emailMessageField;
        
        private bool allowOnlinePaymentField;
        
        private bool allowOnlinePaymentFieldSpecified;
        
        private bool allowOnlineCreditCardPaymentField;
        
        private bool allowOnlineCreditCardPaymentFieldSpecified;
        
        private bool allowOnlineACHPaymentField;
        
        private bool allowOnlineACHPaymentFieldSpecified;
        
        private TransactionDeliveryInfo deliveryInfoField;
        
        private ETransactionStatusEnum eTransactionStatusField;
        
        private bool eTransactionStatusFieldSpecified;
        
        public EmailAddress DeliveryAddress {
            get {
                return this.deliveryAddressField;
            }
            set {
                this.deliveryAddressField = value;
            }
        }
        
        public EmailAddress DeliveryAddressCc {
            get {
                return this.deliveryAddressCcField;
            }
            set {
                this.deliveryAddressCcField = value;
            }
        }
        
        public EmailAddress DeliveryAddressBcc {
            get {
                return this.deliveryAddressBccField;
            }
            set {
                this.deliveryAddressBccField = value;
            }
        }
        
        public EmailMessage EmailMessage {
            get {
                return this.emailMessageField;
            }
            set {
                this.emailMessageField = value;
            }
        }
        
        public bool AllowOnlinePayment {
            get {
                return this.allowOnlinePaymentField;
            }
            set {
                this.allowOnlinePaymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowOnlinePaymentSpecified {
            get {
                return this.allowOnlinePaymentFieldSpecified;
            }
            set {
                this.allowOnlinePaymentFieldSpecified = value;
            }
        }
        
        public bool AllowOnlineCreditCardPayment {
            get {
                return this.allowOnlineCreditCardPaymentField;
            }
            set {
                this.allowOnlineCreditCardPaymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowOnlineCreditCardPaymentSpecified {
            get {
                return this.allowOnlineCreditCardPaymentFieldSpecified;
            }
            set {
                this.allowOnlineCreditCardPaymentFieldSpecified = value;
            }
        }
        
        public bool AllowOnlineACHPayment {
            get {
                return this.allowOnlineACHPaymentField;
            }
            set {
                this.allowOnlineACHPaymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowOnlineACHPaymentSpecified {
            get {
                return this.allowOnlineACHPaymentFieldSpecified;
            }
            set {
                this.allowOnlineACHPaymentFieldSpecified = value;
            }
        }
        
        public TransactionDeliveryInfo DeliveryInfo {
            get {
                return this.deliveryInfoField;
            }
            set {
                this.deliveryInfoField = value;
            }
        }
        
        public ETransactionStatusEnum ETransactionStatus {
            get {
                return this.eTransactionStatusField;
            }
            set {
                this.eTransactionStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ETransactionStatusSpecified {
            get {
                return this.eTransactionStatusFieldSpecified;
            }
            set {
                this.eTransactionStatusFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class EmailMessage {
        
        private string subjectField;
        
        private string messageField;
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
}
