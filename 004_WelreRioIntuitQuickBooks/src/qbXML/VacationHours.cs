using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class VacationHours {
        
        private string hoursAvailableField;
        
        private AccrualPeriod accrualPeriodField;
        
        private bool accrualPeriodFieldSpecified;
        
        private string hoursAccruedField;
        
        private string maximumHoursField;
        
        private string isResettingHoursEachNewYearField;
        
        private string hoursUsedField;
        
        private string accrualStartDateField;
        
        /// <remarks/>
        public string HoursAvailable {
            get {
                return this.hoursAvailableField;
            }
            set {
                this.hoursAvailableField = value;
            }
        }
        
        /// <remarks/>
        public AccrualPeriod AccrualPeriod {
            get {
                return this.accrualPeriodField;
            }
            set {
                this.accrualPeriodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccrualPeriodSpecified {
            get {
                return this.accrualPeriodFieldSpecified;
            }
            set {
                this.accrualPeriodFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string HoursAccrued {
            get {
                return this.hoursAccruedField;
            }
            set {
                this.hoursAccruedField = value;
            }
        }
        
        /// <remarks/>
        public string MaximumHours {
            get {
                return this.maximumHoursField;
            }
            set {
                this.maximumHoursField = value;
            }
        }
        
        /// <remarks/>
        public string IsResettingHoursEachNewYear {
            get {
                return this.isResettingHoursEachNewYearField;
            }
            set {
                this.isResettingHoursEachNewYearField = value;
            }
        }
        
        /// <remarks/>
        public string HoursUsed {
            get {
                return this.hoursUsedField;
            }
            set {
                this.hoursUsedField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualStartDate {
            get {
                return this.accrualStartDateField;
            }
            set {
                this.accrualStartDateField = value;
            }
        }
    }
}
