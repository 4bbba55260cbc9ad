namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesDocumentTax))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesLineTax))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class SalesTax : Tax {
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private System.Nullable<bool> isTaxableTaxField;
        
        private MoneyAmount totalTaxPotentialAmountField;
        
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTaxableTax {
            get {
                return this.isTaxableTaxField;
            }
            set {
                this.isTaxableTaxField = value;
            }
        }
        
        public MoneyAmount TotalTaxPotentialAmount {
            get {
                return this.totalTaxPotentialAmountField;
            }
            set {
                this.totalTaxPotentialAmountField = value;
            }
        }
    }
}
