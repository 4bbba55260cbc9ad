namespace WelreRio.NetSuite.OpenAir.Service {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaIssueStage : oaBase {
        
        private string nameField;
        
        private string positionField;
        
        private string default_for_newField;
        
        private string createdField;
        
        private string considered_closedField;
        
        private string notesField;
        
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
        public string position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public string default_for_new {
            get {
                return this.default_for_newField;
            }
            set {
                this.default_for_newField = value;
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
        public string considered_closed {
            get {
                return this.considered_closedField;
            }
            set {
                this.considered_closedField = value;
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
    public partial class oaIssueSource : oaBase {
        
        private string createdField;
        
        private string notesField;
        
        private string nameField;
        
        private string activeField;
        
        private string idField;
        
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
    public partial class oaIssueSeverity : oaBase {
        
        private string createdField;
        
        private string notesField;
        
        private string nameField;
        
        private string activeField;
        
        private string idField;
        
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
    public partial class oaIssueCategory : oaBase {
        
        private string createdField;
        
        private string notesField;
        
        private string nameField;
        
        private string activeField;
        
        private string idField;
        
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
    public partial class oaIssue : oaBase {

        private string date_resolution_expectedField;

        private string priorityField;

        private string issue_severity_idField;

        private string numberField;

        private string project_task_idField;

        private string dateField;

        private string date_resolution_requiredField;

        private string customer_idField;

        private string issue_stage_idField;

        private string issue_status_idField;

        private string idField;

        private string issue_source_idField;

        private string updatedField;

        private string issue_notesField;

        private string project_idField;

        private string attachment_idField;

        private string nameField;

        private string descriptionField;

        private string resolution_notesField;

        private string createdField;

        private string issue_category_idField;

        private string owner_idField;

        private string date_resolvedField;

        private string user_idField;

        private string prefixField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string date_resolution_expected {
            get {
                return this.date_resolution_expectedField;
            }
            set {
                this.date_resolution_expectedField = value;
            }
        }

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
        public string issue_severity_id {
            get {
                return this.issue_severity_idField;
            }
            set {
                this.issue_severity_idField = value;
            }
        }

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
        public string project_task_id {
            get {
                return this.project_task_idField;
            }
            set {
                this.project_task_idField = value;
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
        public string date_resolution_required {
            get {
                return this.date_resolution_requiredField;
            }
            set {
                this.date_resolution_requiredField = value;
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
        public string issue_stage_id {
            get {
                return this.issue_stage_idField;
            }
            set {
                this.issue_stage_idField = value;
            }
        }

        /// <remarks/>
        public string issue_status_id {
            get {
                return this.issue_status_idField;
            }
            set {
                this.issue_status_idField = value;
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
        public string issue_source_id {
            get {
                return this.issue_source_idField;
            }
            set {
                this.issue_source_idField = value;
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
        public string issue_notes {
            get {
                return this.issue_notesField;
            }
            set {
                this.issue_notesField = value;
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
        public string attachment_id {
            get {
                return this.attachment_idField;
            }
            set {
                this.attachment_idField = value;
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
        public string resolution_notes {
            get {
                return this.resolution_notesField;
            }
            set {
                this.resolution_notesField = value;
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
        public string issue_category_id {
            get {
                return this.issue_category_idField;
            }
            set {
                this.issue_category_idField = value;
            }
        }

        /// <remarks/>
        public string owner_id {
            get {
                return this.owner_idField;
            }
            set {
                this.owner_idField = value;
            }
        }

        /// <remarks/>
        public string date_resolved {
            get {
                return this.date_resolvedField;
            }
            set {
                this.date_resolvedField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaInvoiceLayout : oaBase {
        
        private string createdField;
        
        private string nameField;
        
        private string idField;
        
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
    public partial class oaInvoice : oaBase {
        
        private string dateField;
        
        private string invoice_layoutidField;
        
        private string attachmentidField;
        
        private string tax_stateField;
        
        private string tax_federalField;
        
        private string original_invoiceidField;
        
        private string tax_gstField;
        
        private string idField;
        
        private string updatedField;
        
        private string submittedField;
        
        private string externalidField;
        
        private string totalField;
        
        private string balanceField;
        
        private string paperrequestField;
        
        private string customeridField;
        
        private string accountingField;
        
        private string draw_dateField;
        
        private string numberField;
        
        private string statusField;
        
        private string termsField;
        
        private string credit_reasonField;
        
        private string currencyField;
        
        private string emailedField;
        
        private string payment_termsidField;
        
        private string tax_pstField;
        
        private string drawField;
        
        private string contactidField;
        
        private string shipping_contactidField;
        
        private string approval_statusField;
        
        private string access_logField;
        
        private string creditField;
        
        private string tax_hstField;
        
        private string taxField;
        
        private string acct_dateField;
        
        private string credit_rebill_statusField;
        
        private string createdField;
        
        private string approvedField;
        
        private string notesField;
        
        private string papersendField;
        
        private oaBase[] attributesField;
        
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
        public string invoice_layoutid {
            get {
                return this.invoice_layoutidField;
            }
            set {
                this.invoice_layoutidField = value;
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
        public string tax_state {
            get {
                return this.tax_stateField;
            }
            set {
                this.tax_stateField = value;
            }
        }
        
        /// <remarks/>
        public string tax_federal {
            get {
                return this.tax_federalField;
            }
            set {
                this.tax_federalField = value;
            }
        }
        
        /// <remarks/>
        public string original_invoiceid {
            get {
                return this.original_invoiceidField;
            }
            set {
                this.original_invoiceidField = value;
            }
        }
        
        /// <remarks/>
        public string tax_gst {
            get {
                return this.tax_gstField;
            }
            set {
                this.tax_gstField = value;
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
        public string submitted {
            get {
                return this.submittedField;
            }
            set {
                this.submittedField = value;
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
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        /// <remarks/>
        public string balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        /// <remarks/>
        public string paperrequest {
            get {
                return this.paperrequestField;
            }
            set {
                this.paperrequestField = value;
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
        public string accounting {
            get {
                return this.accountingField;
            }
            set {
                this.accountingField = value;
            }
        }
        
        /// <remarks/>
        public string draw_date {
            get {
                return this.draw_dateField;
            }
            set {
                this.draw_dateField = value;
            }
        }
        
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
        public string terms {
            get {
                return this.termsField;
            }
            set {
                this.termsField = value;
            }
        }
        
        /// <remarks/>
        public string credit_reason {
            get {
                return this.credit_reasonField;
            }
            set {
                this.credit_reasonField = value;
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
        public string emailed {
            get {
                return this.emailedField;
            }
            set {
                this.emailedField = value;
            }
        }
        
        /// <remarks/>
        public string payment_termsid {
            get {
                return this.payment_termsidField;
            }
            set {
                this.payment_termsidField = value;
            }
        }
        
        /// <remarks/>
        public string tax_pst {
            get {
                return this.tax_pstField;
            }
            set {
                this.tax_pstField = value;
            }
        }
        
        /// <remarks/>
        public string draw {
            get {
                return this.drawField;
            }
            set {
                this.drawField = value;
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
        public string shipping_contactid {
            get {
                return this.shipping_contactidField;
            }
            set {
                this.shipping_contactidField = value;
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
        public string access_log {
            get {
                return this.access_logField;
            }
            set {
                this.access_logField = value;
            }
        }
        
        /// <remarks/>
        public string credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        public string tax_hst {
            get {
                return this.tax_hstField;
            }
            set {
                this.tax_hstField = value;
            }
        }
        
        /// <remarks/>
        public string tax {
            get {
                return this.taxField;
            }
            set {
                this.taxField = value;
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
        public string credit_rebill_status {
            get {
                return this.credit_rebill_statusField;
            }
            set {
                this.credit_rebill_statusField = value;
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
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string papersend {
            get {
                return this.papersendField;
            }
            set {
                this.papersendField = value;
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
    public partial class oaImportExport : oaBase {
        
        private string applicationField;
        
        private string exportedField;
        
        private string idField;
        
        private string typeField;
        
        private string externalidField;
        
        private string importedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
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
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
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
    public partial class oaHistoryNotes : oaBase {
        
        private string notesField;
        
        private string dateField;
        
        private string actionField;
        
        private string idField;
        
        private string typeField;

        private string parentidField;

        private oaBase[] attributesField;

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
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        public string action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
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
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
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
    public partial class oaHistory : oaBase {
        
        private string envelopeidField;
        
        private string useridField;
        
        private string dateField;
        
        private string projectidField;
        
        private string createdField;
        
        private string timesheetidField;
        
        private string notesField;
        
        private string actionField;
        
        private string idField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string envelopeid {
            get {
                return this.envelopeidField;
            }
            set {
                this.envelopeidField = value;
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
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        public string timesheetid {
            get {
                return this.timesheetidField;
            }
            set {
                this.timesheetidField = value;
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
        public string action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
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
    public partial class oaHierarchyNode : oaBase {
        
        private string levelidField;
        
        private string hierarchyidField;
        
        private string isalevelField;
        
        private string nameField;
        
        private string externalidField;
        
        private string createdField;
        
        private string notesField;
        
        private string recordidField;
        
        private string isanodeField;
        
        private string idField;
        
        private string updatedField;
        
        private string parentidField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string levelid {
            get {
                return this.levelidField;
            }
            set {
                this.levelidField = value;
            }
        }
        
        /// <remarks/>
        public string hierarchyid {
            get {
                return this.hierarchyidField;
            }
            set {
                this.hierarchyidField = value;
            }
        }
        
        /// <remarks/>
        public string isalevel {
            get {
                return this.isalevelField;
            }
            set {
                this.isalevelField = value;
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
        public string recordid {
            get {
                return this.recordidField;
            }
            set {
                this.recordidField = value;
            }
        }
        
        /// <remarks/>
        public string isanode {
            get {
                return this.isanodeField;
            }
            set {
                this.isanodeField = value;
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
        public string parentid {
            get {
                return this.parentidField;
            }
            set {
                this.parentidField = value;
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
    public partial class oaHierarchy : oaBase {
        
        private string primary_user_filtersetField;
        
        private string requireonformField;
        
        private string primary_dropdown_filterField;
        
        private string nameField;
        
        private string activeField;
        
        private string available_as_columnField;
        
        private string externalidField;
        
        private string createdField;
        
        private string requiredField;
        
        private string notesField;
        
        private string typeField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string primary_user_filterset {
            get {
                return this.primary_user_filtersetField;
            }
            set {
                this.primary_user_filtersetField = value;
            }
        }
        
        /// <remarks/>
        public string requireonform {
            get {
                return this.requireonformField;
            }
            set {
                this.requireonformField = value;
            }
        }
        
        /// <remarks/>
        public string primary_dropdown_filter {
            get {
                return this.primary_dropdown_filterField;
            }
            set {
                this.primary_dropdown_filterField = value;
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
        public string available_as_column {
            get {
                return this.available_as_columnField;
            }
            set {
                this.available_as_columnField = value;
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
        public string required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaFulfillment : oaBase {
        
        private string dateField;
        
        private string waybill_numberField;
        
        private string quantityField;
        
        private string purchase_item_idField;
        
        private string acct_dateField;
        
        private string carrier_idField;
        
        private string slip_idField;
        
        private string createdField;
        
        private string purchaserequest_idField;
        
        private string notesField;
        
        private string purchaseorder_idField;
        
        private string idField;
        
        private string updatedField;
        
        private string request_item_idField;
        
        private oaBase[] attributesField;
        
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
        public string waybill_number {
            get {
                return this.waybill_numberField;
            }
            set {
                this.waybill_numberField = value;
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
        public string purchase_item_id {
            get {
                return this.purchase_item_idField;
            }
            set {
                this.purchase_item_idField = value;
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
        public string carrier_id {
            get {
                return this.carrier_idField;
            }
            set {
                this.carrier_idField = value;
            }
        }
        
        /// <remarks/>
        public string slip_id {
            get {
                return this.slip_idField;
            }
            set {
                this.slip_idField = value;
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
        public string purchaserequest_id {
            get {
                return this.purchaserequest_idField;
            }
            set {
                this.purchaserequest_idField = value;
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
        public string purchaseorder_id {
            get {
                return this.purchaseorder_idField;
            }
            set {
                this.purchaseorder_idField = value;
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
        public string request_item_id {
            get {
                return this.request_item_idField;
            }
            set {
                this.request_item_idField = value;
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
    public partial class oaFormPermissionField : oaBase {
        
        private string readonlyField;
        
        private string requiredField;
        
        private string default_valueField;
        
        private string form_nameField;
        
        private string field_nameField;
        
        private string hiddenField;
        
        private string save_and_createField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string @readonly {
            get {
                return this.readonlyField;
            }
            set {
                this.readonlyField = value;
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
        public string default_value {
            get {
                return this.default_valueField;
            }
            set {
                this.default_valueField = value;
            }
        }
        
        /// <remarks/>
        public string form_name {
            get {
                return this.form_nameField;
            }
            set {
                this.form_nameField = value;
            }
        }
        
        /// <remarks/>
        public string field_name {
            get {
                return this.field_nameField;
            }
            set {
                this.field_nameField = value;
            }
        }
        
        /// <remarks/>
        public string hidden {
            get {
                return this.hiddenField;
            }
            set {
                this.hiddenField = value;
            }
        }
        
        /// <remarks/>
        public string save_and_create {
            get {
                return this.save_and_createField;
            }
            set {
                this.save_and_createField = value;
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
    public partial class oaForexInput : oaBase {
        
        private string baseField;
        
        private string symbolField;
        
        private string startdateField;
        
        private string rateField;
        
        private string createdField;
        
        private string enddateField;
        
        private string futureField;
        
        private string pastField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
            }
        }
        
        /// <remarks/>
        public string symbol {
            get {
                return this.symbolField;
            }
            set {
                this.symbolField = value;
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
        public string enddate {
            get {
                return this.enddateField;
            }
            set {
                this.enddateField = value;
            }
        }
        
        /// <remarks/>
        public string future {
            get {
                return this.futureField;
            }
            set {
                this.futureField = value;
            }
        }
        
        /// <remarks/>
        public string past {
            get {
                return this.pastField;
            }
            set {
                this.pastField = value;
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
    public partial class oaFilterset : oaBase {
        
        private string default_filter_setField;
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string createdField;
        
        private string notesField;
        
        private string all_accessField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string default_filter_set {
            get {
                return this.default_filter_setField;
            }
            set {
                this.default_filter_setField = value;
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
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string all_access {
            get {
                return this.all_accessField;
            }
            set {
                this.all_accessField = value;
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
}
