#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesFulfillmentOrderLine : SalesLine {
        
        private Quantity quantityToBackorderField;
        
        private Quantity quantityCanceledField;
        
        private Quantity quantityFulfilledField;
        
        private Quantity billingQuantityField;
        
        private System.Nullable<System.DateTime> actualShipDateField;
        
        private Quantity quantityAllocatedField;
        
        private System.Nullable<System.DateTime> fulfillDateField;
        
        private SalesFulfillmentOrderComponent[] componentsField;
        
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
        
        public Quantity BillingQuantity {
            get {
                return this.billingQuantityField;
            }
            set {
                this.billingQuantityField = value;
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
        
        public SalesFulfillmentOrderComponent[] Components {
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
