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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaContact : oaBase {
        
        private string addr_mobileField;
        
        private string addr_contact_idField;
        
        private string addr_countryField;
        
        private string customer_companyField;
        
        private string addr_addr4Field;
        
        private string picklist_labelField;
        
        private string updatedField;
        
        private string idField;
        
        private string can_bill_toField;
        
        private string addr_firstField;
        
        private string codeField;
        
        private string addr_addr3Field;
        
        private string addr_lastField;
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string can_sold_toField;
        
        private string addr_faxField;
        
        private string addr_salutationField;
        
        private string addr_cityField;
        
        private string customeridField;
        
        private string can_ship_toField;
        
        private string addr_stateField;
        
        private string job_titleField;
        
        private string addr_phoneField;
        
        private string addr_zipField;
        
        private string addr_emailField;
        
        private string addr_addr1Field;
        
        private string deletedField;
        
        private string createdField;
        
        private string addr_middleField;
        
        private string addr_addr2Field;
        
        private string notesField;
        
        private string exportedField;
        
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
        public string customer_company {
            get {
                return this.customer_companyField;
            }
            set {
                this.customer_companyField = value;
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
        public string can_bill_to {
            get {
                return this.can_bill_toField;
            }
            set {
                this.can_bill_toField = value;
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
        public string externalid {
            get {
                return this.externalidField;
            }
            set {
                this.externalidField = value;
            }
        }
        
        /// <remarks/>
        public string can_sold_to {
            get {
                return this.can_sold_toField;
            }
            set {
                this.can_sold_toField = value;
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
        public string customerid {
            get {
                return this.customeridField;
            }
            set {
                this.customeridField = value;
            }
        }
        
        /// <remarks/>
        public string can_ship_to {
            get {
                return this.can_ship_toField;
            }
            set {
                this.can_ship_toField = value;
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
        public string job_title {
            get {
                return this.job_titleField;
            }
            set {
                this.job_titleField = value;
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
        public string addr_addr1 {
            get {
                return this.addr_addr1Field;
            }
            set {
                this.addr_addr1Field = value;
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
        public string exported {
            get {
                return this.exportedField;
            }
            set {
                this.exportedField = value;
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
    public partial class oaCompany : oaBase {
        
        private string addr_stateField;
        
        private string addr_mobileField;
        
        private string vAT_registration_numberField;
        
        private string addr_contact_idField;
        
        private string addr_countryField;
        
        private string addr_phoneField;
        
        private string addr_addr4Field;
        
        private string hide_rateField;
        
        private string idField;
        
        private string updatedField;
        
        private string companyField;
        
        private string addr_zipField;
        
        private string addr_firstField;
        
        private string addr_emailField;
        
        private string addr_addr3Field;
        
        private string nicknameField;
        
        private string addr_addr1Field;
        
        private string addr_lastField;
        
        private string is_multicurrencyField;
        
        private string currenciesField;
        
        private string businesstypeField;
        
        private string addr_middleField;
        
        private string addr_faxField;
        
        private string createdField;
        
        private string addr_salutationField;
        
        private string base_currencyField;
        
        private string addr_cityField;
        
        private string addr_addr2Field;
        
        private string rate_fromField;
        
        private string addr_idField;
        
        private string workscheduleidField;
        
        private oaBase[] flagsField;
        
        private oaBase[] attributesField;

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
        public string addr_mobile {
            get {
                return this.addr_mobileField;
            }
            set {
                this.addr_mobileField = value;
            }
        }
        
        /// <remarks/>
        public string VAT_registration_number {
            get {
                return this.vAT_registration_numberField;
            }
            set {
                this.vAT_registration_numberField = value;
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
        public string addr_phone {
            get {
                return this.addr_phoneField;
            }
            set {
                this.addr_phoneField = value;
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
        public string hide_rate {
            get {
                return this.hide_rateField;
            }
            set {
                this.hide_rateField = value;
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
        public string company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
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
        public string addr_first {
            get {
                return this.addr_firstField;
            }
            set {
                this.addr_firstField = value;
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
        public string addr_addr3 {
            get {
                return this.addr_addr3Field;
            }
            set {
                this.addr_addr3Field = value;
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
        public string addr_addr1 {
            get {
                return this.addr_addr1Field;
            }
            set {
                this.addr_addr1Field = value;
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
        public string is_multicurrency {
            get {
                return this.is_multicurrencyField;
            }
            set {
                this.is_multicurrencyField = value;
            }
        }
        
        /// <remarks/>
        public string currencies {
            get {
                return this.currenciesField;
            }
            set {
                this.currenciesField = value;
            }
        }
        
        /// <remarks/>
        public string businesstype {
            get {
                return this.businesstypeField;
            }
            set {
                this.businesstypeField = value;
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
        public string addr_fax {
            get {
                return this.addr_faxField;
            }
            set {
                this.addr_faxField = value;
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
        public string addr_salutation {
            get {
                return this.addr_salutationField;
            }
            set {
                this.addr_salutationField = value;
            }
        }
        
        /// <remarks/>
        public string base_currency {
            get {
                return this.base_currencyField;
            }
            set {
                this.base_currencyField = value;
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
        public string addr_addr2 {
            get {
                return this.addr_addr2Field;
            }
            set {
                this.addr_addr2Field = value;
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
        public string addr_id {
            get {
                return this.addr_idField;
            }
            set {
                this.addr_idField = value;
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
    public partial class oaCcrate : oaBase {
        
        private string categoryidField;
        
        private string currencyField;
        
        private string rateField;
        
        private string createdField;
        
        private string notesField;
        
        private string customeridField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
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
    public partial class oaCategory_5 : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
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
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    public partial class oaCategory_4 : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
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
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    public partial class oaCategory_3 : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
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
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    public partial class oaCategory_2 : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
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
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    public partial class oaCategory_1 : oaBase {
        
        private string nameField;
        
        private string activeField;
        
        private string externalidField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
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
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
    public partial class oaCategory : oaBase {
        
        private string other_rate_typeField;
        
        private string picklist_labelField;
        
        private string cost_rateField;
        
        private string currencyField;
        
        private string rateField;
        
        private string other_rateField;
        
        private string cost_centeridField;
        
        private string idField;
        
        private string updatedField;
        
        private string codeField;
        
        private string nameField;
        
        private string activeField;
        
        private string taxableField;
        
        private string externalidField;
        
        private string createdField;
        
        private string notesField;
        
        private string fixed_feeField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string other_rate_type {
            get {
                return this.other_rate_typeField;
            }
            set {
                this.other_rate_typeField = value;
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
        public string cost_rate {
            get {
                return this.cost_rateField;
            }
            set {
                this.cost_rateField = value;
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
        public string other_rate {
            get {
                return this.other_rateField;
            }
            set {
                this.other_rateField = value;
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
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string fixed_fee {
            get {
                return this.fixed_feeField;
            }
            set {
                this.fixed_feeField = value;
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
    public partial class oaBudgetAllocation : oaBase {

        private string budgetidField;

        private string useridField;

        private string dateField;

        private string projectidField;

        private string budgetactivity_idField;

        private string totalField;

        private string budgetcategory_idField;

        private string currencyField;

        private string createdField;

        private string customeridField;

        private string idField;

        private string updatedField;

        private string allocationField;

        private oaBase[] attributesField;

        /// <remarks/>
        public string budgetid {
            get {
                return this.budgetidField;
            }
            set {
                this.budgetidField = value;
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
        public string budgetactivity_id {
            get {
                return this.budgetactivity_idField;
            }
            set {
                this.budgetactivity_idField = value;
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
        public string budgetcategory_id {
            get {
                return this.budgetcategory_idField;
            }
            set {
                this.budgetcategory_idField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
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
        public string allocation {
            get {
                return this.allocationField;
            }
            set {
                this.allocationField = value;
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
    public partial class oaBudget : oaBase {
        
        private string dateField;
        
        private string nameField;
        
        private string projectidField;
        
        private string totalField;
        
        private string budgetcategory_idField;
        
        private string categoryidField;
        
        private string createdField;
        
        private string currencyField;
        
        private string notesField;
        
        private string customeridField;
        
        private string idField;
        
        private string updatedField;
        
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
        public string total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        /// <remarks/>
        public string budgetcategory_id {
            get {
                return this.budgetcategory_idField;
            }
            set {
                this.budgetcategory_idField = value;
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
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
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
    public partial class oaBooking_request : oaBase {
        
        private string numberField;
        
        private string project_task_idField;
        
        private string startdateField;
        
        private string job_code_idField;
        
        private string notify_ownerField;
        
        private string customer_idField;
        
        private string date_approvedField;
        
        private string enddateField;
        
        private string idField;
        
        private string updatedField;
        
        private string as_percentageField;
        
        private string project_idField;
        
        private string date_submittedField;
        
        private string hoursField;
        
        private string booking_type_idField;
        
        private string attachment_idField;
        
        private string approval_statusField;
        
        private string nameField;
        
        private string percentageField;
        
        private string descriptionField;
        
        private string repeat_idField;
        
        private string createdField;
        
        private string external_idField;
        
        private string notesField;
        
        private string user_idField;
        
        private string owner_idField;
        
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
        public string project_task_id {
            get {
                return this.project_task_idField;
            }
            set {
                this.project_task_idField = value;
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
        public string job_code_id {
            get {
                return this.job_code_idField;
            }
            set {
                this.job_code_idField = value;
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
        public string customer_id {
            get {
                return this.customer_idField;
            }
            set {
                this.customer_idField = value;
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
        public string as_percentage {
            get {
                return this.as_percentageField;
            }
            set {
                this.as_percentageField = value;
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
        public string date_submitted {
            get {
                return this.date_submittedField;
            }
            set {
                this.date_submittedField = value;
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
        public string booking_type_id {
            get {
                return this.booking_type_idField;
            }
            set {
                this.booking_type_idField = value;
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
        public string approval_status {
            get {
                return this.approval_statusField;
            }
            set {
                this.approval_statusField = value;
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
        public string percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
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
        public string repeat_id {
            get {
                return this.repeat_idField;
            }
            set {
                this.repeat_idField = value;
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
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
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
}
