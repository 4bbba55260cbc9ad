namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Pricing : BusinessObject {
        
        private PricingKey keyField;
        
        private RoundingType roundField;
        
        private UofMSalesAvailable? uofMSalesOptionField;
        
        private PricingDetail[] detailsField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private string lastModifiedByField;
        
        public PricingKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public RoundingType Round {
            get {
                return this.roundField;
            }
            set {
                this.roundField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UofMSalesAvailable? UofMSalesOption {
            get {
                return this.uofMSalesOptionField;
            }
            set {
                this.uofMSalesOptionField = value;
            }
        }
        
        public PricingDetail[] Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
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
        
        public string LastModifiedBy {
            get {
                return this.lastModifiedByField;
            }
            set {
                this.lastModifiedByField = value;
            }
        }
    }
}
