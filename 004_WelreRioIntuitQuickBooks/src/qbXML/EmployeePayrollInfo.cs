using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class EmployeePayrollInfo {
        
        private PayPeriod payPeriodField;
        
        private bool payPeriodFieldSpecified;
        
        private ClassRef classRefField;
        
        private object[] itemsField;
        
        private UseTimeDataToCreatePaychecks useTimeDataToCreatePaychecksField;
        
        private bool useTimeDataToCreatePaychecksFieldSpecified;
        
        private SickHours sickHoursField;
        
        private VacationHours vacationHoursField;
        
        /// <remarks/>
        public PayPeriod PayPeriod {
            get {
                return this.payPeriodField;
            }
            set {
                this.payPeriodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayPeriodSpecified {
            get {
                return this.payPeriodFieldSpecified;
            }
            set {
                this.payPeriodFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ClassRef ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ClearEarnings", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Earnings", typeof(Earnings))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        public UseTimeDataToCreatePaychecks UseTimeDataToCreatePaychecks {
            get {
                return this.useTimeDataToCreatePaychecksField;
            }
            set {
                this.useTimeDataToCreatePaychecksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseTimeDataToCreatePaychecksSpecified {
            get {
                return this.useTimeDataToCreatePaychecksFieldSpecified;
            }
            set {
                this.useTimeDataToCreatePaychecksFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public SickHours SickHours {
            get {
                return this.sickHoursField;
            }
            set {
                this.sickHoursField = value;
            }
        }
        
        /// <remarks/>
        public VacationHours VacationHours {
            get {
                return this.vacationHoursField;
            }
            set {
                this.vacationHoursField = value;
            }
        }
    }
}
