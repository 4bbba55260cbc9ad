namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Schema;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaTargetUtilization : oaBase {
        
        private string createdField;
        
        private string end_dateField;
        
        private string idField;
        
        private string user_idField;
        
        private string start_dateField;
        
        private string percentageField;
        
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
        
        public string end_date {
            get {
                return this.end_dateField;
            }
            set {
                this.end_dateField = value;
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
        
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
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
        
        public string percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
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
    public partial class oaTagGroupAttribute : oaBase {
        
        private string createdField;
        
        private string nameField;
        
        private string activeField;
        
        private string idField;
        
        private string updatedField;
        
        private string externalidField;
        
        private string tag_groupidField;
        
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

        public string tag_groupid
        {
            get
            {
                return this.tag_groupidField;
            }
            set
            {
                this.tag_groupidField = value;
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
    public partial class oaTagGroup : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string searchableField;
        
        private string createdField;
        
        private string entity_typeField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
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
        
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
            }
        }
        
        public string searchable {
            get {
                return this.searchableField;
            }
            set {
                this.searchableField = value;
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
        
        public string entity_type {
            get {
                return this.entity_typeField;
            }
            set {
                this.entity_typeField = value;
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
    public partial class oaSwitch : oaBase {
        
        private string nameField;
        
        private string settingField;
        
        private oaBase[] attributesField;
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string setting {
            get {
                return this.settingField;
            }
            set {
                this.settingField = value;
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
    public partial class oaSummaryView : oaBase {
        
        private string en_rejectedField;
        
        private string tm_openField;
        
        private string tm_rejectedField;
        
        private string tm_submittedField;
        
        private string tm_approvedField;
        
        private string en_approvedField;
        
        private string tm_waitingField;
        
        private string en_openField;
        
        private string en_submittedField;
        
        private string en_waitingField;
        
        private oaBase[] attributesField;
        
        public string en_rejected {
            get {
                return this.en_rejectedField;
            }
            set {
                this.en_rejectedField = value;
            }
        }
        
        public string tm_open {
            get {
                return this.tm_openField;
            }
            set {
                this.tm_openField = value;
            }
        }
        
        public string tm_rejected {
            get {
                return this.tm_rejectedField;
            }
            set {
                this.tm_rejectedField = value;
            }
        }
        
        public string tm_submitted {
            get {
                return this.tm_submittedField;
            }
            set {
                this.tm_submittedField = value;
            }
        }
        
        public string tm_approved {
            get {
                return this.tm_approvedField;
            }
            set {
                this.tm_approvedField = value;
            }
        }
        
        public string en_approved {
            get {
                return this.en_approvedField;
            }
            set {
                this.en_approvedField = value;
            }
        }
        
        public string tm_waiting {
            get {
                return this.tm_waitingField;
            }
            set {
                this.tm_waitingField = value;
            }
        }
        
        public string en_open {
            get {
                return this.en_openField;
            }
            set {
                this.en_openField = value;
            }
        }
        
        public string en_submitted {
            get {
                return this.en_submittedField;
            }
            set {
                this.en_submittedField = value;
            }
        }
        
        public string en_waiting {
            get {
                return this.en_waitingField;
            }
            set {
                this.en_waitingField = value;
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
    public partial class oaSlipstage : oaBase {
        
        private string exclude_from_invoicingField;
        
        private string nameField;
        
        private string positionField;
        
        private string createdField;
        
        private string enable_slip_tabField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        public string exclude_from_invoicing {
            get {
                return this.exclude_from_invoicingField;
            }
            set {
                this.exclude_from_invoicingField = value;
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
        
        public string position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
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
        
        public string enable_slip_tab {
            get {
                return this.enable_slip_tabField;
            }
            set {
                this.enable_slip_tabField = value;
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
    public partial class oaSlipProjection : oaBase {
        
        private string hourField;
        
        private string dateField;
        
        private string unitmField;
        
        private string booking_typeidField;
        
        private string rateField;
        
        private string slip_stageidField;
        
        private string slip_projection_typeField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_billing_ruleidField;
        
        private string costField;
        
        private string sold_to_contactidField;
        
        private string descriptionField;
        
        private string totalField;
        
        private string categoryidField;
        
        private string timer_startField;
        
        private string minuteField;
        
        private string customeridField;
        
        private string typeField;
        
        private string agreementidField;
        
        private string projecttask_typeidField;
        
        private string customerpoidField;
        
        private string useridField;
        
        private string invoiceidField;
        
        private string currencyField;
        
        private string cost_centeridField;
        
        private string cityField;
        
        private string decimal_hoursField;

        private string payment_typeidField;

        private string itemidField;

        private string shipping_contactidField;

        private string timetypeidField;

        private string billing_contactidField;

        private string quantityField;

        private string acct_dateField;

        private string projectidField;

        private string job_codeidField;

        private string createdField;

        private string projecttaskidField;

        private string notesField;

        private string transactionidField;

        private string productidField;
        
        private oaBase[] attributesField;
        
        public string hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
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
        
        public string unitm {
            get {
                return this.unitmField;
            }
            set {
                this.unitmField = value;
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
        
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        public string slip_stageid {
            get {
                return this.slip_stageidField;
            }
            set {
                this.slip_stageidField = value;
            }
        }
        
        public string slip_projection_type {
            get {
                return this.slip_projection_typeField;
            }
            set {
                this.slip_projection_typeField = value;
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
        
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public string sold_to_contactid {
            get {
                return this.sold_to_contactidField;
            }
            set {
                this.sold_to_contactidField = value;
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
        
        public string timer_start {
            get {
                return this.timer_startField;
            }
            set {
                this.timer_startField = value;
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
        
        public string projecttask_typeid {
            get {
                return this.projecttask_typeidField;
            }
            set {
                this.projecttask_typeidField = value;
            }
        }
        
        public string customerpoid {
            get {
                return this.customerpoidField;
            }
            set {
                this.customerpoidField = value;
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
        
        public string invoiceid {
            get {
                return this.invoiceidField;
            }
            set {
                this.invoiceidField = value;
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
        
        public string cost_centerid {
            get {
                return this.cost_centeridField;
            }
            set {
                this.cost_centeridField = value;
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
        
        public string decimal_hours {
            get {
                return this.decimal_hoursField;
            }
            set {
                this.decimal_hoursField = value;
            }
        }

        public string payment_typeid {
            get {
                return this.payment_typeidField;
            }
            set {
                this.payment_typeidField = value;
            }
        }

        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }

        public string shipping_contactid {
            get {
                return this.shipping_contactidField;
            }
            set {
                this.shipping_contactidField = value;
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

        public string billing_contactid {
            get {
                return this.billing_contactidField;
            }
            set {
                this.billing_contactidField = value;
            }
        }

        public string quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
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

        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }

        public string projecttaskid {
            get {
                return this.projecttaskidField;
            }
            set {
                this.projecttaskidField = value;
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

        public string transactionid {
            get {
                return this.transactionidField;
            }
            set {
                this.transactionidField = value;
            }
        }

        public string productid {
            get {
                return this.productidField;
            }
            set {
                this.productidField = value;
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
    public partial class oaSlip : oaBase {
        
        private string hourField;
        
        private string dateField;
        
        private string unitmField;
        
        private string rateField;
        
        private string skip_recognitionField;
        
        private string category_3idField;
        
        private string tax_rateidField;
        
        private string portfolio_projectidField;
        
        private string slip_stageidField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_billing_ruleidField;
        
        private string costField;
        
        private string tax_location_nameField;
        
        private string sold_to_contactidField;
        
        private string totalField;
        
        private string descriptionField;
        
        private string categoryidField;
        
        private string category_2idField;
        
        private string timer_startField;
        
        private string minuteField;
        
        private string category_4idField;
        
        private string customeridField;
        
        private string typeField;
        
        private string agreementidField;
        
        private string payroll_typeidField;
        
        private string total_taxField;
        
        private string customerpoidField;
        
        private string projecttask_typeidField;
        
        private string category_1idField;
        
        private string useridField;
        
        private string invoiceidField;
        
        private string job_code_idField;
        
        private string currencyField;
        
        private string cityField;
        
        private string decimal_hoursField;

        private string cost_centeridField;

        private string ref_slipidField;

        private string payment_typeidField;

        private string originating_idField;

        private string gl_codeField;

        private string tax_rate_adjustedField;

        private string category_5idField;

        private string total_with_taxField;

        private string itemidField;

        private string shipping_contactidField;

        private string timetypeidField;

        private string quantityField;

        private string billing_contactidField;

        private string acct_dateField;

        private string projectidField;

        private string createdField;

        private string projecttaskidField;

        private string notesField;

        private string productidField;

        private oaBase[] attributesField;
        
        public string hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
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
        
        public string unitm {
            get {
                return this.unitmField;
            }
            set {
                this.unitmField = value;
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
        
        public string skip_recognition {
            get {
                return this.skip_recognitionField;
            }
            set {
                this.skip_recognitionField = value;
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
        
        public string tax_rateid {
            get {
                return this.tax_rateidField;
            }
            set {
                this.tax_rateidField = value;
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
        
        public string slip_stageid {
            get {
                return this.slip_stageidField;
            }
            set {
                this.slip_stageidField = value;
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
        
        public string cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        public string tax_location_name {
            get {
                return this.tax_location_nameField;
            }
            set {
                this.tax_location_nameField = value;
            }
        }
        
        public string sold_to_contactid {
            get {
                return this.sold_to_contactidField;
            }
            set {
                this.sold_to_contactidField = value;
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
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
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
        
        public string timer_start {
            get {
                return this.timer_startField;
            }
            set {
                this.timer_startField = value;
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
        
        public string payroll_typeid {
            get {
                return this.payroll_typeidField;
            }
            set {
                this.payroll_typeidField = value;
            }
        }
        
        public string total_tax {
            get {
                return this.total_taxField;
            }
            set {
                this.total_taxField = value;
            }
        }
        
        public string customerpoid {
            get {
                return this.customerpoidField;
            }
            set {
                this.customerpoidField = value;
            }
        }
        
        public string projecttask_typeid {
            get {
                return this.projecttask_typeidField;
            }
            set {
                this.projecttask_typeidField = value;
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
        
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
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
        
        public string job_code_id {
            get {
                return this.job_code_idField;
            }
            set {
                this.job_code_idField = value;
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
        
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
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

        public string cost_centerid {
            get {
                return this.cost_centeridField;
            }
            set {
                this.cost_centeridField = value;
            }
        }

        public string ref_slipid {
            get {
                return this.ref_slipidField;
            }
            set {
                this.ref_slipidField = value;
            }
        }

        public string payment_typeid {
            get {
                return this.payment_typeidField;
            }
            set {
                this.payment_typeidField = value;
            }
        }

        public string originating_id {
            get {
                return this.originating_idField;
            }
            set {
                this.originating_idField = value;
            }
        }

        public string gl_code {
            get {
                return this.gl_codeField;
            }
            set {
                this.gl_codeField = value;
            }
        }

        public string tax_rate_adjusted {
            get {
                return this.tax_rate_adjustedField;
            }
            set {
                this.tax_rate_adjustedField = value;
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

        public string total_with_tax {
            get {
                return this.total_with_taxField;
            }
            set {
                this.total_with_taxField = value;
            }
        }

        public string itemid {
            get {
                return this.itemidField;
            }
            set {
                this.itemidField = value;
            }
        }

        public string shipping_contactid {
            get {
                return this.shipping_contactidField;
            }
            set {
                this.shipping_contactidField = value;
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

        public string quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }

        public string billing_contactid {
            get {
                return this.billing_contactidField;
            }
            set {
                this.billing_contactidField = value;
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

        public string projecttaskid {
            get {
                return this.projecttaskidField;
            }
            set {
                this.projecttaskidField = value;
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

        public string productid {
            get {
                return this.productidField;
            }
            set {
                this.productidField = value;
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
    public partial class oaServerStatus : oaBase {
        
        private string createdField;
        
        private string countField;
        
        private string commentField;
        
        private string dateField;
        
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
        
        public string count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        public string comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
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
    public partial class oaSchedulerequest_item : oaBase {
        
        private string hoursField;
        
        private string useridField;
        
        private string timetypeidField;
        
        private string dateField;
        
        private string nameField;
        
        private string request_reference_numberField;
        
        private string projectidField;
        
        private string externalidField;
        
        private string categoryidField;
        
        private string createdField;
        
        private string customeridField;
        
        private string idField;
        
        private string updatedField;
        
        private string schedule_requestidField;
        
        private string project_taskidField;
        
        private oaBase[] attributesField;
        
        public string hours {
            get {
                return this.hoursField;
            }
            set {
                this.hoursField = value;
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
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        
        public string request_reference_number {
            get {
                return this.request_reference_numberField;
            }
            set {
                this.request_reference_numberField = value;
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
        
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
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
        
        public string schedule_requestid {
            get {
                return this.schedule_requestidField;
            }
            set {
                this.schedule_requestidField = value;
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
    public partial class oaSchedulerequest : oaBase {
        
        private string numberField;
        
        private string dateField;
        
        private string useridField;
        
        private string startdateField;
        
        private string attachmentidField;
        
        private string date_approvedField;
        
        private string enddateField;
        
        private string idField;
        
        private string updatedField;
        
        private string project_taskidField;
        
        private string date_submittedField;
        
        private string approval_statusField;
        
        private string timetypeField;
        
        private string timetypeidField;
        
        private string nameField;
        
        private string projectidField;
        
        private string descriptionField;
        
        private string externalidField;
        
        private string categoryidField;
        
        private string createdField;
        
        private string notesField;
        
        private string customeridField;
        
        private string prefixField;
        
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
        
        public string attachmentid {
            get {
                return this.attachmentidField;
            }
            set {
                this.attachmentidField = value;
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
        
        public string enddate {
            get {
                return this.enddateField;
            }
            set {
                this.enddateField = value;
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
        
        public string date_submitted {
            get {
                return this.date_submittedField;
            }
            set {
                this.date_submittedField = value;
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
        
        public string timetype {
            get {
                return this.timetypeField;
            }
            set {
                this.timetypeField = value;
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
        
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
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
        
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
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
        
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }
        
        public string prefix {
            get {
                return this.prefixField;
            }
            set {
                this.prefixField = value;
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
