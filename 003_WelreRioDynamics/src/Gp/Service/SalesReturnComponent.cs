#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesReturnComponent : SalesComponent {
        
        private SalesReturnQuantities returnQuantityField;
        
        private SalesComponentSerial[] serialsField;
        
        private SalesComponentLot[] lotsField;
        
        private SalesComponentBin[] binsField;
        
        public SalesReturnQuantities ReturnQuantity {
            get {
                return this.returnQuantityField;
            }
            set {
                this.returnQuantityField = value;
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
