namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("PriceLevel", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class PriceLevel : IntuitEntity {
        
        private object nameField;
        
        private bool activeField;
        
        private PriceLevelTypeEnum priceLevelTypeField;
        
        private object[] itemsField;
        
        private ReferenceType currencyRefField;
        
        private IntuitAnyType priceLevelExField;
        
        public object Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public PriceLevelTypeEnum PriceLevelType {
            get {
                return this.priceLevelTypeField;
            }
            set {
                this.priceLevelTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FixedPercentage", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelPerItem", typeof(PriceLevelPerItem))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public ReferenceType CurrencyRef {
            get {
                return this.currencyRefField;
            }
            set {
                this.currencyRefField = value;
            }
        }
        
        public IntuitAnyType PriceLevelEx {
            get {
                return this.priceLevelExField;
            }
            set {
                this.priceLevelExField = value;
            }
        }
    }
}
