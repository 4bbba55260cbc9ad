namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("StatementCharge", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class StatementCharge : Transaction {
        
        private bool creditField;
        
        private bool creditFieldSpecified;
        
        private ReferenceType customerRefField;
        
        private ReferenceType remitToRefField;
        
        private ReferenceType aRAccountRefField;
        
        private ReferenceType classRefField;
        
        private System.DateTime dueDateField;
        
        private bool dueDateFieldSpecified;
        
        private System.DateTime billedDateField;
        
        private bool billedDateFieldSpecified;
        
        private decimal totalAmtField;
        
        private bool totalAmtFieldSpecified;
        
        private IntuitAnyType statementChargeExField;
        
        public bool Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }
        
        public ReferenceType CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public ReferenceType RemitToRef {
            get {
                return this.remitToRefField;
            }
            set {
                this.remitToRefField = value;
            }
        }
        
        public ReferenceType ARAccountRef {
            get {
                return this.aRAccountRefField;
            }
            set {
                this.aRAccountRefField = value;
            }
        }
        
        public ReferenceType ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DueDate {
            get {
                return this.dueDateField;
            }
            set {
                this.dueDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDateSpecified {
            get {
                return this.dueDateFieldSpecified;
            }
            set {
                this.dueDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime BilledDate {
            get {
                return this.billedDateField;
            }
            set {
                this.billedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BilledDateSpecified {
            get {
                return this.billedDateFieldSpecified;
            }
            set {
                this.billedDateFieldSpecified = value;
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
        
        public IntuitAnyType StatementChargeEx {
            get {
                return this.statementChargeExField;
            }
            set {
                this.statementChargeExField = value;
            }
        }
    }
}
