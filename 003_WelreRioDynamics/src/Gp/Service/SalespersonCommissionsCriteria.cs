namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SalespersonCommissionsCriteria : Criteria {
        
        private ListRestrictionOfNullableOfSalesCommissionTransactionState transactionStateField;
        
        private ListRestrictionOfNullableOfSalespersonCommissionsDocumentType documentTypeField;
        
        private LikeRestrictionOfString documentNumberField;
        
        private LikeRestrictionOfString customerIdField;
        
        private LikeRestrictionOfString salespersonIdField;
        
        private LikeRestrictionOfString salesTerritoryIdField;
        
        private SalespersonScope scopeField;
        
        /// <remarks/>
        public ListRestrictionOfNullableOfSalesCommissionTransactionState TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }
        
        /// <remarks/>
        public ListRestrictionOfNullableOfSalespersonCommissionsDocumentType DocumentType {
            get {
                return this.documentTypeField;
            }
            set {
                this.documentTypeField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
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
        public LikeRestrictionOfString SalespersonId {
            get {
                return this.salespersonIdField;
            }
            set {
                this.salespersonIdField = value;
            }
        }
        
        /// <remarks/>
        public LikeRestrictionOfString SalesTerritoryId {
            get {
                return this.salesTerritoryIdField;
            }
            set {
                this.salesTerritoryIdField = value;
            }
        }
        
        /// <remarks/>
        public SalespersonScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
    }
}
