namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class JournalEntry : Transaction {
        
        private bool adjustmentField;

        private bool adjustmentFieldSpecified;
        
        private bool homeCurrencyAdjustmentField;

        private bool homeCurrencyAdjustmentFieldSpecified;
        
        private bool enteredInHomeCurrencyField;

        private bool enteredInHomeCurrencyFieldSpecified;
        
        private decimal totalAmtField;

        private bool totalAmtFieldSpecified;
        
        private decimal homeTotalAmtField;

        private bool homeTotalAmtFieldSpecified;
        
        private IntuitAnyType journalEntryExField;
        
        public bool Adjustment {
            get {
                return this.adjustmentField;
            }
            set {
                this.adjustmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdjustmentSpecified {
            get {
                return this.adjustmentFieldSpecified;
            }
            set {
                this.adjustmentFieldSpecified = value;
            }
        }
        
        public bool HomeCurrencyAdjustment {
            get {
                return this.homeCurrencyAdjustmentField;
            }
            set {
                this.homeCurrencyAdjustmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HomeCurrencyAdjustmentSpecified {
            get {
                return this.homeCurrencyAdjustmentFieldSpecified;
            }
            set {
                this.homeCurrencyAdjustmentFieldSpecified = value;
            }
        }
        
        public bool EnteredInHomeCurrency {
            get {
                return this.enteredInHomeCurrencyField;
            }
            set {
                this.enteredInHomeCurrencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnteredInHomeCurrencySpecified {
            get {
                return this.enteredInHomeCurrencyFieldSpecified;
            }
            set {
                this.enteredInHomeCurrencyFieldSpecified = value;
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
        
        public IntuitAnyType JournalEntryEx {
            get {
                return this.journalEntryExField;
            }
            set {
                this.journalEntryExField = value;
            }
        }
    }
}
