namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class Deposit : Transaction {
        
        private ReferenceType depositToAccountRefField;
        
        private CashBackInfo cashBackField;
        
        private GlobalTaxCalculationEnum globalTaxCalculationField;
        
        private bool globalTaxCalculationFieldSpecified;
        
        private decimal totalAmtField;
        
        private bool totalAmtFieldSpecified;
        
        private decimal homeTotalAmtField;
        
        private bool homeTotalAmtFieldSpecified;
        
        private IntuitAnyType depositExField;
        
        public ReferenceType DepositToAccountRef {
            get {
                return this.depositToAccountRefField;
            }
            set {
                this.depositToAccountRefField = value;
            }
        }
        
        public CashBackInfo CashBack {
            get {
                return this.cashBackField;
            }
            set {
                this.cashBackField = value;
            }
        }
        
        public GlobalTaxCalculationEnum GlobalTaxCalculation {
            get {
                return this.globalTaxCalculationField;
            }
            set {
                this.globalTaxCalculationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GlobalTaxCalculationSpecified {
            get {
                return this.globalTaxCalculationFieldSpecified;
            }
            set {
                this.globalTaxCalculationFieldSpecified = value;
            }
        }
        
        public decimal TotalAmt {
            get {
                return this.totalAmtField;
            }
            set {
                this.totalAmtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmtSpecified {
            get {
                return this.totalAmtFieldSpecified;
            }
            set {
                this.totalAmtFieldSpecified = value;
            }
        }
        
        public decimal HomeTotalAmt {
            get {
                return this.homeTotalAmtField;
            }
            set {
                this.homeTotalAmtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HomeTotalAmtSpecified {
            get {
                return this.homeTotalAmtFieldSpecified;
            }
            set {
                this.homeTotalAmtFieldSpecified = value;
            }
        }
        
        public IntuitAnyType DepositEx {
            get {
                return this.depositExField;
            }
            set {
                this.depositExField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class CashBackInfo {
        
        private ReferenceType accountRefField;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private string memoField;
        
        public ReferenceType AccountRef {
            get {
                return this.accountRefField;
            }
            set {
                this.accountRefField = value;
            }
        }
        
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
    }
}
