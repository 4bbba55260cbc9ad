namespace WelreRio.Intuit.QuickBooks {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CreditCardChargeAdd {
        
        private AccountRef accountRefField;
        
        private PayeeEntityRef payeeEntityRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string externalGUIDField;
        
        private ExpenseLineAdd[] expenseLineAddField;
        
        private object[] itemsField;

        private string defMacroField;

        public AccountRef AccountRef {
            get {
                return this.accountRefField;
            }
            set {
                this.accountRefField = value;
            }
        }
        
        public PayeeEntityRef PayeeEntityRef {
            get {
                return this.payeeEntityRefField;
            }
            set {
                this.payeeEntityRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public string RefNumber {
            get {
                return this.refNumberField;
            }
            set {
                this.refNumberField = value;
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
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineAdd")]
        public ExpenseLineAdd[] ExpenseLineAdd {
            get {
                return this.expenseLineAddField;
            }
            set {
                this.expenseLineAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineAdd", typeof(ItemGroupLineAdd))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineAdd", typeof(ItemLineAdd))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string defMacro {
            get {
                return this.defMacroField;
            }
            set {
                this.defMacroField = value;
            }
        }
    }
}
