namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class ReportPrefs {
        
        private ReportBasisEnum reportBasisField;
        
        private bool reportBasisFieldSpecified;
        
        private bool calcAgingReportFromTxnDateField;
        
        private bool calcAgingReportFromTxnDateFieldSpecified;
        
        public ReportBasisEnum ReportBasis {
            get {
                return this.reportBasisField;
            }
            set {
                this.reportBasisField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportBasisSpecified {
            get {
                return this.reportBasisFieldSpecified;
            }
            set {
                this.reportBasisFieldSpecified = value;
            }
        }
        
        public bool CalcAgingReportFromTxnDate {
            get {
                return this.calcAgingReportFromTxnDateField;
            }
            set {
                this.calcAgingReportFromTxnDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CalcAgingReportFromTxnDateSpecified {
            get {
                return this.calcAgingReportFromTxnDateFieldSpecified;
            }
            set {
                this.calcAgingReportFromTxnDateFieldSpecified = value;
            }
        }
    }
}
