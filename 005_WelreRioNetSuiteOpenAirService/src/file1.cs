namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaBookingType : oaBase {
        
        private string priorityField;
        
        private string default_for_approval_statusField;
        
        private string approval_statusField;
        
        private string nameField;
        
        private string activeField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string updatedField;
        
        private string idField;
        
        private oaBase[] attributesField;
        
        public string priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        public string default_for_approval_status {
            get {
                return this.default_for_approval_statusField;
            }
            set {
                this.default_for_approval_statusField = value;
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
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaBookingByDay : oaBase {
        
        private string hoursField;
        
        private string booking_type_idField;
        
        private string project_task_idField;
        
        private string useridField;
        
        private string dateField;
        
        private string job_code_idField;
        
        private string createdField;
        
        private string customer_idField;
        
        private string booking_idField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_idField;
        
        private oaBase[] attributesField;
        
        public string hours {
            get {
                return this.hoursField;
            }
            set {
                this.hoursField = value;
            }
        }
        
        public string booking_type_id {
            get {
                return this.booking_type_idField;
            }
            set {
                this.booking_type_idField = value;
            }
        }
        
        public string project_task_id {
            get {
                return this.project_task_idField;
            }
            set {
                this.project_task_idField = value;
            }
        }
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string job_code_id {
            get {
                return this.job_code_idField;
            }
            set {
                this.job_code_idField = value;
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
        
        public string customer_id {
            get {
                return this.customer_idField;
            }
            set {
                this.customer_idField = value;
            }
        }
        
        public string booking_id {
            get {
                return this.booking_idField;
            }
            set {
                this.booking_idField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        public string project_id {
            get {
                return this.project_idField;
            }
            set {
                this.project_idField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaBooking : oaBase {
        
        private string useridField;
        
        private string startdateField;
        
        private string repeatidField;
        
        private string booking_typeidField;
        
        private string notify_ownerField;
        
        private string source_booking_idField;
        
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
        
        public string startdate {
            get {
                return this.startdateField;
            }
            set {
                this.startdateField = value;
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
        
        public string booking_typeid {
            get {
                return this.booking_typeidField;
            }
            set {
                this.booking_typeidField = value;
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
        
        public string source_booking_id {
            get {
                return this.source_booking_idField;
            }
            set {
                this.source_booking_idField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaBillingSplit : oaBase {
        
        private string createdField;
        
        private string slipidField;
        
        private string project_billing_transactionidField;
        
        private string taskidField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string slipid {
            get {
                return this.slipidField;
            }
            set {
                this.slipidField = value;
            }
        }
        
        public string project_billing_transactionid {
            get {
                return this.project_billing_transactionidField;
            }
            set {
                this.project_billing_transactionidField = value;
            }
        }
        
        public string taskid {
            get {
                return this.taskidField;
            }
            set {
                this.taskidField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAttributeset : oaBase {
        
        private string createdField;
        
        private string notesField;
        
        private string nameField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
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
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAttributeDescription : oaBase {
        
        private string createdField;
        
        private string attributeidField;
        
        private string idField;
        
        private string deletedField;
        
        private string updatedField;
        
        private string descriptionField;
        
        private string resourceprofile_typeidField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string attributeid {
            get {
                return this.attributeidField;
            }
            set {
                this.attributeidField = value;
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
        
        public string deleted {
            get {
                return this.deletedField;
            }
            set {
                this.deletedField = value;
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
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string resourceprofile_typeid {
            get {
                return this.resourceprofile_typeidField;
            }
            set {
                this.resourceprofile_typeidField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAttribute : oaBase {
        
        private string createdField;
        
        private string attribute_setidField;
        
        private string notesField;
        
        private string nameField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string attribute_setid {
            get {
                return this.attribute_setidField;
            }
            set {
                this.attribute_setidField = value;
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
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAttachment : oaBase {
        
        private string owner_typeField;
        
        private string attachmentidField;
        
        private string sizeField;
        
        private string file_nameField;
        
        private string updatedField;
        
        private string idField;
        
        private string workspaceidField;
        
        private string owneridField;
        
        private string is_a_folderField;
        
        private string nameField;
        
        private string createdField;
        
        private string notesField;
        
        private string locked_byField;
        
        private string base64_dataField;
        
        private string hash_nameField;
        
        private string parentidField;
        
        private oaBase[] attributesField;
        
        public string owner_type {
            get {
                return this.owner_typeField;
            }
            set {
                this.owner_typeField = value;
            }
        }
        
        public string attachmentid {
            get {
                return this.attachmentidField;
            }
            set {
                this.attachmentidField = value;
            }
        }
        
        public string size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        public string file_name {
            get {
                return this.file_nameField;
            }
            set {
                this.file_nameField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string workspaceid {
            get {
                return this.workspaceidField;
            }
            set {
                this.workspaceidField = value;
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
        
        public string is_a_folder {
            get {
                return this.is_a_folderField;
            }
            set {
                this.is_a_folderField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string locked_by {
            get {
                return this.locked_byField;
            }
            set {
                this.locked_byField = value;
            }
        }
        
        public string base64_data {
            get {
                return this.base64_dataField;
            }
            set {
                this.base64_dataField = value;
            }
        }
        
        public string hash_name {
            get {
                return this.hash_nameField;
            }
            set {
                this.hash_nameField = value;
            }
        }
        
        public string parentid {
            get {
                return this.parentidField;
            }
            set {
                this.parentidField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaApprovalprocess : oaBase {
        
        private string createdField;
        
        private string nameField;
        
        private string idField;
        
        private string updatedField;
        
        private string externalidField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
        
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaApprovalLine : oaBase {
        
        private string dateField;

        private string delay_actionField;

        private string revenue_containeridField;

        private string proposalidField;

        private string ccField;

        private string bookingidField;

        private string updatedField;

        private string idField;

        private string schedule_requestidField;

        private string seq_numberField;

        private string timesheetidField;

        private string approvalprocessidField;

        private string customeridField;

        private string submitterField;

        private string useridField;

        private string statusField;

        private string invoiceidField;

        private string project_totalField;

        private string purchaserequestidField;

        private string approvalprocess_ruleidField;

        private string authorizationidField;

        private string purchaseorderidField;

        private string deal_booking_requestidField;

        private string envelopeidField;

        private string project_budget_groupidField;

        private string projectidField;

        private string createdField;

        private string delay_toField;

        private string approvalidField;

        private string notesField;

        private string actionField;

        private string booking_requestidField;

        private string pending_doneField;

        private oaBase[] attributesField;
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string delay_action {
            get {
                return this.delay_actionField;
            }
            set {
                this.delay_actionField = value;
            }
        }
        
        public string revenue_containerid {
            get {
                return this.revenue_containeridField;
            }
            set {
                this.revenue_containeridField = value;
            }
        }
        
        public string proposalid {
            get {
                return this.proposalidField;
            }
            set {
                this.proposalidField = value;
            }
        }
        
        public string cc {
            get {
                return this.ccField;
            }
            set {
                this.ccField = value;
            }
        }
        
        public string bookingid {
            get {
                return this.bookingidField;
            }
            set {
                this.bookingidField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string schedule_requestid {
            get {
                return this.schedule_requestidField;
            }
            set {
                this.schedule_requestidField = value;
            }
        }
        
        public string seq_number {
            get {
                return this.seq_numberField;
            }
            set {
                this.seq_numberField = value;
            }
        }
        
        public string timesheetid {
            get {
                return this.timesheetidField;
            }
            set {
                this.timesheetidField = value;
            }
        }
        
        public string approvalprocessid {
            get {
                return this.approvalprocessidField;
            }
            set {
                this.approvalprocessidField = value;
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
        
        public string submitter {
            get {
                return this.submitterField;
            }
            set {
                this.submitterField = value;
            }
        }
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string invoiceid {
            get {
                return this.invoiceidField;
            }
            set {
                this.invoiceidField = value;
            }
        }
        
        public string project_total {
            get {
                return this.project_totalField;
            }
            set {
                this.project_totalField = value;
            }
        }
        
        public string purchaserequestid {
            get {
                return this.purchaserequestidField;
            }
            set {
                this.purchaserequestidField = value;
            }
        }
        
        public string approvalprocess_ruleid {
            get {
                return this.approvalprocess_ruleidField;
            }
            set {
                this.approvalprocess_ruleidField = value;
            }
        }
        
        public string authorizationid {
            get {
                return this.authorizationidField;
            }
            set {
                this.authorizationidField = value;
            }
        }
        
        public string purchaseorderid {
            get {
                return this.purchaseorderidField;
            }
            set {
                this.purchaseorderidField = value;
            }
        }
        
        public string deal_booking_requestid {
            get {
                return this.deal_booking_requestidField;
            }
            set {
                this.deal_booking_requestidField = value;
            }
        }
        
        public string envelopeid {
            get {
                return this.envelopeidField;
            }
            set {
                this.envelopeidField = value;
            }
        }
        
        public string project_budget_groupid {
            get {
                return this.project_budget_groupidField;
            }
            set {
                this.project_budget_groupidField = value;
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
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string delay_to {
            get {
                return this.delay_toField;
            }
            set {
                this.delay_toField = value;
            }
        }
        
        public string approvalid {
            get {
                return this.approvalidField;
            }
            set {
                this.approvalidField = value;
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
        
        public string action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        public string booking_requestid {
            get {
                return this.booking_requestidField;
            }
            set {
                this.booking_requestidField = value;
            }
        }
        
        public string pending_done {
            get {
                return this.pending_doneField;
            }
            set {
                this.pending_doneField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaApproval : oaBase {
        
        private string ccField;
        
        private string notesField;
        
        private oaBase[] attributesField;
        
        public string cc {
            get {
                return this.ccField;
            }
            set {
                this.ccField = value;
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
        
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAgreement_to_project : oaBase {
        
        private string createdField;
        
        private string customeridField;
        
        private string activeField;
        
        private string idField;
        
        private string agreementidField;
        
        private string updatedField;
        
        private string projectidField;
        
        private oaBase[] attributesField;
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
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
        
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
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
        
        public string agreementid {
            get {
                return this.agreementidField;
            }
            set {
                this.agreementidField = value;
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
        
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAgreement : oaBase {
        
        private string numberField;
        
        private string dateField;
        
        private string activeField;
        
        private string nameField;
        
        private string acct_dateField;
        
        private string totalField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string currencyField;
        
        private string notesField;
        
        private string customeridField;
        
        private string updatedField;
        
        private string idField;
        
        private string codeField;
        
        private oaBase[] attributesField;
        
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string acct_date {
            get {
                return this.acct_dateField;
            }
            set {
                this.acct_dateField = value;
            }
        }
        
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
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
        
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
        
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaAddress : oaBase {
        
        private string salutationField;
        
        private string mobileField;
        
        private string stateField;
        
        private string emailField;
        
        private string addr2Field;
        
        private string cityField;
        
        private string faxField;
        
        private string addr1Field;
        
        private string contact_idField;
        
        private string idField;
        
        private string middleField;
        
        private string countryField;
        
        private string firstField;
        
        private string lastField;
        
        private string phoneField;
        
        private string zipField;
        
        private string addr4Field;
        
        private string addr3Field;
        
        private oaBase[] attributesField;
        
        public string salutation {
            get {
                return this.salutationField;
            }
            set {
                this.salutationField = value;
            }
        }
        
        public string mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }
        
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string addr2 {
            get {
                return this.addr2Field;
            }
            set {
                this.addr2Field = value;
            }
        }
        
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public string addr1 {
            get {
                return this.addr1Field;
            }
            set {
                this.addr1Field = value;
            }
        }
        
        public string contact_id {
            get {
                return this.contact_idField;
            }
            set {
                this.contact_idField = value;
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
        
        public string middle {
            get {
                return this.middleField;
            }
            set {
                this.middleField = value;
            }
        }
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string first {
            get {
                return this.firstField;
            }
            set {
                this.firstField = value;
            }
        }
        
        public string last {
            get {
                return this.lastField;
            }
            set {
                this.lastField = value;
            }
        }
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public string zip {
            get {
                return this.zipField;
            }
            set {
                this.zipField = value;
            }
        }
        
        public string addr4 {
            get {
                return this.addr4Field;
            }
            set {
                this.addr4Field = value;
            }
        }
        
        public string addr3 {
            get {
                return this.addr3Field;
            }
            set {
                this.addr3Field = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaActualcost : oaBase {
        
        private string costField;
        
        private string periodField;
        
        private string useridField;
        
        private string dateField;
        
        private string cost_typeidField;
        
        private string is_accrualField;
        
        private string nameField;
        
        private string externalidField;
        
        private string currencyField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public string period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string cost_typeid {
            get {
                return this.cost_typeidField;
            }
            set {
                this.cost_typeidField = value;
            }
        }
        
        public string is_accrual {
            get {
                return this.is_accrualField;
            }
            set {
                this.is_accrualField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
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
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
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
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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
