namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class FinanceChargePrefs {
        private decimal annualInterestRateField;

        private bool annualInterestRateFieldSpecified;

        private decimal minFinChrgField;

        private bool minFinChrgFieldSpecified;

        private string gracePeriodField;

        private bool calcFinChrgFromTxnDateField;

        private bool calcFinChrgFromTxnDateFieldSpecified;

        private bool assessFinChrgForOverdueChargesField;

        private bool assessFinChrgForOverdueChargesFieldSpecified;

        private ReferenceType finChrgAccountRefField;

        public decimal AnnualInterestRate {
            get {
                return this.annualInterestRateField;
            }
            set {
                this.annualInterestRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnnualInterestRateSpecified {
            get {
                return this.annualInterestRateFieldSpecified;
            }
            set {
                this.annualInterestRateFieldSpecified = value;
            }
        }
        
        public decimal MinFinChrg {
            get {
                return this.minFinChrgField;
            }
            set {
                this.minFinChrgField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinFinChrgSpecified {
            get {
                return this.minFinChrgFieldSpecified;
            }
            set {
                this.minFinChrgFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string GracePeriod {
            get {
                return this.gracePeriodField;
            }
            set {
                this.gracePeriodField = value;
            }
        }
        
        public bool CalcFinChrgFromTxnDate {
            get {
                return this.calcFinChrgFromTxnDateField;
            }
            set {
                this.calcFinChrgFromTxnDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CalcFinChrgFromTxnDateSpecified {
            get {
                return this.calcFinChrgFromTxnDateFieldSpecified;
            }
            set {
                this.calcFinChrgFromTxnDateFieldSpecified = value;
            }
        }
        
        public bool AssessFinChrgForOverdueCharges {
            get {
                return this.assessFinChrgForOverdueChargesField;
            }
            set {
                this.assessFinChrgForOverdueChargesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssessFinChrgForOverdueChargesSpecified {
            get {
                return this.assessFinChrgForOverdueChargesFieldSpecified;
            }
            set {
                this.assessFinChrgForOverdueChargesFieldSpecified = value;
            }
        }
        
        public ReferenceType FinChrgAccountRef {
            get {
                return this.finChrgAccountRefField;
            }
            set {
                this.finChrgAccountRefField = value;
            }
        }
    }
}
