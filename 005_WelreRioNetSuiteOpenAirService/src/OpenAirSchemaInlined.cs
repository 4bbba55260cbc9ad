namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaVendor : oaBase {
        
        private string addr_mobileField;
        
        private string addr_contact_idField;
        
        private string addr_countryField;
        
        private string addr_addr4Field;
        
        private string picklist_labelField;
        
        private string purchaseorder_textField;
        
        private string updatedField;
        
        private string idField;
        
        private string addr_firstField;
        
        private string codeField;
        
        private string addr_addr3Field;
        
        private string addr_lastField;
        
        private string nameField;
        
        private string activeField;
        
        private string purchaseorder_email_textField;
        
        private string externalidField;
        
        private string tax_locationidField;
        
        private string addr_faxField;
        
        private string addr_salutationField;
        
        private string addr_cityField;
        
        private string addr_stateField;
        
        private string termsField;
        
        private string addr_phoneField;
        
        private string webField;
        
        private string currencyField;
        
        private string addr_zipField;
        
        private string addr_emailField;
        
        private string attentionField;
        
        private string addr_addr1Field;
        
        private string createdField;
        
        private string addr_middleField;
        
        private string addr_addr2Field;
        
        private string notesField;
        
        private string addr_idField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string addr_mobile {
            get {
                return this.addr_mobileField;
            }
            set {
                this.addr_mobileField = value;
            }
        }
        
        /// <remarks/>
        public string addr_contact_id {
            get {
                return this.addr_contact_idField;
            }
            set {
                this.addr_contact_idField = value;
            }
        }
        
        /// <remarks/>
        public string addr_country {
            get {
                return this.addr_countryField;
            }
            set {
                this.addr_countryField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr4 {
            get {
                return this.addr_addr4Field;
            }
            set {
                this.addr_addr4Field = value;
            }
        }
        
        /// <remarks/>
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
            }
        }
        
        /// <remarks/>
        public string purchaseorder_text {
            get {
                return this.purchaseorder_textField;
            }
            set {
                this.purchaseorder_textField = value;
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
        public string addr_first {
            get {
                return this.addr_firstField;
            }
            set {
                this.addr_firstField = value;
            }
        }
        
        /// <remarks/>
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr3 {
            get {
                return this.addr_addr3Field;
            }
            set {
                this.addr_addr3Field = value;
            }
        }
        
        /// <remarks/>
        public string addr_last {
            get {
                return this.addr_lastField;
            }
            set {
                this.addr_lastField = value;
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
        public string purchaseorder_email_text {
            get {
                return this.purchaseorder_email_textField;
            }
            set {
                this.purchaseorder_email_textField = value;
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
        public string tax_locationid {
            get {
                return this.tax_locationidField;
            }
            set {
                this.tax_locationidField = value;
            }
        }
        
        /// <remarks/>
        public string addr_fax {
            get {
                return this.addr_faxField;
            }
            set {
                this.addr_faxField = value;
            }
        }
        
        /// <remarks/>
        public string addr_salutation {
            get {
                return this.addr_salutationField;
            }
            set {
                this.addr_salutationField = value;
            }
        }
        
        /// <remarks/>
        public string addr_city {
            get {
                return this.addr_cityField;
            }
            set {
                this.addr_cityField = value;
            }
        }
        
        /// <remarks/>
        public string addr_state {
            get {
                return this.addr_stateField;
            }
            set {
                this.addr_stateField = value;
            }
        }
        
        /// <remarks/>
        public string terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
            }
        }
        
        /// <remarks/>
        public string addr_phone {
            get {
                return this.addr_phoneField;
            }
            set {
                this.addr_phoneField = value;
            }
        }
        
        /// <remarks/>
        public string web {
            get {
                return this.webField;
            }
            set {
                this.webField = value;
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
        public string addr_zip {
            get {
                return this.addr_zipField;
            }
            set {
                this.addr_zipField = value;
            }
        }
        
        /// <remarks/>
        public string addr_email {
            get {
                return this.addr_emailField;
            }
            set {
                this.addr_emailField = value;
            }
        }
        
        /// <remarks/>
        public string attention {
            get {
                return this.attentionField;
            }
            set {
                this.attentionField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr1 {
            get {
                return this.addr_addr1Field;
            }
            set {
                this.addr_addr1Field = value;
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
        public string addr_middle {
            get {
                return this.addr_middleField;
            }
            set {
                this.addr_middleField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr2 {
            get {
                return this.addr_addr2Field;
            }
            set {
                this.addr_addr2Field = value;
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
        public string addr_id {
            get {
                return this.addr_idField;
            }
            set {
                this.addr_idField = value;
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
    public partial class oaUserWorkschedule : oaBase {
        
        private string workhoursField;
        
        private string useridField;
        
        private string nameField;
        
        private string workhouridField;
        
        private string externalidField;
        
        private string createdField;
        
        private string week_numField;
        
        private string account_workscheduleidField;
        
        private string master_workscheduleidField;
        
        private string workdaysField;
        
        private string sample_dateField;
        
        private string acct_codeField;
        
        private string use_this_scheduleField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string workhours {
            get {
                return this.workhoursField;
            }
            set {
                this.workhoursField = value;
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
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string workhourid {
            get {
                return this.workhouridField;
            }
            set {
                this.workhouridField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string week_num {
            get {
                return this.week_numField;
            }
            set {
                this.week_numField = value;
            }
        }
        
        /// <remarks/>
        public string account_workscheduleid {
            get {
                return this.account_workscheduleidField;
            }
            set {
                this.account_workscheduleidField = value;
            }
        }
        
        /// <remarks/>
        public string master_workscheduleid {
            get {
                return this.master_workscheduleidField;
            }
            set {
                this.master_workscheduleidField = value;
            }
        }
        
        /// <remarks/>
        public string workdays {
            get {
                return this.workdaysField;
            }
            set {
                this.workdaysField = value;
            }
        }
        
        /// <remarks/>
        public string sample_date {
            get {
                return this.sample_dateField;
            }
            set {
                this.sample_dateField = value;
            }
        }
        
        /// <remarks/>
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
            }
        }
        
        /// <remarks/>
        public string use_this_schedule {
            get {
                return this.use_this_scheduleField;
            }
            set {
                this.use_this_scheduleField = value;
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
    public partial class oaUserLocation : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string createdField;
        
        private string external_idField;
        
        private string notesField;
        
        private string acct_codeField;
        
        private string idField;
        
        private string updatedField;
        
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
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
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
    public partial class oaUser : oaBase {
        
        private string addr_mobileField;
        
        private string addr_contact_idField;
        
        private string tag_group_idField;
        
        private string addr_countryField;
        
        private string po_approverField;
        
        private string cv_attachment_idField;
        
        private string rateField;
        
        private string rpc_updated_byField;
        
        private string br_approvalprocessField;
        
        private string passwordField;
        
        private string te_approverField;
        
        private string sr_approverField;
        
        private string departmentidField;
        
        private string cost_currencyField;
        
        private string codeField;
        
        private string update_workscheduleField;
        
        private string timezoneField;
        
        private string cost_end_dateField;
        
        private string tb_filter_setField;
        
        private string addr_lastField;
        
        private string nameField;
        
        private string hierarchy_node_idsField;
        
        private string po_approvalprocessField;
        
        private string addr_faxField;
        
        private string rm_filter_setField;
        
        private string tag_start_dateField;
        
        private string addr_cityField;
        
        private string hintField;
        
        private string dr_approverField;
        
        private string rpc_user_updatedField;
        
        private string br_approverField;
        
        private string az_approvalprocessField;
        
        private string pm_filter_setField;
        
        private string tag_group_attribute_idField;
        
        private string currencyField;
        
        private string cost_centeridField;
        
        private string project_access_nodesField;
        
        private string addr_zipField;
        
        private string rm_approverField;
        
        private string lockedField;
        
        private string update_tagField;
        
        private string password_forced_changeField;
        
        private string filterset_stampField;
        
        private string addr_addr1Field;
        
        private string job_codeidField;
        
        private string payroll_codeField;
        
        private string addr_middleField;
        
        private string report_filter_setField;
        
        private string tag_end_dateField;
        
        private string addr_addr2Field;
        
        private string km_filter_setField;
        
        private string is_user_scheduleField;
        
        private string update_costField;
        
        private string az_approverField;
        
        private string addr_addr4Field;
        
        private string picklist_labelField;
        
        private string rm_approvalprocessField;
        
        private string cost_lc_levelField;
        
        private string role_idField;
        
        private string dr_approvalprocessField;
        
        private string workschedule_workhoursField;
        
        private string te_approvalprocessField;
        
        private string ta_approvalprocessField;
        
        private string book_assign_stampField;
        
        private string idField;
        
        private string updatedField;
        
        private string filterset_idsField;
        
        private string addr_firstField;
        
        private string costField;
        
        private string addr_addr3Field;
        
        private string mfa_statusField;
        
        private string workschedule_workdaysField;
        
        private string activeField;
        
        private string externalidField;
        
        private string addr_salutationField;
        
        private string ta_approverField;
        
        private string pb_approvalprocessField;
        
        private string genericField;
        
        private string pr_approverField;
        
        private string external_idField;
        
        private string workscheduleidField;
        
        private string typeField;
        
        private string po_filter_setField;
        
        private string addr_stateField;
        
        private string te_allowance_approvalprocessField;
        
        private string primary_filter_setField;
        
        private string user_locationidField;
        
        private string addr_phoneField;
        
        private string om_filter_setField;
        
        private string account_workscheduleidField;
        
        private string ssnField;
        
        private string acct_codeField;
        
        private string ma_filter_setField;
        
        private string te_filter_setField;
        
        private string sr_approvalprocessField;
        
        private string te_allowance_approverField;
        
        private string addr_emailField;
        
        private string pb_approverField;
        
        private string nicknameField;
        
        private string cost_start_dateField;
        
        private string pr_approvalprocessField;
        
        private string logintimeField;
        
        private string line_manageridField;
        
        private string week_startsField;
        
        private string createdField;
        
        private string ta_filter_setField;
        
        private string addr_idField;
        
        private string rpc_api_updatedField;
        
        private oaBase[] flagsField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string addr_mobile {
            get {
                return this.addr_mobileField;
            }
            set {
                this.addr_mobileField = value;
            }
        }
        
        /// <remarks/>
        public string addr_contact_id {
            get {
                return this.addr_contact_idField;
            }
            set {
                this.addr_contact_idField = value;
            }
        }
        
        /// <remarks/>
        public string tag_group_id {
            get {
                return this.tag_group_idField;
            }
            set {
                this.tag_group_idField = value;
            }
        }
        
        /// <remarks/>
        public string addr_country {
            get {
                return this.addr_countryField;
            }
            set {
                this.addr_countryField = value;
            }
        }
        
        /// <remarks/>
        public string po_approver {
            get {
                return this.po_approverField;
            }
            set {
                this.po_approverField = value;
            }
        }
        
        /// <remarks/>
        public string cv_attachment_id {
            get {
                return this.cv_attachment_idField;
            }
            set {
                this.cv_attachment_idField = value;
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
        public string rpc_updated_by {
            get {
                return this.rpc_updated_byField;
            }
            set {
                this.rpc_updated_byField = value;
            }
        }
        
        /// <remarks/>
        public string br_approvalprocess {
            get {
                return this.br_approvalprocessField;
            }
            set {
                this.br_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string te_approver {
            get {
                return this.te_approverField;
            }
            set {
                this.te_approverField = value;
            }
        }
        
        /// <remarks/>
        public string sr_approver {
            get {
                return this.sr_approverField;
            }
            set {
                this.sr_approverField = value;
            }
        }
        
        /// <remarks/>
        public string departmentid {
            get {
                return this.departmentidField;
            }
            set {
                this.departmentidField = value;
            }
        }
        
        /// <remarks/>
        public string cost_currency {
            get {
                return this.cost_currencyField;
            }
            set {
                this.cost_currencyField = value;
            }
        }
        
        /// <remarks/>
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public string update_workschedule {
            get {
                return this.update_workscheduleField;
            }
            set {
                this.update_workscheduleField = value;
            }
        }
        
        /// <remarks/>
        public string timezone {
            get {
                return this.timezoneField;
            }
            set {
                this.timezoneField = value;
            }
        }
        
        /// <remarks/>
        public string cost_end_date {
            get {
                return this.cost_end_dateField;
            }
            set {
                this.cost_end_dateField = value;
            }
        }
        
        /// <remarks/>
        public string tb_filter_set {
            get {
                return this.tb_filter_setField;
            }
            set {
                this.tb_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string addr_last {
            get {
                return this.addr_lastField;
            }
            set {
                this.addr_lastField = value;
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
        public string hierarchy_node_ids {
            get {
                return this.hierarchy_node_idsField;
            }
            set {
                this.hierarchy_node_idsField = value;
            }
        }
        
        /// <remarks/>
        public string po_approvalprocess {
            get {
                return this.po_approvalprocessField;
            }
            set {
                this.po_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string addr_fax {
            get {
                return this.addr_faxField;
            }
            set {
                this.addr_faxField = value;
            }
        }
        
        /// <remarks/>
        public string rm_filter_set {
            get {
                return this.rm_filter_setField;
            }
            set {
                this.rm_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string tag_start_date {
            get {
                return this.tag_start_dateField;
            }
            set {
                this.tag_start_dateField = value;
            }
        }
        
        /// <remarks/>
        public string addr_city {
            get {
                return this.addr_cityField;
            }
            set {
                this.addr_cityField = value;
            }
        }
        
        /// <remarks/>
        public string hint {
            get {
                return this.hintField;
            }
            set {
                this.hintField = value;
            }
        }
        
        /// <remarks/>
        public string dr_approver {
            get {
                return this.dr_approverField;
            }
            set {
                this.dr_approverField = value;
            }
        }
        
        /// <remarks/>
        public string rpc_user_updated {
            get {
                return this.rpc_user_updatedField;
            }
            set {
                this.rpc_user_updatedField = value;
            }
        }
        
        /// <remarks/>
        public string br_approver {
            get {
                return this.br_approverField;
            }
            set {
                this.br_approverField = value;
            }
        }
        
        /// <remarks/>
        public string az_approvalprocess {
            get {
                return this.az_approvalprocessField;
            }
            set {
                this.az_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string pm_filter_set {
            get {
                return this.pm_filter_setField;
            }
            set {
                this.pm_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string tag_group_attribute_id {
            get {
                return this.tag_group_attribute_idField;
            }
            set {
                this.tag_group_attribute_idField = value;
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
        public string project_access_nodes {
            get {
                return this.project_access_nodesField;
            }
            set {
                this.project_access_nodesField = value;
            }
        }
        
        /// <remarks/>
        public string addr_zip {
            get {
                return this.addr_zipField;
            }
            set {
                this.addr_zipField = value;
            }
        }
        
        /// <remarks/>
        public string rm_approver {
            get {
                return this.rm_approverField;
            }
            set {
                this.rm_approverField = value;
            }
        }
        
        /// <remarks/>
        public string locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }
        
        /// <remarks/>
        public string update_tag {
            get {
                return this.update_tagField;
            }
            set {
                this.update_tagField = value;
            }
        }
        
        /// <remarks/>
        public string password_forced_change {
            get {
                return this.password_forced_changeField;
            }
            set {
                this.password_forced_changeField = value;
            }
        }
        
        /// <remarks/>
        public string filterset_stamp {
            get {
                return this.filterset_stampField;
            }
            set {
                this.filterset_stampField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr1 {
            get {
                return this.addr_addr1Field;
            }
            set {
                this.addr_addr1Field = value;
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
        public string payroll_code {
            get {
                return this.payroll_codeField;
            }
            set {
                this.payroll_codeField = value;
            }
        }
        
        /// <remarks/>
        public string addr_middle {
            get {
                return this.addr_middleField;
            }
            set {
                this.addr_middleField = value;
            }
        }
        
        /// <remarks/>
        public string report_filter_set {
            get {
                return this.report_filter_setField;
            }
            set {
                this.report_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string tag_end_date {
            get {
                return this.tag_end_dateField;
            }
            set {
                this.tag_end_dateField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr2 {
            get {
                return this.addr_addr2Field;
            }
            set {
                this.addr_addr2Field = value;
            }
        }
        
        /// <remarks/>
        public string km_filter_set {
            get {
                return this.km_filter_setField;
            }
            set {
                this.km_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string is_user_schedule {
            get {
                return this.is_user_scheduleField;
            }
            set {
                this.is_user_scheduleField = value;
            }
        }
        
        /// <remarks/>
        public string update_cost {
            get {
                return this.update_costField;
            }
            set {
                this.update_costField = value;
            }
        }
        
        /// <remarks/>
        public string az_approver {
            get {
                return this.az_approverField;
            }
            set {
                this.az_approverField = value;
            }
        }
        
        /// <remarks/>
        public string addr_addr4 {
            get {
                return this.addr_addr4Field;
            }
            set {
                this.addr_addr4Field = value;
            }
        }
        
        /// <remarks/>
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
            }
        }
        
        /// <remarks/>
        public string rm_approvalprocess {
            get {
                return this.rm_approvalprocessField;
            }
            set {
                this.rm_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string cost_lc_level {
            get {
                return this.cost_lc_levelField;
            }
            set {
                this.cost_lc_levelField = value;
            }
        }
        
        /// <remarks/>
        public string role_id {
            get {
                return this.role_idField;
            }
            set {
                this.role_idField = value;
            }
        }
        
        /// <remarks/>
        public string dr_approvalprocess {
            get {
                return this.dr_approvalprocessField;
            }
            set {
                this.dr_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string workschedule_workhours {
            get {
                return this.workschedule_workhoursField;
            }
            set {
                this.workschedule_workhoursField = value;
            }
        }
        
        /// <remarks/>
        public string te_approvalprocess {
            get {
                return this.te_approvalprocessField;
            }
            set {
                this.te_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string ta_approvalprocess {
            get {
                return this.ta_approvalprocessField;
            }
            set {
                this.ta_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string book_assign_stamp {
            get {
                return this.book_assign_stampField;
            }
            set {
                this.book_assign_stampField = value;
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
        public string filterset_ids {
            get {
                return this.filterset_idsField;
            }
            set {
                this.filterset_idsField = value;
            }
        }
        
        /// <remarks/>
        public string addr_first {
            get {
                return this.addr_firstField;
            }
            set {
                this.addr_firstField = value;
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
        public string addr_addr3 {
            get {
                return this.addr_addr3Field;
            }
            set {
                this.addr_addr3Field = value;
            }
        }
        
        /// <remarks/>
        public string mfa_status {
            get {
                return this.mfa_statusField;
            }
            set {
                this.mfa_statusField = value;
            }
        }
        
        /// <remarks/>
        public string workschedule_workdays {
            get {
                return this.workschedule_workdaysField;
            }
            set {
                this.workschedule_workdaysField = value;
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
        public string addr_salutation {
            get {
                return this.addr_salutationField;
            }
            set {
                this.addr_salutationField = value;
            }
        }
        
        /// <remarks/>
        public string ta_approver {
            get {
                return this.ta_approverField;
            }
            set {
                this.ta_approverField = value;
            }
        }
        
        /// <remarks/>
        public string pb_approvalprocess {
            get {
                return this.pb_approvalprocessField;
            }
            set {
                this.pb_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string generic {
            get {
                return this.genericField;
            }
            set {
                this.genericField = value;
            }
        }
        
        /// <remarks/>
        public string pr_approver {
            get {
                return this.pr_approverField;
            }
            set {
                this.pr_approverField = value;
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
        public string workscheduleid {
            get {
                return this.workscheduleidField;
            }
            set {
                this.workscheduleidField = value;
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
        public string po_filter_set {
            get {
                return this.po_filter_setField;
            }
            set {
                this.po_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string addr_state {
            get {
                return this.addr_stateField;
            }
            set {
                this.addr_stateField = value;
            }
        }
        
        /// <remarks/>
        public string te_allowance_approvalprocess {
            get {
                return this.te_allowance_approvalprocessField;
            }
            set {
                this.te_allowance_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string primary_filter_set {
            get {
                return this.primary_filter_setField;
            }
            set {
                this.primary_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string user_locationid {
            get {
                return this.user_locationidField;
            }
            set {
                this.user_locationidField = value;
            }
        }
        
        /// <remarks/>
        public string addr_phone {
            get {
                return this.addr_phoneField;
            }
            set {
                this.addr_phoneField = value;
            }
        }
        
        /// <remarks/>
        public string om_filter_set {
            get {
                return this.om_filter_setField;
            }
            set {
                this.om_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string account_workscheduleid {
            get {
                return this.account_workscheduleidField;
            }
            set {
                this.account_workscheduleidField = value;
            }
        }
        
        /// <remarks/>
        public string ssn {
            get {
                return this.ssnField;
            }
            set {
                this.ssnField = value;
            }
        }
        
        /// <remarks/>
        public string acct_code {
            get {
                return this.acct_codeField;
            }
            set {
                this.acct_codeField = value;
            }
        }
        
        /// <remarks/>
        public string ma_filter_set {
            get {
                return this.ma_filter_setField;
            }
            set {
                this.ma_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string te_filter_set {
            get {
                return this.te_filter_setField;
            }
            set {
                this.te_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string sr_approvalprocess {
            get {
                return this.sr_approvalprocessField;
            }
            set {
                this.sr_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string te_allowance_approver {
            get {
                return this.te_allowance_approverField;
            }
            set {
                this.te_allowance_approverField = value;
            }
        }
        
        /// <remarks/>
        public string addr_email {
            get {
                return this.addr_emailField;
            }
            set {
                this.addr_emailField = value;
            }
        }
        
        /// <remarks/>
        public string pb_approver {
            get {
                return this.pb_approverField;
            }
            set {
                this.pb_approverField = value;
            }
        }
        
        /// <remarks/>
        public string nickname {
            get {
                return this.nicknameField;
            }
            set {
                this.nicknameField = value;
            }
        }
        
        /// <remarks/>
        public string cost_start_date {
            get {
                return this.cost_start_dateField;
            }
            set {
                this.cost_start_dateField = value;
            }
        }
        
        /// <remarks/>
        public string pr_approvalprocess {
            get {
                return this.pr_approvalprocessField;
            }
            set {
                this.pr_approvalprocessField = value;
            }
        }
        
        /// <remarks/>
        public string logintime {
            get {
                return this.logintimeField;
            }
            set {
                this.logintimeField = value;
            }
        }
        
        /// <remarks/>
        public string line_managerid {
            get {
                return this.line_manageridField;
            }
            set {
                this.line_manageridField = value;
            }
        }
        
        /// <remarks/>
        public string week_starts {
            get {
                return this.week_startsField;
            }
            set {
                this.week_startsField = value;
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
        public string ta_filter_set {
            get {
                return this.ta_filter_setField;
            }
            set {
                this.ta_filter_setField = value;
            }
        }
        
        /// <remarks/>
        public string addr_id {
            get {
                return this.addr_idField;
            }
            set {
                this.addr_idField = value;
            }
        }
        
        /// <remarks/>
        public string rpc_api_updated {
            get {
                return this.rpc_api_updatedField;
            }
            set {
                this.rpc_api_updatedField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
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
    public partial class oaUprate : oaBase {
        
        private string useridField;
        
        private string durationField;
        
        private string projectidField;
        
        private string job_codeidField;
        
        private string categoryidField;
        
        private string currencyField;
        
        private string rateField;
        
        private string createdField;
        
        private string notesField;
        
        private string customeridField;
        
        private string updatedField;
        
        private string idField;
        
        private string project_billing_ruleidField;
        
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
        public string duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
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
        public string categoryid {
            get {
                return this.categoryidField;
            }
            set {
                this.categoryidField = value;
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
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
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
        public string project_billing_ruleid {
            get {
                return this.project_billing_ruleidField;
            }
            set {
                this.project_billing_ruleidField = value;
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
    public partial class oaTodo : oaBase {
        
        private string priorityField;
        
        private string dueField;
        
        private string contactidField;
        
        private string useridField;
        
        private string dealidField;
        
        private string statusField;
        
        private string nameField;
        
        private string createdField;
        
        private string notesField;
        
        private string customeridField;
        
        private string createdbyidField;
        
        private string idField;
        
        private string updatedField;
        
        private string finishedField;
        
        private string startField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        public string due {
            get {
                return this.dueField;
            }
            set {
                this.dueField = value;
            }
        }
        
        /// <remarks/>
        public string contactid {
            get {
                return this.contactidField;
            }
            set {
                this.contactidField = value;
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
        public string dealid {
            get {
                return this.dealidField;
            }
            set {
                this.dealidField = value;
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
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }
        
        /// <remarks/>
        public string createdbyid {
            get {
                return this.createdbyidField;
            }
            set {
                this.createdbyidField = value;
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
        public string finished {
            get {
                return this.finishedField;
            }
            set {
                this.finishedField = value;
            }
        }
        
        /// <remarks/>
        public string start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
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
