namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlInclude(typeof(ReceivablesDebitMemoCriteria))]
    [XmlInclude(typeof(ReceivablesServiceRepairCriteria))]
    [XmlInclude(typeof(ReceivablesFinanceChargeCriteria))]
    [XmlInclude(typeof(ReceivablesWarrantyCriteria))]
    [XmlInclude(typeof(ReceivablesCreditMemoCriteria))]
    [XmlInclude(typeof(ReceivablesDocumentCriteria))]
    [XmlInclude(typeof(ReceivablesReturnCriteria))]
    [XmlInclude(typeof(ReceivablesInvoiceCriteria))]
    public abstract partial class ReceivablesDocumentCriteriaBase : Criteria {

        private ListRestrictionOfNullableOfReceivablesTransactionState transactionStateField;

        private LikeRestrictionOfString documentIdField;

        private BetweenRestrictionOfNullableOfDateTime dateField;

        private LikeRestrictionOfString customerIdField;

        private LikeRestrictionOfString batchIdField;

        private LikeRestrictionOfString salespersonIdField;

        private BetweenRestrictionOfNullableOfDateTime modifiedDateField;

        private ReceivablesDocumentScope scopeField;

        public ListRestrictionOfNullableOfReceivablesTransactionState TransactionState {
            get {
                return this.transactionStateField;
            }
            set {
                this.transactionStateField = value;
            }
        }

        public LikeRestrictionOfString DocumentId {
            get {
                return this.documentIdField;
            }
            set {
                this.documentIdField = value;
            }
        }

        public BetweenRestrictionOfNullableOfDateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        public LikeRestrictionOfString CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
            }
        }

        public LikeRestrictionOfString BatchId {
            get {
                return this.batchIdField;
            }
            set {
                this.batchIdField = value;
            }
        }

        public LikeRestrictionOfString SalespersonId {
            get {
                return this.salespersonIdField;
            }
            set {
                this.salespersonIdField = value;
            }
        }

        public BetweenRestrictionOfNullableOfDateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }

        public ReceivablesDocumentScope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
    }
}
