namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ItemCurrency : BusinessObject {
        
        private ItemCurrencyKey keyField;
        
        private CurrencyDecimalPlaces? currencyDecimalPlacesField;
        
        private MoneyAmount listPriceField;
        
        public ItemCurrencyKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CurrencyDecimalPlaces? CurrencyDecimalPlaces {
            get {
                return this.currencyDecimalPlacesField;
            }
            set {
                this.currencyDecimalPlacesField = value;
            }
        }
        
        public MoneyAmount ListPrice {
            get {
                return this.listPriceField;
            }
            set {
                this.listPriceField = value;
            }
        }
    }
}
