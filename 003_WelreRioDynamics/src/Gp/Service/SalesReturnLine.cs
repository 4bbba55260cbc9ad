#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesReturnLine : SalesLine {
        
        private SalesReturnQuantities returnQuantityField;
        
        private SalesReturnComponent[] componentsField;
        
        private SalesLineSerial[] serialsField;
        
        private SalesLineLot[] lotsField;
        
        private SalesLineBin[] binsField;
        
        public SalesReturnQuantities ReturnQuantity {
            get {
                return this.returnQuantityField;
            }
            set {
                this.returnQuantityField = value;
            }
        }
        
        public SalesReturnComponent[] Components {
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
