namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class MasterAccount : Account {
        
        private bool accountExistsInCompanyField;

        private bool accountExistsInCompanyFieldSpecified;
        
        public bool AccountExistsInCompany {
            get {
                return this.accountExistsInCompanyField;
            }
            set {
                this.accountExistsInCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountExistsInCompanySpecified {
            get {
                return this.accountExistsInCompanyFieldSpecified;
            }
            set {
                this.accountExistsInCompanyFieldSpecified = value;
            }
        }
    }
}
