namespace WelreRio.NetSuite.Service {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sales_2023_1.transactions.webservices.netsuite.com")]
    public partial class OpportunityCompetitorsList {
        
        private OpportunityCompetitors[] competitorsField;

        private bool replaceAllField;

        public OpportunityCompetitorsList() {
            this.replaceAllField = true;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("competitors")]
        public OpportunityCompetitors[] competitors {
            get {
                return this.competitorsField;
            }
            set {
                this.competitorsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool replaceAll {
            get {
                return this.replaceAllField;
            }
            set {
                this.replaceAllField = value;
            }
        }
    }
}
