namespace WelreRio.Intuit.QuickBooks {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System;

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class CheckAdd
    {
        private AccountRef accountRefField;

        private PayeeEntityRef payeeEntityRefField;

        private string refNumberField;

        private string txnDateField;

        private string memoField;

        private Address addressField;

        private string isToBePrintedField;

        private string isTaxIncludedField;

        private SalesTaxCodeRef salesTaxCodeRefField;

        private string exchangeRateField;

        private string externalGUIDField;

        private ApplyCheckToTxnAdd[] applyCheckToTxnAddField;

        private ExpenseLineAdd[] expenseLineAddField;

        private object[] itemsField;

        private string defMacroField;

        public AccountRef AccountRef
        {
            get { return accountRefField; }
            set { accountRefField = value; }
        }

        public PayeeEntityRef PayeeEntityRef
        {
            get { return payeeEntityRefField; }
            set { payeeEntityRefField = value; }
        }

        public string RefNumber
        {
            get { return refNumberField; }
            set { refNumberField = value; }
        }

        public string TxnDate
        {
            get { return txnDateField; }
            set { txnDateField = value; }
        }

        public string Memo
        {
            get { return memoField; }
            set { memoField = value; }
        }

        public Address Address
        {
            get { return addressField; }
            set { addressField = value; }
        }

        public string IsToBePrinted
        {
            get { return isToBePrintedField; }
            set { isToBePrintedField = value; }
        }

        public string IsTaxIncluded
        {
            get { return isTaxIncludedField; }
            set { isTaxIncludedField = value; }
        }

        public SalesTaxCodeRef SalesTaxCodeRef
        {
            get { return salesTaxCodeRefField; }
            set { salesTaxCodeRefField = value; }
        }

        public string ExchangeRate
        {
            get { return exchangeRateField; }
            set { exchangeRateField = value; }
        }

        public string ExternalGUID
        {
            get { return externalGUIDField; }
            set { externalGUIDField = value; }
        }

        [XmlElement("ApplyCheckToTxnAdd")]
        public ApplyCheckToTxnAdd[] ApplyCheckToTxnAdd
        {
            get { return applyCheckToTxnAddField; }
            set { applyCheckToTxnAddField = value; }
        }

        [XmlElement("ExpenseLineAdd")]
        public ExpenseLineAdd[] ExpenseLineAdd
        {
            get { return expenseLineAddField; }
            set { expenseLineAddField = value; }
        }

        [XmlElement("ItemGroupLineAdd", typeof (ItemGroupLineAdd))]
        [XmlElement("ItemLineAdd", typeof (ItemLineAdd))]
        public object[] Items
        {
            get { return itemsField; }
            set { itemsField = value; }
        }

        [XmlAttribute]
        public string defMacro
        {
            get { return defMacroField; }
            set { defMacroField = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public class CheckMod
    {
        private string txnIDField;

        private string editSequenceField;

        private AccountRef accountRefField;

        private PayeeEntityRef payeeEntityRefField;

        private string refNumberField;

        private string txnDateField;

        private string memoField;

        private Address addressField;

        private string isToBePrintedField;

        private string isTaxIncludedField;

        private SalesTaxCodeRef salesTaxCodeRefField;

        private string exchangeRateField;

        private ApplyCheckToTxnMod[] applyCheckToTxnModField;

        private string clearExpenseLinesField;

        private ExpenseLineMod[] expenseLineModField;

        private string clearItemLinesField;

        private object[] itemsField;

        public string TxnID
        {
            get { return txnIDField; }
            set { txnIDField = value; }
        }

        public string EditSequence
        {
            get { return editSequenceField; }
            set { editSequenceField = value; }
        }

        public AccountRef AccountRef
        {
            get { return accountRefField; }
            set { accountRefField = value; }
        }

        public PayeeEntityRef PayeeEntityRef
        {
            get { return payeeEntityRefField; }
            set { payeeEntityRefField = value; }
        }

        public string RefNumber
        {
            get { return refNumberField; }
            set { refNumberField = value; }
        }

        public string TxnDate
        {
            get { return txnDateField; }
            set { txnDateField = value; }
        }

        public string Memo
        {
            get { return memoField; }
            set { memoField = value; }
        }

        public Address Address
        {
            get { return addressField; }
            set { addressField = value; }
        }

        public string IsToBePrinted
        {
            get { return isToBePrintedField; }
            set { isToBePrintedField = value; }
        }

        public string IsTaxIncluded
        {
            get { return isTaxIncludedField; }
            set { isTaxIncludedField = value; }
        }

        public SalesTaxCodeRef SalesTaxCodeRef
        {
            get { return salesTaxCodeRefField; }
            set { salesTaxCodeRefField = value; }
        }

        public string ExchangeRate
        {
            get { return exchangeRateField; }
            set { exchangeRateField = value; }
        }

        [XmlElement("ApplyCheckToTxnMod")]
        public ApplyCheckToTxnMod[] ApplyCheckToTxnMod
        {
            get { return applyCheckToTxnModField; }
            set { applyCheckToTxnModField = value; }
        }

        public string ClearExpenseLines
        {
            get { return clearExpenseLinesField; }
            set { clearExpenseLinesField = value; }
        }

        [XmlElement("ExpenseLineMod")]
        public ExpenseLineMod[] ExpenseLineMod
        {
            get { return expenseLineModField; }
            set { expenseLineModField = value; }
        }

        public string ClearItemLines
        {
            get { return clearItemLinesField; }
            set { clearItemLinesField = value; }
        }

        [XmlElement("ItemLineMod", typeof (ItemLineMod))]
        [XmlElement("ItemGroupLineMod", typeof (ItemGroupLineMod))]
        public object[] Items
        {
            get { return itemsField; }
            set { itemsField = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public class ApplyCheckToTxnMod
    {
        private ApplyCheckToTxnModTxnID txnIDField;

        private string amountField;

        public ApplyCheckToTxnModTxnID TxnID
        {
            get { return txnIDField; }
            set { txnIDField = value; }
        }

        public string Amount
        {
            get { return amountField; }
            set { amountField = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public class ApplyCheckToTxnModTxnID
    {
        private string useMacroField;

        private string valueField;

        [XmlAttribute]
        public string useMacro
        {
            get { return useMacroField; }
            set { useMacroField = value; }
        }

        [XmlText]
        public string Value
        {
            get { return valueField; }
            set { valueField = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    public class ApplyCheckToTxnAdd
    {
        private ApplyCheckToTxnAddTxnID txnIDField;

        private string amountField;

        public ApplyCheckToTxnAddTxnID TxnID
        {
            get { return txnIDField; }
            set { txnIDField = value; }
        }

        public string Amount
        {
            get { return amountField; }
            set { amountField = value; }
        }
    }
}
