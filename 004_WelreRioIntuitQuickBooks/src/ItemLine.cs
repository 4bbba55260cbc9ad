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
    public class ItemLineAdd
    {
        private ItemRef itemRefField;

        private InventorySiteRef inventorySiteRefField;

        private string itemField;

        private ItemChoiceType11 itemElementNameField;

        private string descField;

        private string quantityField;

        private string unitOfMeasureField;

        private string costField;

        private string amountField;

        private string taxAmountField;

        private CustomerRef customerRefField;

        private ClassRef classRefField;

        private SalesTaxCodeRef salesTaxCodeRefField;

        private BillableStatus billableStatusField;

        private bool billableStatusFieldSpecified;

        private OverrideItemAccountRef overrideItemAccountRefField;

        private LinkToTxn linkToTxnField;

        public ItemRef ItemRef
        {
            get { return itemRefField; }
            set { itemRefField = value; }
        }

        public InventorySiteRef InventorySiteRef
        {
            get { return inventorySiteRefField; }
            set { inventorySiteRefField = value; }
        }

        [XmlElement("SerialNumber", typeof (string))]
        [XmlElement("LotNumber", typeof (string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item
        {
            get { return itemField; }
            set { itemField = value; }
        }

        [XmlIgnore]
        public ItemChoiceType11 ItemElementName
        {
            get { return itemElementNameField; }
            set { itemElementNameField = value; }
        }

        public string Desc
        {
            get { return descField; }
            set { descField = value; }
        }

        public string Quantity
        {
            get { return quantityField; }
            set { quantityField = value; }
        }

        public string UnitOfMeasure
        {
            get { return unitOfMeasureField; }
            set { unitOfMeasureField = value; }
        }

        public string Cost
        {
            get { return costField; }
            set { costField = value; }
        }

        public string Amount
        {
            get { return amountField; }
            set { amountField = value; }
        }

        public string TaxAmount
        {
            get { return taxAmountField; }
            set { taxAmountField = value; }
        }

        public CustomerRef CustomerRef
        {
            get { return customerRefField; }
            set { customerRefField = value; }
        }

        public ClassRef ClassRef
        {
            get { return classRefField; }
            set { classRefField = value; }
        }

        public SalesTaxCodeRef SalesTaxCodeRef
        {
            get { return salesTaxCodeRefField; }
            set { salesTaxCodeRefField = value; }
        }

        public BillableStatus BillableStatus
        {
            get { return billableStatusField; }
            set { billableStatusField = value; }
        }

        [XmlIgnore]
        public bool BillableStatusSpecified
        {
            get { return billableStatusFieldSpecified; }
            set { billableStatusFieldSpecified = value; }
        }

        public OverrideItemAccountRef OverrideItemAccountRef
        {
            get { return overrideItemAccountRefField; }
            set { overrideItemAccountRefField = value; }
        }

        public LinkToTxn LinkToTxn
        {
            get { return linkToTxnField; }
            set { linkToTxnField = value; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class LinkToTxn
    {
        private string txnIDField;

        private string txnLineIDField;

        public string TxnID
        {
            get { return txnIDField; }
            set { txnIDField = value; }
        }

        public string TxnLineID
        {
            get { return txnLineIDField; }
            set { txnLineIDField = value; }
        }
    }
}
