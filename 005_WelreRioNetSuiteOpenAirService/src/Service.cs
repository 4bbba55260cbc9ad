namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaScheduleexception : oaBase {
        
        private string workhoursField;
        
        private string schedule_request_itemidField;
        
        private string exception_typeField;
        
        private string useridField;
        
        private string timetypeidField;
        
        private string nameField;
        
        private string startdateField;
        
        private string createdField;
        
        private string enddateField;
        
        private string workscheduleidField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string workhours {
            get {
                return this.workhoursField;
            }
            set {
                this.workhoursField = value;
            }
        }
        
        public string schedule_request_itemid {
            get {
                return this.schedule_request_itemidField;
            }
            set {
                this.schedule_request_itemidField = value;
            }
        }
        
        public string exception_type {
            get {
                return this.exception_typeField;
            }
            set {
                this.exception_typeField = value;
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
        
        public string timetypeid {
            get {
                return this.timetypeidField;
            }
            set {
                this.timetypeidField = value;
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
        
        public string startdate {
            get {
                return this.startdateField;
            }
            set {
                this.startdateField = value;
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
        
        public string enddate {
            get {
                return this.enddateField;
            }
            set {
                this.enddateField = value;
            }
        }
        
        public string workscheduleid {
            get {
                return this.workscheduleidField;
            }
            set {
                this.workscheduleidField = value;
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
    public class oaSchedulebyday : oaBase {
        
        private string hoursField;
        
        private string dateField;
        
        private string base_hoursField;
        
        private string target_base_hoursField;
        
        private string createdField;
        
        private string target_hoursField;
        
        private string user_idField;
        
        private string updatedField;
        
        private string idField;
        
        private oaBase[] attributesField;
        
        public string hours {
            get {
                return this.hoursField;
            }
            set {
                this.hoursField = value;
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
        
        public string base_hours {
            get {
                return this.base_hoursField;
            }
            set {
                this.base_hoursField = value;
            }
        }
        
        public string target_base_hours {
            get {
                return this.target_base_hoursField;
            }
            set {
                this.target_base_hoursField = value;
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
        
        public string target_hours {
            get {
                return this.target_hoursField;
            }
            set {
                this.target_hoursField = value;
            }
        }
        
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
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
    public class oaRole : oaBase {
        
        private string permissionsField;
        
        private string nameField;
        
        private string deletedField;
        
        private string createdField;
        
        private string default_roleField;
        
        private string admin_roleField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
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
        
        public string deleted {
            get {
                return this.deletedField;
            }
            set {
                this.deletedField = value;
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
        
        public string default_role {
            get {
                return this.default_roleField;
            }
            set {
                this.default_roleField = value;
            }
        }
        
        public string admin_role {
            get {
                return this.admin_roleField;
            }
            set {
                this.admin_roleField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaRevenue_recognition_transaction : oaBase {
        
        private string hourField;
        
        private string percent_completeField;
        
        private string revenue_recognition_ruleidField;
        
        private string dateField;
        
        private string recognition_typeField;
        
        private string rateField;
        
        private string revenue_containeridField;
        
        private string category_3idField;
        
        private string revenue_stageidField;
        
        private string portfolio_projectidField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_taskidField;
        
        private string project_billing_ruleidField;
        
        private string is_from_open_stageField;
        
        private string totalField;
        
        private string categoryidField;
        
        private string category_2idField;
        
        private string minuteField;
        
        private string category_4idField;
        
        private string customeridField;
        
        private string typeField;
        
        private string agreementidField;
        
        private string category_1idField;
        
        private string customerpo_idField;
        
        private string useridField;
        
        private string taskidField;
        
        private string currencyField;
        
        private string decimal_hoursField;
        
        private string slipidField;
        
        private string ticketidField;
        
        private string acct_codeField;
        
        private string cost_center_idField;
        
        private string category_5idField;
        
        private string acct_dateField;
        
        private string projectidField;
        
        private string job_codeidField;
        
        private string offsetsidField;
        
        private string createdField;
        
        private string notesField;
        
        private string originatingidField;
        
        private oaBase[] attributesField;
        
        public string hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
            }
        }
        
        public string percent_complete {
            get {
                return this.percent_completeField;
            }
            set {
                this.percent_completeField = value;
            }
        }
        
        public string revenue_recognition_ruleid {
            get {
                return this.revenue_recognition_ruleidField;
            }
            set {
                this.revenue_recognition_ruleidField = value;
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
        
        public string recognition_type {
            get {
                return this.recognition_typeField;
            }
            set {
                this.recognition_typeField = value;
            }
        }
        
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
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
        
        public string category_3id {
            get {
                return this.category_3idField;
            }
            set {
                this.category_3idField = value;
            }
        }
        
        public string revenue_stageid {
            get {
                return this.revenue_stageidField;
            }
            set {
                this.revenue_stageidField = value;
            }
        }
        
        public string portfolio_projectid {
            get {
                return this.portfolio_projectidField;
            }
            set {
                this.portfolio_projectidField = value;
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
        
        public string project_taskid {
            get {
                return this.project_taskidField;
            }
            set {
                this.project_taskidField = value;
            }
        }
        
        public string project_billing_ruleid {
            get {
                return this.project_billing_ruleidField;
            }
            set {
                this.project_billing_ruleidField = value;
            }
        }
        
        public string is_from_open_stage {
            get {
                return this.is_from_open_stageField;
            }
            set {
                this.is_from_open_stageField = value;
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
        
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
            }
        }
        
        public string category_2id {
            get {
                return this.category_2idField;
            }
            set {
                this.category_2idField = value;
            }
        }
        
        public string minute {
            get {
                return this.minuteField;
            }
            set {
                this.minuteField = value;
            }
        }
        
        public string category_4id {
            get {
                return this.category_4idField;
            }
            set {
                this.category_4idField = value;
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
        
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        
        public string category_1id {
            get {
                return this.category_1idField;
            }
            set {
                this.category_1idField = value;
            }
        }
        
        public string customerpo_id {
            get {
                return this.customerpo_idField;
            }
            set {
                this.customerpo_idField = value;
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
        
        public string taskid {
            get {
                return this.taskidField;
            }
            set {
                this.taskidField = value;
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
        
        public string decimal_hours {
            get {
                return this.decimal_hoursField;
            }
            set {
                this.decimal_hoursField = value;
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
        
        public string ticketid {
            get {
                return this.ticketidField;
            }
            set {
                this.ticketidField = value;
            }
        }
        
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
            }
        }
        
        public string cost_center_id {
            get {
                return this.cost_center_idField;
            }
            set {
                this.cost_center_idField = value;
            }
        }
        
        public string category_5id {
            get {
                return this.category_5idField;
            }
            set {
                this.category_5idField = value;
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
        
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
        
        public string offsetsid {
            get {
                return this.offsetsidField;
            }
            set {
                this.offsetsidField = value;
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
        
        public string originatingid {
            get {
                return this.originatingidField;
            }
            set {
                this.originatingidField = value;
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
    public class oaRevenue_recognition_rule_amount : oaBase {
        
        private string revenue_recognition_rule_idField;
        
        private string category_1idField;
        
        private string customerpo_idField;
        
        private string recognition_typeField;
        
        private string currencyField;
        
        private string category_idField;
        
        private string category_3idField;
        
        private string acct_codeField;
        
        private string idField;
        
        private string updatedField;
        
        private string cost_center_idField;
        
        private string category_5idField;
        
        private string createdField;
        
        private string category_2idField;
        
        private string amountField;
        
        private string category_4idField;
        
        private string agreement_idField;
        
        private oaBase[] attributesField;
        
        public string revenue_recognition_rule_id {
            get {
                return this.revenue_recognition_rule_idField;
            }
            set {
                this.revenue_recognition_rule_idField = value;
            }
        }
        
        public string category_1id {
            get {
                return this.category_1idField;
            }
            set {
                this.category_1idField = value;
            }
        }
        
        public string customerpo_id {
            get {
                return this.customerpo_idField;
            }
            set {
                this.customerpo_idField = value;
            }
        }
        
        public string recognition_type {
            get {
                return this.recognition_typeField;
            }
            set {
                this.recognition_typeField = value;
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
        
        public string category_id {
            get {
                return this.category_idField;
            }
            set {
                this.category_idField = value;
            }
        }
        
        public string category_3id {
            get {
                return this.category_3idField;
            }
            set {
                this.category_3idField = value;
            }
        }
        
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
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
        
        public string cost_center_id {
            get {
                return this.cost_center_idField;
            }
            set {
                this.cost_center_idField = value;
            }
        }
        
        public string category_5id {
            get {
                return this.category_5idField;
            }
            set {
                this.category_5idField = value;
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
        
        public string category_2id {
            get {
                return this.category_2idField;
            }
            set {
                this.category_2idField = value;
            }
        }
        
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string category_4id {
            get {
                return this.category_4idField;
            }
            set {
                this.category_4idField = value;
            }
        }
        
        public string agreement_id {
            get {
                return this.agreement_idField;
            }
            set {
                this.agreement_idField = value;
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
    public class oaRevenue_recognition_rule : oaBase {
        
        private string user_filterField;
        
        private string purchase_howField;
        
        private string percent_completeField;
        
        private string percentField;
        
        private string end_milestoneField;
        
        private string acct_date_howField;
        
        private string recognition_typeField;
        
        private string marked_as_readyField;
        
        private string break_by_userField;
        
        private string percent_howField;
        
        private string category_3idField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_billing_ruleidField;
        
        private string timetype_filterField;
        
        private string expense_howField;
        
        private string nameField;
        
        private string activeField;
        
        private string slip_stage_filterField;
        
        private string categoryidField;
        
        private string asb_which_slipsField;
        
        private string category_2idField;
        
        private string start_milestoneField;
        
        private string end_dateField;
        
        private string category_4idField;
        
        private string customeridField;
        
        private string typeField;
        
        private string agreementidField;
        
        private string asb_exclude_slip_typeField;
        
        private string accounting_period_idField;
        
        private string category_1idField;
        
        private string item_filterField;
        
        private string percent_triggerField;
        
        private string customerpo_idField;
        
        private string project_task_filterField;
        
        private string product_filterField;
        
        private string currencyField;
        
        private string repeatidField;
        
        private string phaseField;
        
        private string acct_codeField;
        
        private string start_dateField;
        
        private string cost_center_idField;
        
        private string category_5idField;
        
        private string assigned_userField;
        
        private string acct_dateField;
        
        private string projectidField;
        
        private string createdField;
        
        private string amountField;
        
        private string extra_dataField;
        
        private string project_billing_rule_filterField;
        
        private string notesField;
        
        private oaBase[] attributesField;
        
        public string user_filter {
            get {
                return this.user_filterField;
            }
            set {
                this.user_filterField = value;
            }
        }
        
        public string purchase_how {
            get {
                return this.purchase_howField;
            }
            set {
                this.purchase_howField = value;
            }
        }
        
        public string percent_complete {
            get {
                return this.percent_completeField;
            }
            set {
                this.percent_completeField = value;
            }
        }
        
        public string percent {
            get {
                return this.percentField;
            }
            set {
                this.percentField = value;
            }
        }
        
        public string end_milestone {
            get {
                return this.end_milestoneField;
            }
            set {
                this.end_milestoneField = value;
            }
        }
        
        public string acct_date_how {
            get {
                return this.acct_date_howField;
            }
            set {
                this.acct_date_howField = value;
            }
        }
        
        public string recognition_type {
            get {
                return this.recognition_typeField;
            }
            set {
                this.recognition_typeField = value;
            }
        }
        
        public string marked_as_ready {
            get {
                return this.marked_as_readyField;
            }
            set {
                this.marked_as_readyField = value;
            }
        }
        
        public string break_by_user {
            get {
                return this.break_by_userField;
            }
            set {
                this.break_by_userField = value;
            }
        }
        
        public string percent_how {
            get {
                return this.percent_howField;
            }
            set {
                this.percent_howField = value;
            }
        }
        
        public string category_3id {
            get {
                return this.category_3idField;
            }
            set {
                this.category_3idField = value;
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
        
        public string project_billing_ruleid {
            get {
                return this.project_billing_ruleidField;
            }
            set {
                this.project_billing_ruleidField = value;
            }
        }
        
        public string timetype_filter {
            get {
                return this.timetype_filterField;
            }
            set {
                this.timetype_filterField = value;
            }
        }
        
        public string expense_how {
            get {
                return this.expense_howField;
            }
            set {
                this.expense_howField = value;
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
        
        public string slip_stage_filter {
            get {
                return this.slip_stage_filterField;
            }
            set {
                this.slip_stage_filterField = value;
            }
        }
        
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
            }
        }
        
        public string asb_which_slips {
            get {
                return this.asb_which_slipsField;
            }
            set {
                this.asb_which_slipsField = value;
            }
        }
        
        public string category_2id {
            get {
                return this.category_2idField;
            }
            set {
                this.category_2idField = value;
            }
        }
        
        public string start_milestone {
            get {
                return this.start_milestoneField;
            }
            set {
                this.start_milestoneField = value;
            }
        }
        
        public string end_date {
            get {
                return this.end_dateField;
            }
            set {
                this.end_dateField = value;
            }
        }
        
        public string category_4id {
            get {
                return this.category_4idField;
            }
            set {
                this.category_4idField = value;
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
        
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
        
        public string asb_exclude_slip_type {
            get {
                return this.asb_exclude_slip_typeField;
            }
            set {
                this.asb_exclude_slip_typeField = value;
            }
        }
        
        public string accounting_period_id {
            get {
                return this.accounting_period_idField;
            }
            set {
                this.accounting_period_idField = value;
            }
        }
        
        public string category_1id {
            get {
                return this.category_1idField;
            }
            set {
                this.category_1idField = value;
            }
        }
        
        public string item_filter {
            get {
                return this.item_filterField;
            }
            set {
                this.item_filterField = value;
            }
        }
        
        public string percent_trigger {
            get {
                return this.percent_triggerField;
            }
            set {
                this.percent_triggerField = value;
            }
        }
        
        public string customerpo_id {
            get {
                return this.customerpo_idField;
            }
            set {
                this.customerpo_idField = value;
            }
        }
        
        public string project_task_filter {
            get {
                return this.project_task_filterField;
            }
            set {
                this.project_task_filterField = value;
            }
        }
        
        public string product_filter {
            get {
                return this.product_filterField;
            }
            set {
                this.product_filterField = value;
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
        
        public string repeatid {
            get {
                return this.repeatidField;
            }
            set {
                this.repeatidField = value;
            }
        }
        
        public string phase {
            get {
                return this.phaseField;
            }
            set {
                this.phaseField = value;
            }
        }
        
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
            }
        }
        
        public string start_date {
            get {
                return this.start_dateField;
            }
            set {
                this.start_dateField = value;
            }
        }
        
        public string cost_center_id {
            get {
                return this.cost_center_idField;
            }
            set {
                this.cost_center_idField = value;
            }
        }
        
        public string category_5id {
            get {
                return this.category_5idField;
            }
            set {
                this.category_5idField = value;
            }
        }
        
        public string assigned_user {
            get {
                return this.assigned_userField;
            }
            set {
                this.assigned_userField = value;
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
        
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string extra_data {
            get {
                return this.extra_dataField;
            }
            set {
                this.extra_dataField = value;
            }
        }
        
        public string project_billing_rule_filter {
            get {
                return this.project_billing_rule_filterField;
            }
            set {
                this.project_billing_rule_filterField = value;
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
    public class oaRevenueStage : oaBase {
        
        private string createdField;
        
        private string nameField;
        
        private string idField;
        
        private string revenue_stage_typeField;
        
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
        
        public string revenue_stage_type {
            get {
                return this.revenue_stage_typeField;
            }
            set {
                this.revenue_stage_typeField = value;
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
