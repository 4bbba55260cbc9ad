namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaRevenueProjection : oaBase {

        private string hourField;

        private string revenue_recognition_rule_idField;

        private string dateField;

        private string category_4_idField;

        private string umField;

        private string item_idField;

        private string ref_slip_idField;

        private string rateField;

        private string incompleteField;

        private string slip_stage_idField;

        private string slip_projection_typeField;

        private string projecttask_type_idField;

        private string idField;

        private string updatedField;

        private string timetype_idField;

        private string costField;

        private string invoice_idField;

        private string nameField;

        private string revenue_projection_typeField;

        private string total_hpField;

        private string totalField;

        private string descriptionField;

        private string timer_startField;

        private string minuteField;

        private string category_5_idField;

        private string transaction_idField;

        private string typeField;

        private string user_idField;

        private string slip_projection_idField;

        private string agreement_idField;

        private string portfolio_project_idField;

        private string project_billing_rule_idField;

        private string customerpo_idField;

        private string project_task_idField;

        private string category_2_idField;

        private string job_code_idField;

        private string currencyField;

        private string slip_type_idField;

        private string category_idField;

        private string cityField;

        private string revenue_stage_idField;

        private string product_idField;

        private string customer_idField;

        private string cost_center_idField;

        private string originating_idField;

        private string payroll_type_idField;

        private string project_idField;

        private string category_3_idField;

        private string category_1_idField;

        private string booking_type_idField;

        private string payment_type_idField;

        private string quantityField;

        private string acct_dateField;

        private string repeat_idField;

        private string total_tax_paidField;

        private string createdField;

        private string cost_includes_taxField;

        private string vehicle_idField;

        private string notesField;

        private string exportedField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
            }
        }

        /// <remarks/>
        public string revenue_recognition_rule_id {
            get {
                return this.revenue_recognition_rule_idField;
            }
            set {
                this.revenue_recognition_rule_idField = value;
            }
        }

        /// <remarks/>
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        public string category_4_id {
            get {
                return this.category_4_idField;
            }
            set {
                this.category_4_idField = value;
            }
        }

        /// <remarks/>
        public string um {
            get {
                return this.umField;
            }
            set {
                this.umField = value;
            }
        }

        /// <remarks/>
        public string item_id {
            get {
                return this.item_idField;
            }
            set {
                this.item_idField = value;
            }
        }

        /// <remarks/>
        public string ref_slip_id {
            get {
                return this.ref_slip_idField;
            }
            set {
                this.ref_slip_idField = value;
            }
        }

        /// <remarks/>
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }

        /// <remarks/>
        public string incomplete {
            get {
                return this.incompleteField;
            }
            set {
                this.incompleteField = value;
            }
        }

        /// <remarks/>
        public string slip_stage_id {
            get {
                return this.slip_stage_idField;
            }
            set {
                this.slip_stage_idField = value;
            }
        }

        /// <remarks/>
        public string slip_projection_type {
            get {
                return this.slip_projection_typeField;
            }
            set {
                this.slip_projection_typeField = value;
            }
        }

        /// <remarks/>
        public string projecttask_type_id {
            get {
                return this.projecttask_type_idField;
            }
            set {
                this.projecttask_type_idField = value;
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
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }

        /// <remarks/>
        public string timetype_id {
            get {
                return this.timetype_idField;
            }
            set {
                this.timetype_idField = value;
            }
        }

        /// <remarks/>
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }

        /// <remarks/>
        public string invoice_id {
            get {
                return this.invoice_idField;
            }
            set {
                this.invoice_idField = value;
            }
        }

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string revenue_projection_type {
            get {
                return this.revenue_projection_typeField;
            }
            set {
                this.revenue_projection_typeField = value;
            }
        }

        /// <remarks/>
        public string total_hp {
            get {
                return this.total_hpField;
            }
            set {
                this.total_hpField = value;
            }
        }

        /// <remarks/>
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }

        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public string timer_start {
            get {
                return this.timer_startField;
            }
            set {
                this.timer_startField = value;
            }
        }

        /// <remarks/>
        public string minute {
            get {
                return this.minuteField;
            }
            set {
                this.minuteField = value;
            }
        }

        /// <remarks/>
        public string category_5_id {
            get {
                return this.category_5_idField;
            }
            set {
                this.category_5_idField = value;
            }
        }

        /// <remarks/>
        public string transaction_id {
            get {
                return this.transaction_idField;
            }
            set {
                this.transaction_idField = value;
            }
        }

        /// <remarks/>
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        /// <remarks/>
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
            }
        }

        /// <remarks/>
        public string slip_projection_id {
            get {
                return this.slip_projection_idField;
            }
            set {
                this.slip_projection_idField = value;
            }
        }

        /// <remarks/>
        public string agreement_id {
            get {
                return this.agreement_idField;
            }
            set {
                this.agreement_idField = value;
            }
        }

        /// <remarks/>
        public string portfolio_project_id {
            get {
                return this.portfolio_project_idField;
            }
            set {
                this.portfolio_project_idField = value;
            }
        }

        /// <remarks/>
        public string project_billing_rule_id {
            get {
                return this.project_billing_rule_idField;
            }
            set {
                this.project_billing_rule_idField = value;
            }
        }

        /// <remarks/>
        public string customerpo_id {
            get {
                return this.customerpo_idField;
            }
            set {
                this.customerpo_idField = value;
            }
        }

        /// <remarks/>
        public string project_task_id {
            get {
                return this.project_task_idField;
            }
            set {
                this.project_task_idField = value;
            }
        }

        /// <remarks/>
        public string category_2_id {
            get {
                return this.category_2_idField;
            }
            set {
                this.category_2_idField = value;
            }
        }

        /// <remarks/>
        public string job_code_id {
            get {
                return this.job_code_idField;
            }
            set {
                this.job_code_idField = value;
            }
        }

        /// <remarks/>
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        /// <remarks/>
        public string slip_type_id {
            get {
                return this.slip_type_idField;
            }
            set {
                this.slip_type_idField = value;
            }
        }

        /// <remarks/>
        public string category_id {
            get {
                return this.category_idField;
            }
            set {
                this.category_idField = value;
            }
        }

        /// <remarks/>
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }

        /// <remarks/>
        public string revenue_stage_id {
            get {
                return this.revenue_stage_idField;
            }
            set {
                this.revenue_stage_idField = value;
            }
        }

        /// <remarks/>
        public string product_id {
            get {
                return this.product_idField;
            }
            set {
                this.product_idField = value;
            }
        }

        /// <remarks/>
        public string customer_id {
            get {
                return this.customer_idField;
            }
            set {
                this.customer_idField = value;
            }
        }

        /// <remarks/>
        public string cost_center_id {
            get {
                return this.cost_center_idField;
            }
            set {
                this.cost_center_idField = value;
            }
        }

        /// <remarks/>
        public string originating_id {
            get {
                return this.originating_idField;
            }
            set {
                this.originating_idField = value;
            }
        }

        /// <remarks/>
        public string payroll_type_id {
            get {
                return this.payroll_type_idField;
            }
            set {
                this.payroll_type_idField = value;
            }
        }

        /// <remarks/>
        public string project_id {
            get {
                return this.project_idField;
            }
            set {
                this.project_idField = value;
            }
        }

        /// <remarks/>
        public string category_3_id {
            get {
                return this.category_3_idField;
            }
            set {
                this.category_3_idField = value;
            }
        }

        /// <remarks/>
        public string category_1_id {
            get {
                return this.category_1_idField;
            }
            set {
                this.category_1_idField = value;
            }
        }

        /// <remarks/>
        public string booking_type_id {
            get {
                return this.booking_type_idField;
            }
            set {
                this.booking_type_idField = value;
            }
        }

        /// <remarks/>
        public string payment_type_id {
            get {
                return this.payment_type_idField;
            }
            set {
                this.payment_type_idField = value;
            }
        }

        /// <remarks/>
        public string quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }

        /// <remarks/>
        public string acct_date {
            get {
                return this.acct_dateField;
            }
            set {
                this.acct_dateField = value;
            }
        }

        /// <remarks/>
        public string repeat_id {
            get {
                return this.repeat_idField;
            }
            set {
                this.repeat_idField = value;
            }
        }

        /// <remarks/>
        public string total_tax_paid {
            get {
                return this.total_tax_paidField;
            }
            set {
                this.total_tax_paidField = value;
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
        public string cost_includes_tax {
            get {
                return this.cost_includes_taxField;
            }
            set {
                this.cost_includes_taxField = value;
            }
        }

        /// <remarks/>
        public string vehicle_id {
            get {
                return this.vehicle_idField;
            }
            set {
                this.vehicle_idField = value;
            }
        }

        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }

        /// <remarks/>
        public string exported {
            get {
                return this.exportedField;
            }
            set {
                this.exportedField = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaRevenueContainer : oaBase {

        private string numberField;

        private string dateField;

        private string balancing_typeField;

        private string total_recognizedField;

        private string currencyField;

        private string date_approvedField;

        private string updatedField;

        private string idField;

        private string date_submittedField;

        private string approval_statusField;

        private string total_deferredField;

        private string nameField;

        private string acct_dateField;

        private string total_accruedField;

        private string externalidField;

        private string projectidField;

        private string total_postedField;

        private string createdField;

        private string notesField;

        private string total_invoicedField;

        private string customeridField;

        private string exportedField;

        private string prefixField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }

        /// <remarks/>
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        public string balancing_type {
            get {
                return this.balancing_typeField;
            }
            set {
                this.balancing_typeField = value;
            }
        }

        /// <remarks/>
        public string total_recognized {
            get {
                return this.total_recognizedField;
            }
            set {
                this.total_recognizedField = value;
            }
        }

        /// <remarks/>
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        /// <remarks/>
        public string date_approved {
            get {
                return this.date_approvedField;
            }
            set {
                this.date_approvedField = value;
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
        public string date_submitted {
            get {
                return this.date_submittedField;
            }
            set {
                this.date_submittedField = value;
            }
        }

        /// <remarks/>
        public string approval_status {
            get {
                return this.approval_statusField;
            }
            set {
                this.approval_statusField = value;
            }
        }

        /// <remarks/>
        public string total_deferred {
            get {
                return this.total_deferredField;
            }
            set {
                this.total_deferredField = value;
            }
        }

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string acct_date {
            get {
                return this.acct_dateField;
            }
            set {
                this.acct_dateField = value;
            }
        }

        /// <remarks/>
        public string total_accrued {
            get {
                return this.total_accruedField;
            }
            set {
                this.total_accruedField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }

        /// <remarks/>
        public string total_posted {
            get {
                return this.total_postedField;
            }
            set {
                this.total_postedField = value;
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
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }

        /// <remarks/>
        public string total_invoiced {
            get {
                return this.total_invoicedField;
            }
            set {
                this.total_invoicedField = value;
            }
        }

        /// <remarks/>
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }

        /// <remarks/>
        public string exported {
            get {
                return this.exportedField;
            }
            set {
                this.exportedField = value;
            }
        }

        /// <remarks/>
        public string prefix {
            get {
                return this.prefixField;
            }
            set {
                this.prefixField = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaResourcesearch : oaBase {

        private string customprofile_2Field;

        private string customprofile_29Field;

        private string customprofile_15Field;

        private string customprofile_26Field;

        private string customprofile_20Field;

        private string startdateField;

        private string customprofile_7Field;

        private string customprofile_17Field;

        private string customprofile_5Field;

        private string essentialField;

        private string customprofile_32Field;

        private string requiredField;

        private string customprofile_22Field;

        private string enddateField;

        private string idField;

        private string updatedField;

        private string jobroleField;

        private string customprofile_31Field;

        private string hoursField;

        private string locationField;

        private string availability_searchField;

        private string customprofile_3Field;

        private string nameField;

        private string customprofile_11Field;

        private string customprofile_16Field;

        private string percentageField;

        private string customprofile_24Field;

        private string customprofile_9Field;

        private string external_idField;

        private string skillField;

        private string customprofile_6Field;

        private string include_inactive_resourcesField;

        private string customprofile_1Field;

        private string customprofile_30Field;

        private string customprofile_34Field;

        private string customprofile_12Field;

        private string customprofile_28Field;

        private string include_regular_resourcesField;

        private string customprofile_13Field;

        private string customprofile_23Field;

        private string customprofile_27Field;

        private string customprofile_8Field;

        private string customprofile_10Field;

        private string advanced_optionsField;

        private string customprofile_18Field;

        private string as_percentageField;

        private string customprofile_21Field;

        private string excludingField;

        private string educationField;

        private string consecutive_availabilityField;

        private string preferredField;

        private string industryField;

        private string customprofile_33Field;

        private string customprofile_4Field;

        private string resource_request_queue_idField;

        private string include_generic_resourcesField;

        private string createdField;

        private string customprofile_25Field;

        private string customprofile_35Field;

        private string customprofile_19Field;

        private string customprofile_14Field;

        private oaBase[] attributesField;

        /// <remarks/>
        public string customprofile_2 {
            get {
                return this.customprofile_2Field;
            }
            set {
                this.customprofile_2Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_29 {
            get {
                return this.customprofile_29Field;
            }
            set {
                this.customprofile_29Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_15 {
            get {
                return this.customprofile_15Field;
            }
            set {
                this.customprofile_15Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_26 {
            get {
                return this.customprofile_26Field;
            }
            set {
                this.customprofile_26Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_20 {
            get {
                return this.customprofile_20Field;
            }
            set {
                this.customprofile_20Field = value;
            }
        }

        /// <remarks/>
        public string startdate {
            get {
                return this.startdateField;
            }
            set {
                this.startdateField = value;
            }
        }

        /// <remarks/>
        public string customprofile_7 {
            get {
                return this.customprofile_7Field;
            }
            set {
                this.customprofile_7Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_17 {
            get {
                return this.customprofile_17Field;
            }
            set {
                this.customprofile_17Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_5 {
            get {
                return this.customprofile_5Field;
            }
            set {
                this.customprofile_5Field = value;
            }
        }

        /// <remarks/>
        public string essential {
            get {
                return this.essentialField;
            }
            set {
                this.essentialField = value;
            }
        }

        /// <remarks/>
        public string customprofile_32 {
            get {
                return this.customprofile_32Field;
            }
            set {
                this.customprofile_32Field = value;
            }
        }

        /// <remarks/>
        public string required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }

        /// <remarks/>
        public string customprofile_22 {
            get {
                return this.customprofile_22Field;
            }
            set {
                this.customprofile_22Field = value;
            }
        }

        /// <remarks/>
        public string enddate {
            get {
                return this.enddateField;
            }
            set {
                this.enddateField = value;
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
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }

        /// <remarks/>
        public string jobrole {
            get {
                return this.jobroleField;
            }
            set {
                this.jobroleField = value;
            }
        }

        /// <remarks/>
        public string customprofile_31 {
            get {
                return this.customprofile_31Field;
            }
            set {
                this.customprofile_31Field = value;
            }
        }

        /// <remarks/>
        public string hours {
            get {
                return this.hoursField;
            }
            set {
                this.hoursField = value;
            }
        }

        /// <remarks/>
        public string location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }

        /// <remarks/>
        public string availability_search {
            get {
                return this.availability_searchField;
            }
            set {
                this.availability_searchField = value;
            }
        }

        /// <remarks/>
        public string customprofile_3 {
            get {
                return this.customprofile_3Field;
            }
            set {
                this.customprofile_3Field = value;
            }
        }

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string customprofile_11 {
            get {
                return this.customprofile_11Field;
            }
            set {
                this.customprofile_11Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_16 {
            get {
                return this.customprofile_16Field;
            }
            set {
                this.customprofile_16Field = value;
            }
        }

        /// <remarks/>
        public string percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
            }
        }

        /// <remarks/>
        public string customprofile_24 {
            get {
                return this.customprofile_24Field;
            }
            set {
                this.customprofile_24Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_9 {
            get {
                return this.customprofile_9Field;
            }
            set {
                this.customprofile_9Field = value;
            }
        }

        /// <remarks/>
        public string external_id {
            get {
                return this.external_idField;
            }
            set {
                this.external_idField = value;
            }
        }

        /// <remarks/>
        public string skill {
            get {
                return this.skillField;
            }
            set {
                this.skillField = value;
            }
        }

        /// <remarks/>
        public string customprofile_6 {
            get {
                return this.customprofile_6Field;
            }
            set {
                this.customprofile_6Field = value;
            }
        }

        /// <remarks/>
        public string include_inactive_resources {
            get {
                return this.include_inactive_resourcesField;
            }
            set {
                this.include_inactive_resourcesField = value;
            }
        }

        /// <remarks/>
        public string customprofile_1 {
            get {
                return this.customprofile_1Field;
            }
            set {
                this.customprofile_1Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_30 {
            get {
                return this.customprofile_30Field;
            }
            set {
                this.customprofile_30Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_34 {
            get {
                return this.customprofile_34Field;
            }
            set {
                this.customprofile_34Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_12 {
            get {
                return this.customprofile_12Field;
            }
            set {
                this.customprofile_12Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_28 {
            get {
                return this.customprofile_28Field;
            }
            set {
                this.customprofile_28Field = value;
            }
        }

        /// <remarks/>
        public string include_regular_resources {
            get {
                return this.include_regular_resourcesField;
            }
            set {
                this.include_regular_resourcesField = value;
            }
        }

        /// <remarks/>
        public string customprofile_13 {
            get {
                return this.customprofile_13Field;
            }
            set {
                this.customprofile_13Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_23 {
            get {
                return this.customprofile_23Field;
            }
            set {
                this.customprofile_23Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_27 {
            get {
                return this.customprofile_27Field;
            }
            set {
                this.customprofile_27Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_8 {
            get {
                return this.customprofile_8Field;
            }
            set {
                this.customprofile_8Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_10 {
            get {
                return this.customprofile_10Field;
            }
            set {
                this.customprofile_10Field = value;
            }
        }

        /// <remarks/>
        public string advanced_options {
            get {
                return this.advanced_optionsField;
            }
            set {
                this.advanced_optionsField = value;
            }
        }

        /// <remarks/>
        public string customprofile_18 {
            get {
                return this.customprofile_18Field;
            }
            set {
                this.customprofile_18Field = value;
            }
        }

        /// <remarks/>
        public string as_percentage {
            get {
                return this.as_percentageField;
            }
            set {
                this.as_percentageField = value;
            }
        }

        /// <remarks/>
        public string customprofile_21 {
            get {
                return this.customprofile_21Field;
            }
            set {
                this.customprofile_21Field = value;
            }
        }

        /// <remarks/>
        public string excluding {
            get {
                return this.excludingField;
            }
            set {
                this.excludingField = value;
            }
        }

        /// <remarks/>
        public string education {
            get {
                return this.educationField;
            }
            set {
                this.educationField = value;
            }
        }

        /// <remarks/>
        public string consecutive_availability {
            get {
                return this.consecutive_availabilityField;
            }
            set {
                this.consecutive_availabilityField = value;
            }
        }

        /// <remarks/>
        public string preferred {
            get {
                return this.preferredField;
            }
            set {
                this.preferredField = value;
            }
        }

        /// <remarks/>
        public string industry {
            get {
                return this.industryField;
            }
            set {
                this.industryField = value;
            }
        }

        /// <remarks/>
        public string customprofile_33 {
            get {
                return this.customprofile_33Field;
            }
            set {
                this.customprofile_33Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_4 {
            get {
                return this.customprofile_4Field;
            }
            set {
                this.customprofile_4Field = value;
            }
        }

        /// <remarks/>
        public string resource_request_queue_id {
            get {
                return this.resource_request_queue_idField;
            }
            set {
                this.resource_request_queue_idField = value;
            }
        }

        /// <remarks/>
        public string include_generic_resources {
            get {
                return this.include_generic_resourcesField;
            }
            set {
                this.include_generic_resourcesField = value;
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
        public string customprofile_25 {
            get {
                return this.customprofile_25Field;
            }
            set {
                this.customprofile_25Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_35 {
            get {
                return this.customprofile_35Field;
            }
            set {
                this.customprofile_35Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_19 {
            get {
                return this.customprofile_19Field;
            }
            set {
                this.customprofile_19Field = value;
            }
        }

        /// <remarks/>
        public string customprofile_14 {
            get {
                return this.customprofile_14Field;
            }
            set {
                this.customprofile_14Field = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaResourceprofile_type : oaBase {

        private string nameField;

        private string activeField;

        private string externalidField;

        private string descriptionField;

        private string related_tableField;

        private string createdField;

        private string relatedidField;

        private string typeField;

        private string idField;

        private string updatedField;

        private string attribute_set_idField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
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
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public string related_table {
            get {
                return this.related_tableField;
            }
            set {
                this.related_tableField = value;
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
        public string relatedid {
            get {
                return this.relatedidField;
            }
            set {
                this.relatedidField = value;
            }
        }

        /// <remarks/>
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }

        /// <remarks/>
        public string attribute_set_id {
            get {
                return this.attribute_set_idField;
            }
            set {
                this.attribute_set_idField = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaResourceprofile : oaBase {

        private string useridField;

        private string nameField;

        private string externalidField;

        private string resourceprofile_typeidField;

        private string createdField;

        private string commentField;

        private string attributeidField;

        private string typeField;

        private string idField;

        private string updatedField;

        private oaBase[] attributesField;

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
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        public string resourceprofile_typeid {
            get {
                return this.resourceprofile_typeidField;
            }
            set {
                this.resourceprofile_typeidField = value;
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
        public string comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }

        /// <remarks/>
        public string attributeid {
            get {
                return this.attributeidField;
            }
            set {
                this.attributeidField = value;
            }
        }

        /// <remarks/>
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaResourceRequestQueue : oaBase {

        private string numberField;

        private string statusField;

        private string resource_request_idField;

        private string percent_fulfilledField;

        private string date_startField;

        private string updatedField;

        private string idField;

        private string booking_type_idField;

        private string date_endField;

        private string nameField;

        private string projectidField;

        private string createdField;

        private string resourcesearch_idField;

        private string external_idField;

        private string notesField;

        private string customeridField;

        private string slotsField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }

        /// <remarks/>
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        /// <remarks/>
        public string resource_request_id {
            get {
                return this.resource_request_idField;
            }
            set {
                this.resource_request_idField = value;
            }
        }

        /// <remarks/>
        public string percent_fulfilled {
            get {
                return this.percent_fulfilledField;
            }
            set {
                this.percent_fulfilledField = value;
            }
        }

        /// <remarks/>
        public string date_start {
            get {
                return this.date_startField;
            }
            set {
                this.date_startField = value;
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
        public string booking_type_id {
            get {
                return this.booking_type_idField;
            }
            set {
                this.booking_type_idField = value;
            }
        }

        /// <remarks/>
        public string date_end {
            get {
                return this.date_endField;
            }
            set {
                this.date_endField = value;
            }
        }

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }

        /// <remarks/>
        public string resourcesearch_id {
            get {
                return this.resourcesearch_idField;
            }
            set {
                this.resourcesearch_idField = value;
            }
        }

        /// <remarks/>
        public string external_id {
            get {
                return this.external_idField;
            }
            set {
                this.external_idField = value;
            }
        }

        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }

        /// <remarks/>
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }

        /// <remarks/>
        public string slots {
            get {
                return this.slotsField;
            }
            set {
                this.slotsField = value;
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace = "http://namespaces.soaplite.com/perl")]
    public class oaResourceRequest : oaBase {

        private string numberField;

        private string statusField;

        private string percent_fulfilledField;

        private string date_finalizedField;

        private string date_startField;

        private string updatedField;

        private string idField;

        private string owneridField;

        private string date_endField;

        private string booking_type_idField;

        private string nameField;

        private string projectidField;

        private string date_start_expectedField;

        private string createdField;

        private string external_idField;

        private string notesField;

        private string customeridField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }

        /// <remarks/>
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        /// <remarks/>
        public string percent_fulfilled {
            get {
                return this.percent_fulfilledField;
            }
            set {
                this.percent_fulfilledField = value;
            }
        }

        /// <remarks/>
        public string date_finalized {
            get {
                return this.date_finalizedField;
            }
            set {
                this.date_finalizedField = value;
            }
        }

        /// <remarks/>
        public string date_start {
            get {
                return this.date_startField;
            }
            set {
                this.date_startField = value;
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
        public string ownerid {
            get {
                return this.owneridField;
            }
            set {
                this.owneridField = value;
            }
        }

        /// <remarks/>
        public string date_end {
            get {
                return this.date_endField;
            }
            set {
                this.date_endField = value;
            }
        }

        /// <remarks/>
        public string booking_type_id {
            get {
                return this.booking_type_idField;
            }
            set {
                this.booking_type_idField = value;
            }
        }

        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        public string date_start_expected {
            get {
                return this.date_start_expectedField;
            }
            set {
                this.date_start_expectedField = value;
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
        public string external_id {
            get {
                return this.external_idField;
            }
            set {
                this.external_idField = value;
            }
        }

        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }

        /// <remarks/>
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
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
