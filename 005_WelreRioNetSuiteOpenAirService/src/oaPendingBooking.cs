namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaPendingBooking : oaBase {
        
        private string useridField;
        
        private string dirtyField;
        
        private string startdateField;
        
        private string booking_typeidField;
        
        private string repeatidField;
        
        private string notify_ownerField;
        
        private string enddateField;
        
        private string date_approvedField;
        
        private string starttimeField;
        
        private string idField;
        
        private string endtimeField;
        
        private string updatedField;
        
        private string as_percentageField;
        
        private string project_taskidField;
        
        private string date_submittedField;
        
        private string hoursField;
        
        private string owneridField;
        
        private string approval_statusField;
        
        private string percentageField;
        
        private string externalidField;
        
        private string job_codeidField;
        
        private string projectidField;
        
        private string resource_request_queue_idField;
        
        private string createdField;
        
        private string locationidField;
        
        private string notesField;
        
        private string customeridField;
        
        private string project_assignment_profileidField;
        
        private oaBase[] attributesField;
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string dirty {
            get {
                return this.dirtyField;
            }
            set {
                this.dirtyField = value;
            }
        }
        
        public string startdate {
            get {
                return this.startdateField;
            }
            set {
                this.startdateField = value;
            }
        }
        
        public string booking_typeid {
            get {
                return this.booking_typeidField;
            }
            set {
                this.booking_typeidField = value;
            }
        }
        
        public string repeatid {
            get {
                return this.repeatidField;
            }
            set {
                this.repeatidField = value;
            }
        }
        
        public string notify_owner {
            get {
                return this.notify_ownerField;
            }
            set {
                this.notify_ownerField = value;
            }
        }
        
        public string enddate {
            get {
                return this.enddateField;
            }
            set {
                this.enddateField = value;
            }
        }
        
        public string date_approved {
            get {
                return this.date_approvedField;
            }
            set {
                this.date_approvedField = value;
            }
        }
        
        public string starttime {
            get {
                return this.starttimeField;
            }
            set {
                this.starttimeField = value;
            }
        }
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string endtime {
            get {
                return this.endtimeField;
            }
            set {
                this.endtimeField = value;
            }
        }
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        public string as_percentage {
            get {
                return this.as_percentageField;
            }
            set {
                this.as_percentageField = value;
            }
        }
        
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }
        
        public string date_submitted {
            get {
                return this.date_submittedField;
            }
            set {
                this.date_submittedField = value;
            }
        }
        
        public string hours {
            get {
                return this.hoursField;
            }
            set {
                this.hoursField = value;
            }
        }
        
        public string ownerid {
            get {
                return this.owneridField;
            }
            set {
                this.owneridField = value;
            }
        }
        
        public string approval_status {
            get {
                return this.approval_statusField;
            }
            set {
                this.approval_statusField = value;
            }
        }
        
        public string percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
            }
        }
        
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
            }
        }
        
        public string job_codeid {
            get {
                return this.job_codeidField;
            }
            set {
                this.job_codeidField = value;
            }
        }
        
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        public string resource_request_queue_id {
            get {
                return this.resource_request_queue_idField;
            }
            set {
                this.resource_request_queue_idField = value;
            }
        }
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string locationid {
            get {
                return this.locationidField;
            }
            set {
                this.locationidField = value;
            }
        }
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }
        
        public string project_assignment_profileid {
            get {
                return this.project_assignment_profileidField;
            }
            set {
                this.project_assignment_profileidField = value;
            }
        }
        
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
