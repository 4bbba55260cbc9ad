#pragma warning disable 1591

namespace WelreRio.NetSuite.OpenAir.Service {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectgroup : oaBase {

        private string assigned_usersField;

        private string createdField;

        private string notesField;

        private string nameField;

        private string activeField;

        private string idField;

        private string updatedField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string assigned_users {
            get {
                return this.assigned_usersField;
            }
            set {
                this.assigned_usersField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectbillingtransaction : oaBase {

        private string hourField;

        private string dateField;

        private string umField;

        private string rateField;

        private string slip_stage_idField;

        private string updatedField;

        private string idField;

        private string project_taskidField;

        private string project_billing_ruleidField;

        private string costField;

        private string descriptionField;

        private string totalField;

        private string categoryidField;

        private string minuteField;

        private string customeridField;

        private string typeField;

        private string agreementidField;

        private string payroll_typeidField;

        private string customerpoidField;

        private string useridField;

        private string taskidField;

        private string currencyField;

        private string cost_centeridField;

        private string slipidField;

        private string ticketidField;

        private string itemidField;

        private string fulfillmentidField;

        private string timetypeidField;

        private string quantityField;

        private string projectidField;

        private string job_codeidField;

        private string createdField;

        private string notesField;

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
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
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
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }

        /// <remarks/>
        public string project_billing_ruleid {
            get {
                return this.project_billing_ruleidField;
            }
            set {
                this.project_billing_ruleidField = value;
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
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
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
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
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
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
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
        public string agreementid {
            get {
                return this.agreementidField;
            }
            set {
                this.agreementidField = value;
            }
        }

        /// <remarks/>
        public string payroll_typeid {
            get {
                return this.payroll_typeidField;
            }
            set {
                this.payroll_typeidField = value;
            }
        }

        /// <remarks/>
        public string customerpoid {
            get {
                return this.customerpoidField;
            }
            set {
                this.customerpoidField = value;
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
        public string taskid {
            get {
                return this.taskidField;
            }
            set {
                this.taskidField = value;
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
        public string cost_centerid {
            get {
                return this.cost_centeridField;
            }
            set {
                this.cost_centeridField = value;
            }
        }

        /// <remarks/>
        public string slipid {
            get {
                return this.slipidField;
            }
            set {
                this.slipidField = value;
            }
        }

        /// <remarks/>
        public string ticketid {
            get {
                return this.ticketidField;
            }
            set {
                this.ticketidField = value;
            }
        }

        /// <remarks/>
        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }

        /// <remarks/>
        public string fulfillmentid {
            get {
                return this.fulfillmentidField;
            }
            set {
                this.fulfillmentidField = value;
            }
        }

        /// <remarks/>
        public string timetypeid {
            get {
                return this.timetypeidField;
            }
            set {
                this.timetypeidField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectbillingrule : oaBase {

        private string user_filterField;

        private string percentField;

        private string end_milestoneField;

        private string acct_date_howField;

        private string category_filterField;

        private string exclude_non_reimbursableField;

        private string category_3idField;

        private string markup_categoryField;

        private string daily_cap_periodField;

        private string timetype_filterField;

        private string capField;

        private string nameField;

        private string descriptionField;

        private string category_2idField;

        private string start_milestoneField;

        private string agreementidField;

        private string customerpoidField;

        private string product_filterField;

        private string exclude_archived_tsField;

        private string repeatidField;

        private string currencyField;

        private string cap_by_customerpoField;

        private string exclude_non_billableField;

        private string cost_center_idField;

        private string job_code_filterField;

        private string category_whenField;

        private string daily_cap_hoursField;

        private string projectidField;

        private string stop_if_cappedField;

        private string amountField;

        private string round_rulesField;

        private string notesField;

        private string daily_cap_is_per_userField;

        private string cap_hoursField;

        private string backout_gstField;

        private string ticket_maximumsField;

        private string markup_typeField;

        private string daily_roll_to_nextField;

        private string percent_howField;

        private string adjust_if_cappedField;

        private string slip_stageidField;

        private string exclude_non_billable_taskField;

        private string idField;

        private string updatedField;

        private string activeField;

        private string categoryidField;

        private string end_dateField;

        private string rate_fromField;

        private string category_4idField;

        private string customeridField;

        private string typeField;

        private string accounting_period_idField;

        private string category_1idField;

        private string project_task_idField;

        private string item_filterField;

        private string positionField;

        private string rate_multiplierField;

        private string project_task_filterField;

        private string rate_cardidField;

        private string daily_rate_multiplierField;

        private string markupField;

        private string start_dateField;

        private string category_5idField;

        private string assigned_userField;

        private string acct_dateField;

        private string createdField;

        private string extra_dataField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string user_filter {
            get {
                return this.user_filterField;
            }
            set {
                this.user_filterField = value;
            }
        }

        /// <remarks/>
        public string percent {
            get {
                return this.percentField;
            }
            set {
                this.percentField = value;
            }
        }

        /// <remarks/>
        public string end_milestone {
            get {
                return this.end_milestoneField;
            }
            set {
                this.end_milestoneField = value;
            }
        }

        /// <remarks/>
        public string acct_date_how {
            get {
                return this.acct_date_howField;
            }
            set {
                this.acct_date_howField = value;
            }
        }

        /// <remarks/>
        public string category_filter {
            get {
                return this.category_filterField;
            }
            set {
                this.category_filterField = value;
            }
        }

        /// <remarks/>
        public string exclude_non_reimbursable {
            get {
                return this.exclude_non_reimbursableField;
            }
            set {
                this.exclude_non_reimbursableField = value;
            }
        }

        /// <remarks/>
        public string category_3id {
            get {
                return this.category_3idField;
            }
            set {
                this.category_3idField = value;
            }
        }

        /// <remarks/>
        public string markup_category {
            get {
                return this.markup_categoryField;
            }
            set {
                this.markup_categoryField = value;
            }
        }

        /// <remarks/>
        public string daily_cap_period {
            get {
                return this.daily_cap_periodField;
            }
            set {
                this.daily_cap_periodField = value;
            }
        }

        /// <remarks/>
        public string timetype_filter {
            get {
                return this.timetype_filterField;
            }
            set {
                this.timetype_filterField = value;
            }
        }

        /// <remarks/>
        public string cap {
            get {
                return this.capField;
            }
            set {
                this.capField = value;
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
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public string category_2id {
            get {
                return this.category_2idField;
            }
            set {
                this.category_2idField = value;
            }
        }

        /// <remarks/>
        public string start_milestone {
            get {
                return this.start_milestoneField;
            }
            set {
                this.start_milestoneField = value;
            }
        }

        /// <remarks/>
        public string agreementid {
            get {
                return this.agreementidField;
            }
            set {
                this.agreementidField = value;
            }
        }

        /// <remarks/>
        public string customerpoid {
            get {
                return this.customerpoidField;
            }
            set {
                this.customerpoidField = value;
            }
        }

        /// <remarks/>
        public string product_filter {
            get {
                return this.product_filterField;
            }
            set {
                this.product_filterField = value;
            }
        }

        /// <remarks/>
        public string exclude_archived_ts {
            get {
                return this.exclude_archived_tsField;
            }
            set {
                this.exclude_archived_tsField = value;
            }
        }

        /// <remarks/>
        public string repeatid {
            get {
                return this.repeatidField;
            }
            set {
                this.repeatidField = value;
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
        public string cap_by_customerpo {
            get {
                return this.cap_by_customerpoField;
            }
            set {
                this.cap_by_customerpoField = value;
            }
        }

        /// <remarks/>
        public string exclude_non_billable {
            get {
                return this.exclude_non_billableField;
            }
            set {
                this.exclude_non_billableField = value;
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
        public string job_code_filter {
            get {
                return this.job_code_filterField;
            }
            set {
                this.job_code_filterField = value;
            }
        }

        /// <remarks/>
        public string category_when {
            get {
                return this.category_whenField;
            }
            set {
                this.category_whenField = value;
            }
        }

        /// <remarks/>
        public string daily_cap_hours {
            get {
                return this.daily_cap_hoursField;
            }
            set {
                this.daily_cap_hoursField = value;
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
        public string stop_if_capped {
            get {
                return this.stop_if_cappedField;
            }
            set {
                this.stop_if_cappedField = value;
            }
        }

        /// <remarks/>
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }

        /// <remarks/>
        public string round_rules {
            get {
                return this.round_rulesField;
            }
            set {
                this.round_rulesField = value;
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
        public string daily_cap_is_per_user {
            get {
                return this.daily_cap_is_per_userField;
            }
            set {
                this.daily_cap_is_per_userField = value;
            }
        }

        /// <remarks/>
        public string cap_hours {
            get {
                return this.cap_hoursField;
            }
            set {
                this.cap_hoursField = value;
            }
        }

        /// <remarks/>
        public string backout_gst {
            get {
                return this.backout_gstField;
            }
            set {
                this.backout_gstField = value;
            }
        }

        /// <remarks/>
        public string ticket_maximums {
            get {
                return this.ticket_maximumsField;
            }
            set {
                this.ticket_maximumsField = value;
            }
        }

        /// <remarks/>
        public string markup_type {
            get {
                return this.markup_typeField;
            }
            set {
                this.markup_typeField = value;
            }
        }

        /// <remarks/>
        public string daily_roll_to_next {
            get {
                return this.daily_roll_to_nextField;
            }
            set {
                this.daily_roll_to_nextField = value;
            }
        }

        /// <remarks/>
        public string percent_how {
            get {
                return this.percent_howField;
            }
            set {
                this.percent_howField = value;
            }
        }

        /// <remarks/>
        public string adjust_if_capped {
            get {
                return this.adjust_if_cappedField;
            }
            set {
                this.adjust_if_cappedField = value;
            }
        }

        /// <remarks/>
        public string slip_stageid {
            get {
                return this.slip_stageidField;
            }
            set {
                this.slip_stageidField = value;
            }
        }

        /// <remarks/>
        public string exclude_non_billable_task {
            get {
                return this.exclude_non_billable_taskField;
            }
            set {
                this.exclude_non_billable_taskField = value;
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
        public string active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }

        /// <remarks/>
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
            }
        }

        /// <remarks/>
        public string end_date {
            get {
                return this.end_dateField;
            }
            set {
                this.end_dateField = value;
            }
        }

        /// <remarks/>
        public string rate_from {
            get {
                return this.rate_fromField;
            }
            set {
                this.rate_fromField = value;
            }
        }

        /// <remarks/>
        public string category_4id {
            get {
                return this.category_4idField;
            }
            set {
                this.category_4idField = value;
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
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        /// <remarks/>
        public string accounting_period_id {
            get {
                return this.accounting_period_idField;
            }
            set {
                this.accounting_period_idField = value;
            }
        }

        /// <remarks/>
        public string category_1id {
            get {
                return this.category_1idField;
            }
            set {
                this.category_1idField = value;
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
        public string item_filter {
            get {
                return this.item_filterField;
            }
            set {
                this.item_filterField = value;
            }
        }

        /// <remarks/>
        public string position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }

        /// <remarks/>
        public string rate_multiplier {
            get {
                return this.rate_multiplierField;
            }
            set {
                this.rate_multiplierField = value;
            }
        }

        /// <remarks/>
        public string project_task_filter {
            get {
                return this.project_task_filterField;
            }
            set {
                this.project_task_filterField = value;
            }
        }

        /// <remarks/>
        public string rate_cardid {
            get {
                return this.rate_cardidField;
            }
            set {
                this.rate_cardidField = value;
            }
        }

        /// <remarks/>
        public string daily_rate_multiplier {
            get {
                return this.daily_rate_multiplierField;
            }
            set {
                this.daily_rate_multiplierField = value;
            }
        }

        /// <remarks/>
        public string markup {
            get {
                return this.markupField;
            }
            set {
                this.markupField = value;
            }
        }

        /// <remarks/>
        public string start_date {
            get {
                return this.start_dateField;
            }
            set {
                this.start_dateField = value;
            }
        }

        /// <remarks/>
        public string category_5id {
            get {
                return this.category_5idField;
            }
            set {
                this.category_5idField = value;
            }
        }

        /// <remarks/>
        public string assigned_user {
            get {
                return this.assigned_userField;
            }
            set {
                this.assigned_userField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }

        /// <remarks/>
        public string extra_data {
            get {
                return this.extra_dataField;
            }
            set {
                this.extra_dataField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectassign : oaBase {

        private string deletedField;

        private string project_groupidField;

        private string job_codeidField;

        private string createdField;

        private string customer_idField;

        private string idField;

        private string user_idField;

        private string updatedField;

        private string allocationField;

        private string project_idField;

        private oaBase[] attributesField;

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
        public string customer_id {
            get {
                return this.customer_idField;
            }
            set {
                this.customer_idField = value;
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
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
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
        public string allocation {
            get {
                return this.allocationField;
            }
            set {
                this.allocationField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectPricing : oaBase {

        private string createdField;

        private string discount_rate_cardidField;

        private string customeridField;

        private string idField;

        private string updatedField;

        private string projectidField;

        private string standard_rate_cardidField;

        private oaBase[] attributesField;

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
        public string discount_rate_cardid {
            get {
                return this.discount_rate_cardidField;
            }
            set {
                this.discount_rate_cardidField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }

        /// <remarks/>
        public string standard_rate_cardid {
            get {
                return this.standard_rate_cardidField;
            }
            set {
                this.standard_rate_cardidField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectBudgetTransaction : oaBase {

        private string quantity_most_likelyField;

        private string dateField;

        private string project_budget_ruleidField;

        private string quantity_worstField;

        private string currencyField;

        private string updatedField;

        private string idField;

        private string categoryField;

        private string project_taskidField;

        private string itemidField;

        private string project_budget_groupidField;

        private string quantityField;

        private string projectidField;

        private string job_codeidField;

        private string total_bestField;

        private string totalField;

        private string categoryidField;

        private string total_most_likelyField;

        private string createdField;

        private string quantity_bestField;

        private string total_worstField;

        private string customeridField;

        private string productidField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string quantity_most_likely {
            get {
                return this.quantity_most_likelyField;
            }
            set {
                this.quantity_most_likelyField = value;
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
        public string project_budget_ruleid {
            get {
                return this.project_budget_ruleidField;
            }
            set {
                this.project_budget_ruleidField = value;
            }
        }

        /// <remarks/>
        public string quantity_worst {
            get {
                return this.quantity_worstField;
            }
            set {
                this.quantity_worstField = value;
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
        public string category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }

        /// <remarks/>
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }

        /// <remarks/>
        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }

        /// <remarks/>
        public string project_budget_groupid {
            get {
                return this.project_budget_groupidField;
            }
            set {
                this.project_budget_groupidField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
        public string total_best {
            get {
                return this.total_bestField;
            }
            set {
                this.total_bestField = value;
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
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
            }
        }

        /// <remarks/>
        public string total_most_likely {
            get {
                return this.total_most_likelyField;
            }
            set {
                this.total_most_likelyField = value;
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
        public string quantity_best {
            get {
                return this.quantity_bestField;
            }
            set {
                this.quantity_bestField = value;
            }
        }

        /// <remarks/>
        public string total_worst {
            get {
                return this.total_worstField;
            }
            set {
                this.total_worstField = value;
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
        public string productid {
            get {
                return this.productidField;
            }
            set {
                this.productidField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaProjectBudgetRule : oaBase {

        private string quantity_most_likelyField;

        private string dateField;

        private string quantity_worstField;

        private string currencyField;

        private string rateField;

        private string categoryField;

        private string idField;

        private string updatedField;

        private string start_dateField;

        private string profitabilityField;

        private string project_taskidField;

        private string importedField;

        private string itemidField;

        private string periodField;

        private string project_budget_groupidField;

        private string quantityField;

        private string totalField;

        private string total_bestField;

        private string job_codeidField;

        private string projectidField;

        private string categoryidField;

        private string total_most_likelyField;

        private string createdField;

        private string quantity_bestField;

        private string total_worstField;

        private string end_dateField;

        private string notesField;

        private string customeridField;

        private string productidField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string quantity_most_likely {
            get {
                return this.quantity_most_likelyField;
            }
            set {
                this.quantity_most_likelyField = value;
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
        public string quantity_worst {
            get {
                return this.quantity_worstField;
            }
            set {
                this.quantity_worstField = value;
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
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }

        /// <remarks/>
        public string category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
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
        public string start_date {
            get {
                return this.start_dateField;
            }
            set {
                this.start_dateField = value;
            }
        }

        /// <remarks/>
        public string profitability {
            get {
                return this.profitabilityField;
            }
            set {
                this.profitabilityField = value;
            }
        }

        /// <remarks/>
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }

        /// <remarks/>
        public string imported {
            get {
                return this.importedField;
            }
            set {
                this.importedField = value;
            }
        }

        /// <remarks/>
        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }

        /// <remarks/>
        public string period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }

        /// <remarks/>
        public string project_budget_groupid {
            get {
                return this.project_budget_groupidField;
            }
            set {
                this.project_budget_groupidField = value;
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
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }

        /// <remarks/>
        public string total_best {
            get {
                return this.total_bestField;
            }
            set {
                this.total_bestField = value;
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
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }

        /// <remarks/>
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
            }
        }

        /// <remarks/>
        public string total_most_likely {
            get {
                return this.total_most_likelyField;
            }
            set {
                this.total_most_likelyField = value;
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
        public string quantity_best {
            get {
                return this.quantity_bestField;
            }
            set {
                this.quantity_bestField = value;
            }
        }

        /// <remarks/>
        public string total_worst {
            get {
                return this.total_worstField;
            }
            set {
                this.total_worstField = value;
            }
        }

        /// <remarks/>
        public string end_date {
            get {
                return this.end_dateField;
            }
            set {
                this.end_dateField = value;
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
        public string productid {
            get {
                return this.productidField;
            }
            set {
                this.productidField = value;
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

#pragma warning restore 1591
