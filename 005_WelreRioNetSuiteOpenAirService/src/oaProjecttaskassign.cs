namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaProjecttaskassign : oaBase {
        
        private string closed_for_envelopeField;
        
        private string useridField;
        
        private string closed_for_timesheetField;
        
        private string pending_bookingidField;
        
        private string rule_rate_override_currencyField;
        
        private string bookingidField;
        
        private string updatedField;
        
        private string idField;
        
        private string allocationField;
        
        private string planned_hoursField;
        
        private string deletedField;
        
        private string projectidField;
        
        private string externalidField;
        
        private string project_groupidField;
        
        private string job_codeidField;
        
        private string createdField;
        
        private string projecttaskidField;
        
        private string rule_rate_overrideField;
        
        private string project_assignment_profileidField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string closed_for_envelope {
            get {
                return this.closed_for_envelopeField;
            }
            set {
                this.closed_for_envelopeField = value;
            }
        }
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string closed_for_timesheet {
            get {
                return this.closed_for_timesheetField;
            }
            set {
                this.closed_for_timesheetField = value;
            }
        }
        
        /// <remarks/>
        public string pending_bookingid {
            get {
                return this.pending_bookingidField;
            }
            set {
                this.pending_bookingidField = value;
            }
        }
        
        /// <remarks/>
        public string rule_rate_override_currency {
            get {
                return this.rule_rate_override_currencyField;
            }
            set {
                this.rule_rate_override_currencyField = value;
            }
        }
        
        /// <remarks/>
        public string bookingid {
            get {
                return this.bookingidField;
            }
            set {
                this.bookingidField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string allocation {
            get {
                return this.allocationField;
            }
            set {
                this.allocationField = value;
            }
        }
        
        /// <remarks/>
        public string planned_hours {
            get {
                return this.planned_hoursField;
            }
            set {
                this.planned_hoursField = value;
            }
        }
        
        /// <remarks/>
        public string deleted {
            get {
                return this.deletedField;
            }
            set {
                this.deletedField = value;
            }
        }
        
        /// <remarks/>
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        /// <remarks/>
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
            }
        }
        
        /// <remarks/>
        public string project_groupid {
            get {
                return this.project_groupidField;
            }
            set {
                this.project_groupidField = value;
            }
        }
        
        /// <remarks/>
        public string job_codeid {
            get {
                return this.job_codeidField;
            }
            set {
                this.job_codeidField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string projecttaskid {
            get {
                return this.projecttaskidField;
            }
            set {
                this.projecttaskidField = value;
            }
        }
        
        /// <remarks/>
        public string rule_rate_override {
            get {
                return this.rule_rate_overrideField;
            }
            set {
                this.rule_rate_overrideField = value;
            }
        }
        
        /// <remarks/>
        public string project_assignment_profileid {
            get {
                return this.project_assignment_profileidField;
            }
            set {
                this.project_assignment_profileidField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
}
