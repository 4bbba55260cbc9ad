namespace WelreRio.Intuit.QuickBooks {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CreditCardChargeMod {
        
        private string txnIDField;
        
        private string editSequenceField;
        
        private AccountRef accountRefField;
        
        private PayeeEntityRef payeeEntityRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string clearExpenseLinesField;
        
        private ExpenseLineMod[] expenseLineModField;
        
        private string clearItemLinesField;
        
        private object[] itemsField;

        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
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
        
        public string ClearExpenseLines {
            get {
                return this.clearExpenseLinesField;
            }
            set {
                this.clearExpenseLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineMod")]
        public ExpenseLineMod[] ExpenseLineMod {
            get {
                return this.expenseLineModField;
            }
            set {
                this.expenseLineModField = value;
            }
        }
        
        public string ClearItemLines {
            get {
                return this.clearItemLinesField;
            }
            set {
                this.clearItemLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineMod", typeof(ItemGroupLineMod))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineMod", typeof(ItemLineMod))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
}
