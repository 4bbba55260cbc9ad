namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class EmailMessagesPrefs {
        private NameValue[] nameValueField;

        private EmailMessage invoiceMessageField;

        private EmailMessage estimateMessageField;

        private EmailMessage salesReceiptMessageField;

        private EmailMessage statementMessageField;
        
        [System.Xml.Serialization.XmlElementAttribute("NameValue")]
        public NameValue[] NameValue {
            get {
                return this.nameValueField;
            }
            set {
                this.nameValueField = value;
            }
        }
        
        public EmailMessage InvoiceMessage {
            get {
                return this.invoiceMessageField;
            }
            set {
                this.invoiceMessageField = value;
            }
        }
        
        public EmailMessage EstimateMessage {
            get {
                return this.estimateMessageField;
            }
            set {
                this.estimateMessageField = value;
            }
        }
        
        public EmailMessage SalesReceiptMessage {
            get {
                return this.salesReceiptMessageField;
            }
            set {
                this.salesReceiptMessageField = value;
            }
        }
        
        public EmailMessage StatementMessage {
            get {
                return this.statementMessageField;
            }
            set {
                this.statementMessageField = value;
            }
        }
    }
}
