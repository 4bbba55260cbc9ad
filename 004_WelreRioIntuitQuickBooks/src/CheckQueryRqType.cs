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
    public class CheckQueryRqType
    {
        private object[] itemsField;

        private ItemsChoiceType86[] itemsElementNameField;

        private string includeLineItemsField;

        private string includeLinkedTxnsField;

        private string[] includeRetElementField;

        private string[] ownerIDField;

        private string requestIDField;

        private CheckQueryRqTypeMetaData metaDataField;

        private CheckQueryRqTypeIterator iteratorField;

        private bool iteratorFieldSpecified;

        private string iteratorIDField;

        public CheckQueryRqType()
        {
            metaDataField = CheckQueryRqTypeMetaData.NoMetaData;
        }

        [XmlElement("AccountFilter", typeof (AccountFilter))]
        [XmlElement("RefNumberFilter", typeof (RefNumberFilter))]
        [XmlElement("RefNumberRangeFilter", typeof (RefNumberRangeFilter))]
        [XmlElement("TxnDateRangeFilter", typeof (TxnDateRangeFilter))]
        [XmlElement("TxnID", typeof (string))]
        [XmlElement("CurrencyFilter", typeof (CurrencyFilter))]
        [XmlElement("EntityFilter", typeof (EntityFilter))]
        [XmlElement("MaxReturned", typeof (string), DataType = "integer")]
        [XmlElement("ModifiedDateRangeFilter", typeof (ModifiedDateRangeFilter))]
        [XmlElement("RefNumberCaseSensitive", typeof (string))]
        [XmlElement("RefNumber", typeof (string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items
        {
            get { return itemsField; }
            set { itemsField = value; }
        }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType86[] ItemsElementName
        {
            get { return itemsElementNameField; }
            set { itemsElementNameField = value; }
        }

        public string IncludeLineItems
        {
            get { return includeLineItemsField; }
            set { includeLineItemsField = value; }
        }

        public string IncludeLinkedTxns
        {
            get { return includeLinkedTxnsField; }
            set { includeLinkedTxnsField = value; }
        }

        [XmlElement("IncludeRetElement")]
        public string[] IncludeRetElement
        {
            get { return includeRetElementField; }
            set { includeRetElementField = value; }
        }

        [XmlElement("OwnerID")]
        public string[] OwnerID
        {
            get { return ownerIDField; }
            set { ownerIDField = value; }
        }

        [XmlAttribute]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        [XmlAttribute]
        [DefaultValue(CheckQueryRqTypeMetaData.NoMetaData)]
        public CheckQueryRqTypeMetaData metaData
        {
            get { return metaDataField; }
            set { metaDataField = value; }
        }

        [XmlAttribute]
        public CheckQueryRqTypeIterator iterator
        {
            get { return iteratorField; }
            set { iteratorField = value; }
        }

        [XmlIgnore]
        public bool iteratorSpecified
        {
            get { return iteratorFieldSpecified; }
            set { iteratorFieldSpecified = value; }
        }

        [XmlAttribute]
        public string iteratorID
        {
            get { return iteratorIDField; }
            set { iteratorIDField = value; }
        }
    }
}
