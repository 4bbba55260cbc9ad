namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PricingDetail : BusinessObject {
        
        private PricingDetailKey keyField;
        
        private PricingDetailPrice uofMPriceField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private string lastModifiedyByField;
        
        public PricingDetailKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public PricingDetailPrice UofMPrice {
            get {
                return this.uofMPriceField;
            }
            set {
                this.uofMPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        public string LastModifiedyBy {
            get {
                return this.lastModifiedyByField;
            }
            set {
                this.lastModifiedyByField = value;
            }
        }
    }
}
