namespace WelreRio.Intuit.QuickBooks {
    using System.ComponentModel;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CreditCardChargeQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType87[] itemsElementNameField;
        
        private string includeLineItemsField;
        
        private string[] includeRetElementField;
        
        private string[] ownerIDField;
        
        private string requestIDField;
        
        private CreditCardChargeQueryRqTypeMetaData metaDataField;
        
        private CreditCardChargeQueryRqTypeIterator iteratorField;

        private bool iteratorFieldSpecified;

        private string iteratorIDField;
        
        public CreditCardChargeQueryRqType() {
            this.metaDataField = CreditCardChargeQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TxnID", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberFilter", typeof(RefNumberFilter))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberRangeFilter", typeof(RefNumberRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("ModifiedDateRangeFilter", typeof(ModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("AccountFilter", typeof(AccountFilter))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumber", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberCaseSensitive", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyFilter", typeof(CurrencyFilter))]
        [System.Xml.Serialization.XmlElementAttribute("EntityFilter", typeof(EntityFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDateRangeFilter", typeof(TxnDateRangeFilter))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType87[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        public string IncludeLineItems {
            get {
                return this.includeLineItemsField;
            }
            set {
                this.includeLineItemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OwnerID")]
        public string[] OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CreditCardChargeQueryRqTypeMetaData.NoMetaData)]
        public CreditCardChargeQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CreditCardChargeQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
}
