namespace WelreRio.NetSuite.OpenAir.Service
{
   /// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.SoapType(Namespace="http://namespaces.soaplite.com/perl")]
	public class oaProjectBudgetGroup : oaBase
	{
	
		private string total_expected_billingField;
		
		private string dateField;
		
		private string etc_expenseField;
		
		private string itd_purchaseField;
		
		private string cf_optField;
		
		private string etcField;
		
		private string total_from_fundingField;
		
		private string idField;
		
		private string profitabilityField;
		
		private string updatedField;
		
		private string eacField;
		
		private string itd_laborField;
		
		private string labor_subcategoryField;
		
		private string itdField;
		
		private string total_expected_costField;
		
		private string nameField;
		
		private string submittedField;
		
		private string settingField;
		
		private string itd_expenseField;
		
		private string totalField;
		
		private string archivedField;
		
		private string externalidField;
		
		private string cf_pesField;
		
		private string customeridField;
		
		private string parentidField;
		
		private string useridField;
		
		private string total_calculated_billingField;
		
		private string etc_laborField;
		
		private string currencyField;
		
		private string unassigned_taskField;
		
		private string eac_expenseField;
		
		private string approval_statusField;
		
		private string total_calculated_costField;
		
		private string eac_purchaseField;
		
		private string versionField;
		
		private string funding_totalField;
		
		private string projectidField;
		
		private string createdField;
		
		private string approvedField;
		
		private string budget_byField;
		
		private string notesField;
		
		private string calculated_totalField;
		
		private string internal_totalField;
		
		private string etc_purchaseField;
		
		private string eac_laborField;
		
		private oaBase[] attributesField;
		
		/// <remarks/>
		public string total_expected_billing {
			get {
				return this.total_expected_billingField;
			}
			set {
				this.total_expected_billingField = value;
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
		public string etc_expense {
			get {
				return this.etc_expenseField;
			}
			set {
				this.etc_expenseField = value;
			}
		}
		
		/// <remarks/>
		public string itd_purchase {
			get {
				return this.itd_purchaseField;
			}
			set {
				this.itd_purchaseField = value;
			}
		}
		
		/// <remarks/>
		public string cf_opt {
			get {
				return this.cf_optField;
			}
			set {
				this.cf_optField = value;
			}
		}
		
		/// <remarks/>
		public string etc {
			get {
				return this.etcField;
			}
			set {
				this.etcField = value;
			}
		}
		
		/// <remarks/>
		public string total_from_funding {
			get {
				return this.total_from_fundingField;
			}
			set {
				this.total_from_fundingField = value;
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
		public string profitability {
			get {
				return this.profitabilityField;
			}
			set {
				this.profitabilityField = value;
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
		public string eac {
			get {
				return this.eacField;
			}
			set {
				this.eacField = value;
			}
		}
		
		/// <remarks/>
		public string itd_labor {
			get {
				return this.itd_laborField;
			}
			set {
				this.itd_laborField = value;
			}
		}
		
		/// <remarks/>
		public string labor_subcategory {
			get {
				return this.labor_subcategoryField;
			}
			set {
				this.labor_subcategoryField = value;
			}
		}
		
		/// <remarks/>
		public string itd {
			get {
				return this.itdField;
			}
			set {
				this.itdField = value;
			}
		}
		
		/// <remarks/>
		public string total_expected_cost {
			get {
				return this.total_expected_costField;
			}
			set {
				this.total_expected_costField = value;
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
		public string submitted {
			get {
				return this.submittedField;
			}
			set {
				this.submittedField = value;
			}
		}
		
		/// <remarks/>
		public string setting {
			get {
				return this.settingField;
			}
			set {
				this.settingField = value;
			}
		}
		
		/// <remarks/>
		public string itd_expense {
			get {
				return this.itd_expenseField;
			}
			set {
				this.itd_expenseField = value;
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
		public string archived {
			get {
				return this.archivedField;
			}
			set {
				this.archivedField = value;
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
		public string cf_pes {
			get {
				return this.cf_pesField;
			}
			set {
				this.cf_pesField = value;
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
		public string parentid {
			get {
				return this.parentidField;
			}
			set {
				this.parentidField = value;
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
		public string total_calculated_billing {
			get {
				return this.total_calculated_billingField;
			}
			set {
				this.total_calculated_billingField = value;
			}
		}
		
		/// <remarks/>
		public string etc_labor {
			get {
				return this.etc_laborField;
			}
			set {
				this.etc_laborField = value;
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
		public string unassigned_task {
			get {
				return this.unassigned_taskField;
			}
			set {
				this.unassigned_taskField = value;
			}
		}
		
		/// <remarks/>
		public string eac_expense {
			get {
				return this.eac_expenseField;
			}
			set {
				this.eac_expenseField = value;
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
		public string total_calculated_cost {
			get {
				return this.total_calculated_costField;
			}
			set {
				this.total_calculated_costField = value;
			}
		}
		
		/// <remarks/>
		public string eac_purchase {
			get {
				return this.eac_purchaseField;
			}
			set {
				this.eac_purchaseField = value;
			}
		}
		
		/// <remarks/>
		public string version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}
		
		/// <remarks/>
		public string funding_total {
			get {
				return this.funding_totalField;
			}
			set {
				this.funding_totalField = value;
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
		public string approved {
			get {
				return this.approvedField;
			}
			set {
				this.approvedField = value;
			}
		}
		
		/// <remarks/>
		public string budget_by {
			get {
				return this.budget_byField;
			}
			set {
				this.budget_byField = value;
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
		public string calculated_total {
			get {
				return this.calculated_totalField;
			}
			set {
				this.calculated_totalField = value;
			}
		}
		
		/// <remarks/>
		public string internal_total {
			get {
				return this.internal_totalField;
			}
			set {
				this.internal_totalField = value;
			}
		}
		
		/// <remarks/>
		public string etc_purchase {
			get {
				return this.etc_purchaseField;
			}
			set {
				this.etc_purchaseField = value;
			}
		}
		
		/// <remarks/>
		public string eac_labor {
			get {
				return this.eac_laborField;
			}
			set {
				this.eac_laborField = value;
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
	[System.Xml.Serialization.SoapType(Namespace="http://namespaces.soaplite.com/perl")]
	public class oaProjectAssignmentProfile : oaBase
	{
		
		private string user_filterField;
		
		private string createdField;
		
		private string nameField;
		
		private string customeridField;
		
		private string idField;
		
		private string updatedField;
		
		private string projectidField;
		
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
		public string created {
			get {
				return this.createdField;
			}
			set {
				this.createdField = value;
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
	[System.Xml.Serialization.SoapType(Namespace="http://namespaces.soaplite.com/perl")]
	public class oaProject : oaBase
	{
		
		private string user_filterField;
		
		private string copy_notification_settingsField;
		
		private string po_approverField;
		
		private string invoice_layoutidField;
		
		private string exported_wipField;
		
		private string notify_issue_created_customer_ownerField;
		
		private string attachmentidField;
		
		private string category_filterField;
		
		private string rateField;
		
		private string notify_assigneesField;
		
		private string sync_workspaceField;
		
		private string notify_ownerField;
		
		private string br_approvalprocessField;
		
		private string te_approverField;
		
		private string portfolio_projectidField;
		
		private string pm_approver_2Field;
		
		private string codeField;
		
		private string tb_approverField;
		
		private string timetype_filterField;
		
		private string tax_location_nameField;
		
		private string template_project_idField;
		
		private string notify_issue_closed_customer_ownerField;
		
		private string nameField;
		
		private string hierarchy_node_idsField;
		
		private string po_approvalprocessField;
		
		private string locationidField;
		
		private string finish_dateField;
		
		private string copy_custom_fieldsField;
		
		private string copy_invoice_layout_settingsField;
		
		private string pm_approver_1Field;
		
		private string copy_project_pricingField;
		
		private string only_owner_can_editField;
		
		private string br_approverField;
		
		private string az_approvalprocessField;
		
		private string payroll_type_filterField;
		
		private string budgetField;
		
		private string newsfeedidField;
		
		private string currencyField;
		
		private string cost_centeridField;
		
		private string budget_timeField;
		
		private string pm_approver_3Field;
		
		private string credit_invoice_layout_idField;
		
		private string notify_issue_closed_assigned_toField;
		
		private string rm_approverField;
		
		private string copy_loaded_costField;
		
		private string notify_sr_submitted_project_ownerField;
		
		private string billing_contactidField;
		
		private string deletedField;
		
		private string no_dirtyField;
		
		private string te_includeField;
		
		private string notesField;
		
		private string create_workspaceField;
		
		private string tb_approvalprocessField;
		
		private string copy_approversField;
		
		private string sold_to_contact_idField;
		
		private string auto_bill_overrideField;
		
		private string auto_billField;
		
		private string az_approverField;
		
		private string auto_bill_capField;
		
		private string picklist_labelField;
		
		private string rm_approvalprocessField;
		
		private string copy_project_billing_rulesField;
		
		private string filtersetidsField;
		
		private string notify_issue_closed_project_ownerField;
		
		private string te_approvalprocessField;
		
		private string ta_approvalprocessField;
		
		private string current_wipField;
		
		private string updatedField;
		
		private string auto_bill_cap_valueField;
		
		private string idField;
		
		private string rv_approverField;
		
		private string rv_approvalprocessField;
		
		private string activeField;
		
		private string notify_issue_created_project_ownerField;
		
		private string copy_issuesField;
		
		private string tax_locationidField;
		
		private string project_stageidField;
		
		private string externalidField;
		
		private string copy_revenuerecognition_auto_settingsField;
		
		private string ta_approverField;
		
		private string pr_approverField;
		
		private string msp_link_typeField;
		
		private string billing_codeField;
		
		private string copy_revenue_recognition_auto_settingsField;
		
		private string customeridField;
		
		private string customer_nameField;
		
		private string te_allowance_approvalprocessField;
		
		private string useridField;
		
		private string project_locationidField;
		
		private string rate_cardidField;
		
		private string ta_includeField;
		
		private string invoice_textField;
		
		private string sga_laborField;
		
		private string shipping_contact_idField;
		
		private string is_portfolio_projectField;
		
		private string start_dateField;
		
		private string notify_issue_assigned_toField;
		
		private string te_allowance_approverField;
		
		private string exported_drField;
		
		private string pr_approvalprocessField;
		
		private string copy_dashboard_settingsField;
		
		private string messageField;
		
		private string createdField;
		
		private string copy_project_billing_auto_settingsField;
		
		private string main_contactidField;
		
		private string copy_revenue_recognition_rulesField;
		
		private string current_drField;
		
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
		public string copy_notification_settings {
			get {
				return this.copy_notification_settingsField;
			}
			set {
				this.copy_notification_settingsField = value;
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
		public string invoice_layoutid {
			get {
				return this.invoice_layoutidField;
			}
			set {
				this.invoice_layoutidField = value;
			}
		}
		
		/// <remarks/>
		public string exported_wip {
			get {
				return this.exported_wipField;
			}
			set {
				this.exported_wipField = value;
			}
		}
		
		/// <remarks/>
		public string notify_issue_created_customer_owner {
			get {
				return this.notify_issue_created_customer_ownerField;
			}
			set {
				this.notify_issue_created_customer_ownerField = value;
			}
		}
		
		/// <remarks/>
		public string attachmentid {
			get {
				return this.attachmentidField;
			}
			set {
				this.attachmentidField = value;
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
		public string rate {
			get {
				return this.rateField;
			}
			set {
				this.rateField = value;
			}
		}
		
		/// <remarks/>
		public string notify_assignees {
			get {
				return this.notify_assigneesField;
			}
			set {
				this.notify_assigneesField = value;
			}
		}
		
		/// <remarks/>
		public string sync_workspace {
			get {
				return this.sync_workspaceField;
			}
			set {
				this.sync_workspaceField = value;
			}
		}
		
		/// <remarks/>
		public string notify_owner {
			get {
				return this.notify_ownerField;
			}
			set {
				this.notify_ownerField = value;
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
		public string te_approver {
			get {
				return this.te_approverField;
			}
			set {
				this.te_approverField = value;
			}
		}
		
		/// <remarks/>
		public string portfolio_projectid {
			get {
				return this.portfolio_projectidField;
			}
			set {
				this.portfolio_projectidField = value;
			}
		}
		
		/// <remarks/>
		public string pm_approver_2 {
			get {
				return this.pm_approver_2Field;
			}
			set {
				this.pm_approver_2Field = value;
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
		public string tb_approver {
			get {
				return this.tb_approverField;
			}
			set {
				this.tb_approverField = value;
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
		public string tax_location_name {
			get {
				return this.tax_location_nameField;
			}
			set {
				this.tax_location_nameField = value;
			}
		}
		
		/// <remarks/>
		public string template_project_id {
			get {
				return this.template_project_idField;
			}
			set {
				this.template_project_idField = value;
			}
		}
		
		/// <remarks/>
		public string notify_issue_closed_customer_owner {
			get {
				return this.notify_issue_closed_customer_ownerField;
			}
			set {
				this.notify_issue_closed_customer_ownerField = value;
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
		public string locationid {
			get {
				return this.locationidField;
			}
			set {
				this.locationidField = value;
			}
		}
		
		/// <remarks/>
		public string finish_date {
			get {
				return this.finish_dateField;
			}
			set {
				this.finish_dateField = value;
			}
		}
		
		/// <remarks/>
		public string copy_custom_fields {
			get {
				return this.copy_custom_fieldsField;
			}
			set {
				this.copy_custom_fieldsField = value;
			}
		}
		
		/// <remarks/>
		public string copy_invoice_layout_settings {
			get {
				return this.copy_invoice_layout_settingsField;
			}
			set {
				this.copy_invoice_layout_settingsField = value;
			}
		}
		
		/// <remarks/>
		public string pm_approver_1 {
			get {
				return this.pm_approver_1Field;
			}
			set {
				this.pm_approver_1Field = value;
			}
		}
		
		/// <remarks/>
		public string copy_project_pricing {
			get {
				return this.copy_project_pricingField;
			}
			set {
				this.copy_project_pricingField = value;
			}
		}
		
		/// <remarks/>
		public string only_owner_can_edit {
			get {
				return this.only_owner_can_editField;
			}
			set {
				this.only_owner_can_editField = value;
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
		public string payroll_type_filter {
			get {
				return this.payroll_type_filterField;
			}
			set {
				this.payroll_type_filterField = value;
			}
		}
		
		/// <remarks/>
		public string budget {
			get {
				return this.budgetField;
			}
			set {
				this.budgetField = value;
			}
		}
		
		/// <remarks/>
		public string newsfeedid {
			get {
				return this.newsfeedidField;
			}
			set {
				this.newsfeedidField = value;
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
		public string budget_time {
			get {
				return this.budget_timeField;
			}
			set {
				this.budget_timeField = value;
			}
		}
		
		/// <remarks/>
		public string pm_approver_3 {
			get {
				return this.pm_approver_3Field;
			}
			set {
				this.pm_approver_3Field = value;
			}
		}
		
		/// <remarks/>
		public string credit_invoice_layout_id {
			get {
				return this.credit_invoice_layout_idField;
			}
			set {
				this.credit_invoice_layout_idField = value;
			}
		}
		
		/// <remarks/>
		public string notify_issue_closed_assigned_to {
			get {
				return this.notify_issue_closed_assigned_toField;
			}
			set {
				this.notify_issue_closed_assigned_toField = value;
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
		public string copy_loaded_cost {
			get {
				return this.copy_loaded_costField;
			}
			set {
				this.copy_loaded_costField = value;
			}
		}
		
		/// <remarks/>
		public string notify_sr_submitted_project_owner {
			get {
				return this.notify_sr_submitted_project_ownerField;
			}
			set {
				this.notify_sr_submitted_project_ownerField = value;
			}
		}
		
		/// <remarks/>
		public string billing_contactid {
			get {
				return this.billing_contactidField;
			}
			set {
				this.billing_contactidField = value;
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
		public string no_dirty {
			get {
				return this.no_dirtyField;
			}
			set {
				this.no_dirtyField = value;
			}
		}
		
		/// <remarks/>
		public string te_include {
			get {
				return this.te_includeField;
			}
			set {
				this.te_includeField = value;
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
		public string create_workspace {
			get {
				return this.create_workspaceField;
			}
			set {
				this.create_workspaceField = value;
			}
		}
		
		/// <remarks/>
		public string tb_approvalprocess {
			get {
				return this.tb_approvalprocessField;
			}
			set {
				this.tb_approvalprocessField = value;
			}
		}
		
		/// <remarks/>
		public string copy_approvers {
			get {
				return this.copy_approversField;
			}
			set {
				this.copy_approversField = value;
			}
		}
		
		/// <remarks/>
		public string sold_to_contact_id {
			get {
				return this.sold_to_contact_idField;
			}
			set {
				this.sold_to_contact_idField = value;
			}
		}
		
		/// <remarks/>
		public string auto_bill_override {
			get {
				return this.auto_bill_overrideField;
			}
			set {
				this.auto_bill_overrideField = value;
			}
		}
		
		/// <remarks/>
		public string auto_bill {
			get {
				return this.auto_billField;
			}
			set {
				this.auto_billField = value;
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
		public string auto_bill_cap {
			get {
				return this.auto_bill_capField;
			}
			set {
				this.auto_bill_capField = value;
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
		public string copy_project_billing_rules {
			get {
				return this.copy_project_billing_rulesField;
			}
			set {
				this.copy_project_billing_rulesField = value;
			}
		}
		
		/// <remarks/>
		public string filtersetids {
			get {
				return this.filtersetidsField;
			}
			set {
				this.filtersetidsField = value;
			}
		}
		
		/// <remarks/>
		public string notify_issue_closed_project_owner {
			get {
				return this.notify_issue_closed_project_ownerField;
			}
			set {
				this.notify_issue_closed_project_ownerField = value;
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
		public string current_wip {
			get {
				return this.current_wipField;
			}
			set {
				this.current_wipField = value;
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
		public string auto_bill_cap_value {
			get {
				return this.auto_bill_cap_valueField;
			}
			set {
				this.auto_bill_cap_valueField = value;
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
		public string rv_approver {
			get {
				return this.rv_approverField;
			}
			set {
				this.rv_approverField = value;
			}
		}
		
		/// <remarks/>
		public string rv_approvalprocess {
			get {
				return this.rv_approvalprocessField;
			}
			set {
				this.rv_approvalprocessField = value;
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
		public string notify_issue_created_project_owner {
			get {
				return this.notify_issue_created_project_ownerField;
			}
			set {
				this.notify_issue_created_project_ownerField = value;
			}
		}
		
		/// <remarks/>
		public string copy_issues {
			get {
				return this.copy_issuesField;
			}
			set {
				this.copy_issuesField = value;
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
		public string project_stageid {
			get {
				return this.project_stageidField;
			}
			set {
				this.project_stageidField = value;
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
		public string copy_revenuerecognition_auto_settings {
			get {
				return this.copy_revenuerecognition_auto_settingsField;
			}
			set {
				this.copy_revenuerecognition_auto_settingsField = value;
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
		public string pr_approver {
			get {
				return this.pr_approverField;
			}
			set {
				this.pr_approverField = value;
			}
		}
		
		/// <remarks/>
		public string msp_link_type {
			get {
				return this.msp_link_typeField;
			}
			set {
				this.msp_link_typeField = value;
			}
		}
		
		/// <remarks/>
		public string billing_code {
			get {
				return this.billing_codeField;
			}
			set {
				this.billing_codeField = value;
			}
		}
		
		/// <remarks/>
		public string copy_revenue_recognition_auto_settings {
			get {
				return this.copy_revenue_recognition_auto_settingsField;
			}
			set {
				this.copy_revenue_recognition_auto_settingsField = value;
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
		public string customer_name {
			get {
				return this.customer_nameField;
			}
			set {
				this.customer_nameField = value;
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
		public string userid {
			get {
				return this.useridField;
			}
			set {
				this.useridField = value;
			}
		}
		
		/// <remarks/>
		public string project_locationid {
			get {
				return this.project_locationidField;
			}
			set {
				this.project_locationidField = value;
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
		public string ta_include {
			get {
				return this.ta_includeField;
			}
			set {
				this.ta_includeField = value;
			}
		}
		
		/// <remarks/>
		public string invoice_text {
			get {
				return this.invoice_textField;
			}
			set {
				this.invoice_textField = value;
			}
		}
		
		/// <remarks/>
		public string sga_labor {
			get {
				return this.sga_laborField;
			}
			set {
				this.sga_laborField = value;
			}
		}
		
		/// <remarks/>
		public string shipping_contact_id {
			get {
				return this.shipping_contact_idField;
			}
			set {
				this.shipping_contact_idField = value;
			}
		}
		
		/// <remarks/>
		public string is_portfolio_project {
			get {
				return this.is_portfolio_projectField;
			}
			set {
				this.is_portfolio_projectField = value;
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
		public string notify_issue_assigned_to {
			get {
				return this.notify_issue_assigned_toField;
			}
			set {
				this.notify_issue_assigned_toField = value;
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
		public string exported_dr {
			get {
				return this.exported_drField;
			}
			set {
				this.exported_drField = value;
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
		public string copy_dashboard_settings {
			get {
				return this.copy_dashboard_settingsField;
			}
			set {
				this.copy_dashboard_settingsField = value;
			}
		}
		
		/// <remarks/>
		public string message {
			get {
				return this.messageField;
			}
			set {
				this.messageField = value;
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
		public string copy_project_billing_auto_settings {
			get {
				return this.copy_project_billing_auto_settingsField;
			}
			set {
				this.copy_project_billing_auto_settingsField = value;
			}
		}
		
		/// <remarks/>
		public string main_contactid {
			get {
				return this.main_contactidField;
			}
			set {
				this.main_contactidField = value;
			}
		}
		
		/// <remarks/>
		public string copy_revenue_recognition_rules {
			get {
				return this.copy_revenue_recognition_rulesField;
			}
			set {
				this.copy_revenue_recognition_rulesField = value;
			}
		}
		
		/// <remarks/>
		public string current_dr {
			get {
				return this.current_drField;
			}
			set {
				this.current_drField = value;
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
	[System.Xml.Serialization.SoapType(Namespace="http://namespaces.soaplite.com/perl")]
	public class oaProduct : oaBase
	{
		
		private string manufactureridField;
		
		private string umField;
		
		private string currencyField;
		
		private string updatedField;
		
		private string idField;
		
		private string codeField;
		
		private string manufacturer_partField;
		
		private string nameField;
		
		private string activeField;
		
		private string taxableField;
		
		private string externalidField;
		
		private string createdField;
		
		private string vendor_skuField;
		
		private string vendoridField;
		
		private string notesField;
		
		private string standard_costField;
		
		private oaBase[] attributesField;
		
		/// <remarks/>
		public string manufacturerid {
			get {
				return this.manufactureridField;
			}
			set {
				this.manufactureridField = value;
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
		public string code {
			get {
				return this.codeField;
			}
			set {
				this.codeField = value;
			}
		}
		
		/// <remarks/>
		public string manufacturer_part {
			get {
				return this.manufacturer_partField;
			}
			set {
				this.manufacturer_partField = value;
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
		public string taxable {
			get {
				return this.taxableField;
			}
			set {
				this.taxableField = value;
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
		public string vendor_sku {
			get {
				return this.vendor_skuField;
			}
			set {
				this.vendor_skuField = value;
			}
		}
		
		/// <remarks/>
		public string vendorid {
			get {
				return this.vendoridField;
			}
			set {
				this.vendoridField = value;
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
		public string standard_cost {
			get {
				return this.standard_costField;
			}
			set {
				this.standard_costField = value;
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
	[System.Xml.Serialization.SoapType(Namespace="http://namespaces.soaplite.com/perl")]
	public class oaPreference : oaBase
	{
		
		private string createdField;
		
		private string group_nameField;
		
		private string useridField;
		
		private string nameField;
		
		private string idField;
		
		private string settingField;
		
		private string updatedField;
		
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
		public string group_name {
			get {
				return this.group_nameField;
			}
			set {
				this.group_nameField = value;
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
		public string id {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
			}
		}
		
		/// <remarks/>
		public string setting {
			get {
				return this.settingField;
			}
			set {
				this.settingField = value;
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
}
