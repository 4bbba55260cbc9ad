namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaCustomer : oaBase {
        
        private string addr_mobileField;
        
        private string addr_contact_idField;
        
        private string addr_countryField;
        
        private string billing_addr_firstField;
        
        private string billing_addr_middleField;
        
        private string billing_addr_addr2Field;
        
        private string invoice_layoutidField;
        
        private string rateField;
        
        private string bus_typeidField;
        
        private string billing_addr_zipField;
        
        private string contact_addr_mobileField;
        
        private string codeField;
        
        private string tb_approverField;
        
        private string contact_addr_cityField;
        
        private string addr_lastField;
        
        private string territoryidField;
        
        private string nameField;
        
        private string billing_addr_faxField;
        
        private string hierarchy_node_idsField;
        
        private string billing_addr_stateField;
        
        private string contact_addr_firstField;
        
        private string addr_faxField;
        
        private string addr_cityField;
        
        private string hear_aboutidField;
        
        private string billing_addr_countryField;
        
        private string statementsField;
        
        private string contact_addr_zipField;
        
        private string contact_addr_emailField;
        
        private string customer_locationidField;
        
        private string company_sizeidField;
        
        private string currencyField;
        
        private string webField;
        
        private string billing_addr_cityField;
        
        private string cost_centeridField;
        
        private string contact_addr_addr4Field;
        
        private string credit_invoice_layout_idField;
        
        private string addr_zipField;
        
        private string contact_addr_addr2Field;
        
        private string addr_addr1Field;
        
        private string contact_addr_addr3Field;
        
        private string addr_middleField;
        
        private string billing_addr_idField;
        
        private string te_includeField;
        
        private string addr_addr2Field;
        
        private string contact_addr_lastField;
        
        private string notesField;
        
        private string contact_addr_phoneField;
        
        private string tb_approvalprocessField;
        
        private string contact_addr_idField;
        
        private string primary_contactidField;
        
        private string contact_addr_middleField;
        
        private string billing_addr_addr3Field;
        
        private string addr_addr4Field;
        
        private string picklist_labelField;
        
        private string contact_addr_stateField;
        
        private string contact_addr_faxField;
        
        private string contact_addr_addr1Field;
        
        private string updatedField;
        
        private string idField;
        
        private string filterset_idsField;
        
        private string addr_firstField;
        
        private string billing_addr_salutationField;
        
        private string addr_addr3Field;
        
        private string sold_to_contactidField;
        
        private string billing_addr_contact_idField;
        
        private string billing_contact_idField;
        
        private string activeField;
        
        private string externalidField;
        
        private string addr_salutationField;
        
        private string billing_codeField;
        
        private string contact_addr_salutationField;
        
        private string invoice_prefixField;
        
        private string typeField;
        
        private string billing_addr_addr4Field;
        
        private string addr_stateField;
        
        private string contact_addr_countryField;
        
        private string useridField;
        
        private string billing_addr_phoneField;
        
        private string termsField;
        
        private string addr_phoneField;
        
        private string createtimeField;
        
        private string ta_includeField;
        
        private string invoice_textField;
        
        private string companyField;
        
        private string billing_addr_emailField;
        
        private string addr_emailField;
        
        private string updatetimeField;
        
        private string shipping_contactidField;
        
        private string billing_addr_addr1Field;
        
        private string createdField;
        
        private string contact_addr_contact_idField;
        
        private string billing_addr_lastField;
        
        private string addr_idField;
        
        private string billing_addr_mobileField;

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
        public string billing_addr_first {
            get {
                return this.billing_addr_firstField;
            }
            set {
                this.billing_addr_firstField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_middle {
            get {
                return this.billing_addr_middleField;
            }
            set {
                this.billing_addr_middleField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_addr2 {
            get {
                return this.billing_addr_addr2Field;
            }
            set {
                this.billing_addr_addr2Field = value;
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
        public string rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        public string bus_typeid {
            get {
                return this.bus_typeidField;
            }
            set {
                this.bus_typeidField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_zip {
            get {
                return this.billing_addr_zipField;
            }
            set {
                this.billing_addr_zipField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_mobile {
            get {
                return this.contact_addr_mobileField;
            }
            set {
                this.contact_addr_mobileField = value;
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
        public string contact_addr_city {
            get {
                return this.contact_addr_cityField;
            }
            set {
                this.contact_addr_cityField = value;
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
        public string territoryid {
            get {
                return this.territoryidField;
            }
            set {
                this.territoryidField = value;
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
        public string billing_addr_fax {
            get {
                return this.billing_addr_faxField;
            }
            set {
                this.billing_addr_faxField = value;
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
        public string billing_addr_state {
            get {
                return this.billing_addr_stateField;
            }
            set {
                this.billing_addr_stateField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_first {
            get {
                return this.contact_addr_firstField;
            }
            set {
                this.contact_addr_firstField = value;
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
        public string addr_city {
            get {
                return this.addr_cityField;
            }
            set {
                this.addr_cityField = value;
            }
        }
        
        /// <remarks/>
        public string hear_aboutid {
            get {
                return this.hear_aboutidField;
            }
            set {
                this.hear_aboutidField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_country {
            get {
                return this.billing_addr_countryField;
            }
            set {
                this.billing_addr_countryField = value;
            }
        }
        
        /// <remarks/>
        public string statements {
            get {
                return this.statementsField;
            }
            set {
                this.statementsField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_zip {
            get {
                return this.contact_addr_zipField;
            }
            set {
                this.contact_addr_zipField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_email {
            get {
                return this.contact_addr_emailField;
            }
            set {
                this.contact_addr_emailField = value;
            }
        }
        
        /// <remarks/>
        public string customer_locationid {
            get {
                return this.customer_locationidField;
            }
            set {
                this.customer_locationidField = value;
            }
        }
        
        /// <remarks/>
        public string company_sizeid {
            get {
                return this.company_sizeidField;
            }
            set {
                this.company_sizeidField = value;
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
        public string web {
            get {
                return this.webField;
            }
            set {
                this.webField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_city {
            get {
                return this.billing_addr_cityField;
            }
            set {
                this.billing_addr_cityField = value;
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
        public string contact_addr_addr4 {
            get {
                return this.contact_addr_addr4Field;
            }
            set {
                this.contact_addr_addr4Field = value;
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
        public string addr_zip {
            get {
                return this.addr_zipField;
            }
            set {
                this.addr_zipField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_addr2 {
            get {
                return this.contact_addr_addr2Field;
            }
            set {
                this.contact_addr_addr2Field = value;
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
        public string contact_addr_addr3 {
            get {
                return this.contact_addr_addr3Field;
            }
            set {
                this.contact_addr_addr3Field = value;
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
        public string billing_addr_id {
            get {
                return this.billing_addr_idField;
            }
            set {
                this.billing_addr_idField = value;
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
        public string addr_addr2 {
            get {
                return this.addr_addr2Field;
            }
            set {
                this.addr_addr2Field = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_last {
            get {
                return this.contact_addr_lastField;
            }
            set {
                this.contact_addr_lastField = value;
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
        public string contact_addr_phone {
            get {
                return this.contact_addr_phoneField;
            }
            set {
                this.contact_addr_phoneField = value;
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
        public string contact_addr_id {
            get {
                return this.contact_addr_idField;
            }
            set {
                this.contact_addr_idField = value;
            }
        }
        
        /// <remarks/>
        public string primary_contactid {
            get {
                return this.primary_contactidField;
            }
            set {
                this.primary_contactidField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_middle {
            get {
                return this.contact_addr_middleField;
            }
            set {
                this.contact_addr_middleField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_addr3 {
            get {
                return this.billing_addr_addr3Field;
            }
            set {
                this.billing_addr_addr3Field = value;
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
        public string contact_addr_state {
            get {
                return this.contact_addr_stateField;
            }
            set {
                this.contact_addr_stateField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_fax {
            get {
                return this.contact_addr_faxField;
            }
            set {
                this.contact_addr_faxField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_addr1 {
            get {
                return this.contact_addr_addr1Field;
            }
            set {
                this.contact_addr_addr1Field = value;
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
        public string billing_addr_salutation {
            get {
                return this.billing_addr_salutationField;
            }
            set {
                this.billing_addr_salutationField = value;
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
        public string sold_to_contactid {
            get {
                return this.sold_to_contactidField;
            }
            set {
                this.sold_to_contactidField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_contact_id {
            get {
                return this.billing_addr_contact_idField;
            }
            set {
                this.billing_addr_contact_idField = value;
            }
        }
        
        /// <remarks/>
        public string billing_contact_id {
            get {
                return this.billing_contact_idField;
            }
            set {
                this.billing_contact_idField = value;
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
        public string billing_code {
            get {
                return this.billing_codeField;
            }
            set {
                this.billing_codeField = value;
            }
        }
        
        /// <remarks/>
        public string contact_addr_salutation {
            get {
                return this.contact_addr_salutationField;
            }
            set {
                this.contact_addr_salutationField = value;
            }
        }
        
        /// <remarks/>
        public string invoice_prefix {
            get {
                return this.invoice_prefixField;
            }
            set {
                this.invoice_prefixField = value;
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
        public string billing_addr_addr4 {
            get {
                return this.billing_addr_addr4Field;
            }
            set {
                this.billing_addr_addr4Field = value;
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
        public string contact_addr_country {
            get {
                return this.contact_addr_countryField;
            }
            set {
                this.contact_addr_countryField = value;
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
        public string billing_addr_phone {
            get {
                return this.billing_addr_phoneField;
            }
            set {
                this.billing_addr_phoneField = value;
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
        public string createtime {
            get {
                return this.createtimeField;
            }
            set {
                this.createtimeField = value;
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
        public string company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_email {
            get {
                return this.billing_addr_emailField;
            }
            set {
                this.billing_addr_emailField = value;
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
        public string updatetime {
            get {
                return this.updatetimeField;
            }
            set {
                this.updatetimeField = value;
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
        public string billing_addr_addr1 {
            get {
                return this.billing_addr_addr1Field;
            }
            set {
                this.billing_addr_addr1Field = value;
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
        public string contact_addr_contact_id {
            get {
                return this.contact_addr_contact_idField;
            }
            set {
                this.contact_addr_contact_idField = value;
            }
        }
        
        /// <remarks/>
        public string billing_addr_last {
            get {
                return this.billing_addr_lastField;
            }
            set {
                this.billing_addr_lastField = value;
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
        public string billing_addr_mobile {
            get {
                return this.billing_addr_mobileField;
            }
            set {
                this.billing_addr_mobileField = value;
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
