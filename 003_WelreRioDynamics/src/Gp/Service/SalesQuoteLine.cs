#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesQuoteLine : SalesLine {
        
        private Quantity quantityCanceledField;
        
        private Quantity quantityToInvoiceField;
        
        private Quantity quantityToOrderField;
        
        private SalesQuoteComponent[] componentsField;
        
        public Quantity QuantityCanceled {
            get {
                return this.quantityCanceledField;
            }
            set {
                this.quantityCanceledField = value;
            }
        }
        
        public Quantity QuantityToInvoice {
            get {
                return this.quantityToInvoiceField;
            }
            set {
                this.quantityToInvoiceField = value;
            }
        }
        
        public Quantity QuantityToOrder {
            get {
                return this.quantityToOrderField;
            }
            set {
                this.quantityToOrderField = value;
            }
        }
        
        public SalesQuoteComponent[] Components {
            get {
                return this.componentsField;
            }
            set {
                this.componentsField = value;
            }
        }
    }
}

#pragma warning restore 1591
