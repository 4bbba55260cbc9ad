namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class PayablesTax : Tax {
        
        private PayablesTaxKey keyField;
        
        private MoneyAmount purchasesTaxAmountField;
        
        private MoneyAmount freightTaxAmountField;
        
        private MoneyAmount miscellaneousTaxAmountField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private System.Nullable<bool> isPostedField;
        
        public PayablesTaxKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public MoneyAmount PurchasesTaxAmount {
            get {
                return this.purchasesTaxAmountField;
            }
            set {
                this.purchasesTaxAmountField = value;
            }
        }
        
        public MoneyAmount FreightTaxAmount {
            get {
                return this.freightTaxAmountField;
            }
            set {
                this.freightTaxAmountField = value;
            }
        }
        
        public MoneyAmount MiscellaneousTaxAmount {
            get {
                return this.miscellaneousTaxAmountField;
            }
            set {
                this.miscellaneousTaxAmountField = value;
            }
        }
        
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPosted {
            get {
                return this.isPostedField;
            }
            set {
                this.isPostedField = value;
            }
        }
    }
}
