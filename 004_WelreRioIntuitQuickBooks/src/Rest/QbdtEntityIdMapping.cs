namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("QbdtEntityIdMapping", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class QbdtEntityIdMapping : IntuitEntity {
        
        private string qboEntityIdField;
        
        private string qbdtExportableIdField;
        
        private string qboEntityTypeField;
        
        private string qbdtEntityTypeField;
        
        public string QboEntityId {
            get {
                return this.qboEntityIdField;
            }
            set {
                this.qboEntityIdField = value;
            }
        }
        
        public string QbdtExportableId {
            get {
                return this.qbdtExportableIdField;
            }
            set {
                this.qbdtExportableIdField = value;
            }
        }
        
        public string QboEntityType {
            get {
                return this.qboEntityTypeField;
            }
            set {
                this.qboEntityTypeField = value;
            }
        }
        
        public string QbdtEntityType {
            get {
                return this.qbdtEntityTypeField;
            }
            set {
                this.qbdtEntityTypeField = value;
            }
        }
    }
}
