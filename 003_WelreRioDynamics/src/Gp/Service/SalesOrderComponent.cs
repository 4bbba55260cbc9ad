#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesOrderComponent : SalesComponent {
        
        private Quantity quantityToBackorderField;
        
        private Quantity quantityToInvoiceField;
        
        private Quantity quantityCanceledField;
        
        private Quantity quantityFulfilledField;
        
        private Quantity quantityAllocatedField;
        
        private SalesComponentSerial[] serialsField;
        
        private SalesComponentLot[] lotsField;
        
        private SalesComponentBin[] binsField;
        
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
        
        public SalesComponentSerial[] Serials {
            get {
                return this.serialsField;
            }
            set {
                this.serialsField = value;
            }
        }
        
        public SalesComponentLot[] Lots {
            get {
                return this.lotsField;
            }
            set {
                this.lotsField = value;
            }
        }
        
        public SalesComponentBin[] Bins {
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
