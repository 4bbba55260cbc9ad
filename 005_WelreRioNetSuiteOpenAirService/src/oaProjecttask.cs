namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaProjecttask : oaBase {
        
        private string priorityField;
        
        private string percent_completeField;
        
        private string task_budget_costField;
        
        private string is_a_phaseField;
        
        private string early_finishField;
        
        private string updatedField;
        
        private string idField;
        
        private string seqField;
        
        private string default_category_4Field;
        
        private string timetype_filterField;
        
        private string non_billableField;
        
        private string nameField;
        
        private string externalidField;
        
        private string default_categoryField;
        
        private string all_can_assignField;
        
        private string predecessorsField;
        
        private string customeridField;
        
        private string classificationField;
        
        private string customer_nameField;
        
        private string parentidField;
        
        private string projecttask_typeidField;
        
        private string calculated_finishesField;
        
        private string predecessors_lagField;
        
        private string currencyField;
        
        private string cost_centeridField;
        
        private string default_category_2Field;
        
        private string calculated_startsField;
        
        private string estimated_hoursField;
        
        private string default_category_3Field;
        
        private string project_nameField;
        
        private string id_numberField;
        
        private string closedField;
        
        private string task_budget_revenueField;
        
        private string early_startField;
        
        private string use_project_assignmentField;
        
        private string planned_hoursField;
        
        private string deletedField;
        
        private string manual_task_budgetField;
        
        private string projectidField;
        
        private string default_category_1Field;
        
        private string createdField;
        
        private string startsField;
        
        private string assign_user_namesField;
        
        private string fnlt_dateField;
        
        private string predecessors_typeField;
        
        private string notesField;
        
        private string default_category_5Field;
        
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
        public string percent_complete {
            get {
                return this.percent_completeField;
            }
            set {
                this.percent_completeField = value;
            }
        }
        
        /// <remarks/>
        public string task_budget_cost {
            get {
                return this.task_budget_costField;
            }
            set {
                this.task_budget_costField = value;
            }
        }
        
        /// <remarks/>
        public string is_a_phase {
            get {
                return this.is_a_phaseField;
            }
            set {
                this.is_a_phaseField = value;
            }
        }
        
        /// <remarks/>
        public string early_finish {
            get {
                return this.early_finishField;
            }
            set {
                this.early_finishField = value;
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
        public string seq {
            get {
                return this.seqField;
            }
            set {
                this.seqField = value;
            }
        }
        
        /// <remarks/>
        public string default_category_4 {
            get {
                return this.default_category_4Field;
            }
            set {
                this.default_category_4Field = value;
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
        public string non_billable {
            get {
                return this.non_billableField;
            }
            set {
                this.non_billableField = value;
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
        public string default_category {
            get {
                return this.default_categoryField;
            }
            set {
                this.default_categoryField = value;
            }
        }
        
        /// <remarks/>
        public string all_can_assign {
            get {
                return this.all_can_assignField;
            }
            set {
                this.all_can_assignField = value;
            }
        }
        
        /// <remarks/>
        public string predecessors {
            get {
                return this.predecessorsField;
            }
            set {
                this.predecessorsField = value;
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
        public string classification {
            get {
                return this.classificationField;
            }
            set {
                this.classificationField = value;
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
        public string parentid {
            get {
                return this.parentidField;
            }
            set {
                this.parentidField = value;
            }
        }
        
        /// <remarks/>
        public string projecttask_typeid {
            get {
                return this.projecttask_typeidField;
            }
            set {
                this.projecttask_typeidField = value;
            }
        }
        
        /// <remarks/>
        public string calculated_finishes {
            get {
                return this.calculated_finishesField;
            }
            set {
                this.calculated_finishesField = value;
            }
        }
        
        /// <remarks/>
        public string predecessors_lag {
            get {
                return this.predecessors_lagField;
            }
            set {
                this.predecessors_lagField = value;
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
        public string default_category_2 {
            get {
                return this.default_category_2Field;
            }
            set {
                this.default_category_2Field = value;
            }
        }
        
        /// <remarks/>
        public string calculated_starts {
            get {
                return this.calculated_startsField;
            }
            set {
                this.calculated_startsField = value;
            }
        }
        
        /// <remarks/>
        public string estimated_hours {
            get {
                return this.estimated_hoursField;
            }
            set {
                this.estimated_hoursField = value;
            }
        }
        
        /// <remarks/>
        public string default_category_3 {
            get {
                return this.default_category_3Field;
            }
            set {
                this.default_category_3Field = value;
            }
        }
        
        /// <remarks/>
        public string project_name {
            get {
                return this.project_nameField;
            }
            set {
                this.project_nameField = value;
            }
        }
        
        /// <remarks/>
        public string id_number {
            get {
                return this.id_numberField;
            }
            set {
                this.id_numberField = value;
            }
        }
        
        /// <remarks/>
        public string closed {
            get {
                return this.closedField;
            }
            set {
                this.closedField = value;
            }
        }
        
        /// <remarks/>
        public string task_budget_revenue {
            get {
                return this.task_budget_revenueField;
            }
            set {
                this.task_budget_revenueField = value;
            }
        }
        
        /// <remarks/>
        public string early_start {
            get {
                return this.early_startField;
            }
            set {
                this.early_startField = value;
            }
        }
        
        /// <remarks/>
        public string use_project_assignment {
            get {
                return this.use_project_assignmentField;
            }
            set {
                this.use_project_assignmentField = value;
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
        public string manual_task_budget {
            get {
                return this.manual_task_budgetField;
            }
            set {
                this.manual_task_budgetField = value;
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
        public string default_category_1 {
            get {
                return this.default_category_1Field;
            }
            set {
                this.default_category_1Field = value;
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
        public string starts {
            get {
                return this.startsField;
            }
            set {
                this.startsField = value;
            }
        }
        
        /// <remarks/>
        public string assign_user_names {
            get {
                return this.assign_user_namesField;
            }
            set {
                this.assign_user_namesField = value;
            }
        }
        
        /// <remarks/>
        public string fnlt_date {
            get {
                return this.fnlt_dateField;
            }
            set {
                this.fnlt_dateField = value;
            }
        }
        
        /// <remarks/>
        public string predecessors_type {
            get {
                return this.predecessors_typeField;
            }
            set {
                this.predecessors_typeField = value;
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
        public string default_category_5 {
            get {
                return this.default_category_5Field;
            }
            set {
                this.default_category_5Field = value;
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
