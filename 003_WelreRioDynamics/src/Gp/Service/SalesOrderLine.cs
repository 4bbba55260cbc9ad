#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesOrderLine : SalesLine {
        
        private Quantity quantityToBackorderField;
        
        private Quantity quantityToInvoiceField;
        
        private Quantity quantityCanceledField;
        
        private Quantity quantityFulfilledField;
        
        private Quantity quantityAllocatedField;
        
        private System.Nullable<System.DateTime> fulfillDateField;
        
        private System.Nullable<System.DateTime> actualShipDateField;
        
        private SalesOrderComponent[] componentsField;
        
        private SalesLineSerial[] serialsField;
        
        private SalesLineLot[] lotsField;
        
        private SalesLineBin[] binsField;
        
        public Quantity QuantityToBackorder {
            get {
                return this.quantityToBackorderField;
            }
            set {
                this.quantityToBackorderField = value;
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
        
        public Quantity QuantityCanceled {
            get {
                return this.quantityCanceledField;
            }
            set {
                this.quantityCanceledField = value;
            }
        }
        
        public Quantity QuantityFulfilled {
            get {
                return this.quantityFulfilledField;
            }
            set {
                this.quantityFulfilledField = value;
            }
        }
        
        public Quantity QuantityAllocated {
            get {
                return this.quantityAllocatedField;
            }
            set {
                this.quantityAllocatedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> FulfillDate {
            get {
                return this.fulfillDateField;
            }
            set {
                this.fulfillDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ActualShipDate {
            get {
                return this.actualShipDateField;
            }
            set {
                this.actualShipDateField = value;
            }
        }
        
        public SalesOrderComponent[] Components {
            get {
                return this.componentsField;
            }
            set {
                this.componentsField = value;
            }
        }
        
        public SalesLineSerial[] Serials {
            get {
                return this.serialsField;
            }
            set {
                this.serialsField = value;
            }
        }
        
        public SalesLineLot[] Lots {
            get {
                return this.lotsField;
            }
            set {
                this.lotsField = value;
            }
        }
        
        public SalesLineBin[] Bins {
            get {
                return this.binsField;
            }
            set {
                this.binsField = value;
            }
        }
    }
}

#pragma warning restore 1591
