namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ReceivablesCommission : BusinessObject {
        
        private ReceivablesCommissionKey keyField;
        
        private SalespersonKey salespersonKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private Percent commissionPercentField;
        
        private MoneyAmount commissionAmountField;
        
        private Percent percentOfSaleField;
        
        private MoneyAmount noncommissionedAmountField;

        private MoneyAmount salesAmountField;

        /// <remarks/>
        public ReceivablesCommissionKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public SalespersonKey SalespersonKey {
            get {
                return this.salespersonKeyField;
            }
            set {
                this.salespersonKeyField = value;
            }
        }
        
        /// <remarks/>
        public SalesTerritoryKey SalesTerritoryKey {
            get {
                return this.salesTerritoryKeyField;
            }
            set {
                this.salesTerritoryKeyField = value;
            }
        }
        
        /// <remarks/>
        public Percent CommissionPercent {
            get {
                return this.commissionPercentField;
            }
            set {
                this.commissionPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CommissionAmount {
            get {
                return this.commissionAmountField;
            }
            set {
                this.commissionAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent PercentOfSale {
            get {
                return this.percentOfSaleField;
            }
            set {
                this.percentOfSaleField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount NoncommissionedAmount {
            get {
                return this.noncommissionedAmountField;
            }
            set {
                this.noncommissionedAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount SalesAmount {
            get {
                return this.salesAmountField;
            }
            set {
                this.salesAmountField = value;
            }
        }
    }
}
