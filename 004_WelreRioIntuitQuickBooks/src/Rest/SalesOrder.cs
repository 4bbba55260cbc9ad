namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("SalesOrder", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class SalesOrder : SalesTransaction {
        
        private bool manuallyClosedField;
        
        private bool manuallyClosedFieldSpecified;
        
        private IntuitAnyType salesOrderExField;
        
        public bool ManuallyClosed {
            get {
                return this.manuallyClosedField;
            }
            set {
                this.manuallyClosedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManuallyClosedSpecified {
            get {
                return this.manuallyClosedFieldSpecified;
            }
            set {
                this.manuallyClosedFieldSpecified = value;
            }
        }
        
        public IntuitAnyType SalesOrderEx {
            get {
                return this.salesOrderExField;
            }
            set {
                this.salesOrderExField = value;
            }
        }
    }
}
