namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PurchaseDistribution : BusinessObject {
        
        private PurchaseDistributionKey keyField;
        
        private GLAccountNumberKey gLAccountKeyField;
        
        private MoneyAmount creditAmountField;
        
        private MoneyAmount debitAmountField;
        
        private string referenceField;
        
        private DistributionTypeKey distributionTypeKeyField;
        
        private string auditTrailCodeField;
        
        /// <remarks/>
        public PurchaseDistributionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public GLAccountNumberKey GLAccountKey {
            get {
                return this.gLAccountKeyField;
            }
            set {
                this.gLAccountKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CreditAmount {
            get {
                return this.creditAmountField;
            }
            set {
                this.creditAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount DebitAmount {
            get {
                return this.debitAmountField;
            }
            set {
                this.debitAmountField = value;
            }
        }
        
        /// <remarks/>
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        /// <remarks/>
        public DistributionTypeKey DistributionTypeKey {
            get {
                return this.distributionTypeKeyField;
            }
            set {
                this.distributionTypeKeyField = value;
            }
        }
        
        /// <remarks/>
        public string AuditTrailCode {
            get {
                return this.auditTrailCodeField;
            }
            set {
                this.auditTrailCodeField = value;
            }
        }
    }
}
