namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class TimeTrackingPrefs {
        private bool useServicesField;

        private bool useServicesFieldSpecified;

        private ReferenceType defaultTimeItemField;

        private bool billCustomersField;

        private bool billCustomersFieldSpecified;

        private bool showBillRateToAllField;

        private bool showBillRateToAllFieldSpecified;

        private WeekEnum workWeekStartDateField;

        private bool workWeekStartDateFieldSpecified;

        private bool timeTrackingEnabledField;

        private bool timeTrackingEnabledFieldSpecified;

        private bool markTimeEntriesBillableField;

        private bool markTimeEntriesBillableFieldSpecified;

        private bool markExpensesAsBillableField;

        private bool markExpensesAsBillableFieldSpecified;

        public bool UseServices {
            get {
                return this.useServicesField;
            }
            set {
                this.useServicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseServicesSpecified {
            get {
                return this.useServicesFieldSpecified;
            }
            set {
                this.useServicesFieldSpecified = value;
            }
        }
        
        public ReferenceType DefaultTimeItem {
            get {
                return this.defaultTimeItemField;
            }
            set {
                this.defaultTimeItemField = value;
            }
        }
        
        public bool BillCustomers {
            get {
                return this.billCustomersField;
            }
            set {
                this.billCustomersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BillCustomersSpecified {
            get {
                return this.billCustomersFieldSpecified;
            }
            set {
                this.billCustomersFieldSpecified = value;
            }
        }
        
        public bool ShowBillRateToAll {
            get {
                return this.showBillRateToAllField;
            }
            set {
                this.showBillRateToAllField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowBillRateToAllSpecified {
            get {
                return this.showBillRateToAllFieldSpecified;
            }
            set {
                this.showBillRateToAllFieldSpecified = value;
            }
        }
        
        public WeekEnum WorkWeekStartDate {
            get {
                return this.workWeekStartDateField;
            }
            set {
                this.workWeekStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkWeekStartDateSpecified {
            get {
                return this.workWeekStartDateFieldSpecified;
            }
            set {
                this.workWeekStartDateFieldSpecified = value;
            }
        }
        
        public bool TimeTrackingEnabled {
            get {
                return this.timeTrackingEnabledField;
            }
            set {
                this.timeTrackingEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeTrackingEnabledSpecified {
            get {
                return this.timeTrackingEnabledFieldSpecified;
            }
            set {
                this.timeTrackingEnabledFieldSpecified = value;
            }
        }
        
        public bool MarkTimeEntriesBillable {
            get {
                return this.markTimeEntriesBillableField;
            }
            set {
                this.markTimeEntriesBillableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarkTimeEntriesBillableSpecified {
            get {
                return this.markTimeEntriesBillableFieldSpecified;
            }
            set {
                this.markTimeEntriesBillableFieldSpecified = value;
            }
        }
        
        public bool MarkExpensesAsBillable {
            get {
                return this.markExpensesAsBillableField;
            }
            set {
                this.markExpensesAsBillableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarkExpensesAsBillableSpecified {
            get {
                return this.markExpensesAsBillableFieldSpecified;
            }
            set {
                this.markExpensesAsBillableFieldSpecified = value;
            }
        }
    }
}
