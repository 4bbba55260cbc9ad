namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CashReceiptCriteria : Criteria {
        
        private LikeRestrictionOfString idField;
        
        private LikeRestrictionOfString customerIdField;
        
        private LikeRestrictionOfString batchIdField;
        
        private ListRestrictionOfString currencyISOCodeField;
        
        private ListRestrictionOfNullableOfReceivablesTransactionState transactionStateField;
        
        private BetweenRestrictionOfNullableOfDateTime dateField;
        
        private BetweenRestrictionOfNullableOfDateTime modifiedDateField;
        
        private CashReceiptScope scopeField;
        
        /// <remarks/>
        public LikeRestrictionOfString Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        /// <remarks/>
        public LikeRestrictionOfString CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString BatchId {
            get {
                return this.batchIdField;
            }
            set {
                this.batchIdField = value;
            }
        }
        
        /// <remarks/>
        public ListRestrictionOfString CurrencyISOCode {
            get {
                return this.currencyISOCodeField;
            }
            set {
                this.currencyISOCodeField = value;
            }
        }
        
        /// <remarks/>
        public ListRestrictionOfNullableOfReceivablesTransactionState TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public BetweenRestrictionOfNullableOfDateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public CashReceiptScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
    }
}
