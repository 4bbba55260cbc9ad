namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class TaxPrefs {
        private bool usingSalesTaxField;

        private bool usingSalesTaxFieldSpecified;

        private bool partnerTaxEnabledField;

        private bool partnerTaxEnabledFieldSpecified;

        private bool hideTaxManagementField;

        private bool hideTaxManagementFieldSpecified;

        private ReferenceType itemField;

        private ItemChoiceType4 itemElementNameField;

        private PaySalesTaxEnum paySalesTaxField;

        private bool paySalesTaxFieldSpecified;

        private ReferenceType nonTaxableSalesTaxCodeRefField;

        private ReferenceType taxableSalesTaxCodeRefField;

        public bool UsingSalesTax {
            get {
                return this.usingSalesTaxField;
            }
            set {
                this.usingSalesTaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingSalesTaxSpecified {
            get {
                return this.usingSalesTaxFieldSpecified;
            }
            set {
                this.usingSalesTaxFieldSpecified = value;
            }
        }
        
        public bool PartnerTaxEnabled {
            get {
                return this.partnerTaxEnabledField;
            }
            set {
                this.partnerTaxEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartnerTaxEnabledSpecified {
            get {
                return this.partnerTaxEnabledFieldSpecified;
            }
            set {
                this.partnerTaxEnabledFieldSpecified = value;
            }
        }
        
        public bool HideTaxManagement {
            get {
                return this.hideTaxManagementField;
            }
            set {
                this.hideTaxManagementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HideTaxManagementSpecified {
            get {
                return this.hideTaxManagementFieldSpecified;
            }
            set {
                this.hideTaxManagementFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TaxGroupCodeRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlElementAttribute("TaxRateRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public ReferenceType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType4 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public PaySalesTaxEnum PaySalesTax {
            get {
                return this.paySalesTaxField;
            }
            set {
                this.paySalesTaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaySalesTaxSpecified {
            get {
                return this.paySalesTaxFieldSpecified;
            }
            set {
                this.paySalesTaxFieldSpecified = value;
            }
        }
        
        public ReferenceType NonTaxableSalesTaxCodeRef {
            get {
                return this.nonTaxableSalesTaxCodeRefField;
            }
            set {
                this.nonTaxableSalesTaxCodeRefField = value;
            }
        }
        
        public ReferenceType TaxableSalesTaxCodeRef {
            get {
                return this.taxableSalesTaxCodeRefField;
            }
            set {
                this.taxableSalesTaxCodeRefField = value;
            }
        }
    }
}
