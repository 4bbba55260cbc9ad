namespace WelreRio.SugarCrm.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="sugarsoapBinding", Namespace="http://www.sugarcrm.com/sugarcrm")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(name_value))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(link_field))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(field))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(link_value2))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(link_name_value))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(link_list2))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(link_name_to_fields_array))]
    public class SugarCrmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback loginOperationCompleted;
        
        private System.Threading.SendOrPostCallback logoutOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_entryOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_entriesOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_entry_listOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_relationshipOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_relationshipsOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_relationshipsOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_entryOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_entriesOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_server_infoOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_user_idOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_module_fieldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback seamless_loginOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_note_attachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_note_attachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_document_revisionOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_document_revisionOperationCompleted;
        
        private System.Threading.SendOrPostCallback search_by_moduleOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_available_modulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_user_team_idOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_campaign_mergeOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_entries_countOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public SugarCrmService() {
            this.Url = global::WelreRio.SugarCrm.Properties.Settings.Default.WelreRio_SugarCRM_Service_SugarCrmService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event loginCompletedEventHandler loginCompleted;
        
        /// <remarks/>
        public event logoutCompletedEventHandler logoutCompleted;
        
        /// <remarks/>
        public event get_entryCompletedEventHandler get_entryCompleted;
        
        /// <remarks/>
        public event get_entriesCompletedEventHandler get_entriesCompleted;
        
        /// <remarks/>
        public event get_entry_listCompletedEventHandler get_entry_listCompleted;
        
        /// <remarks/>
        public event set_relationshipCompletedEventHandler set_relationshipCompleted;
        
        /// <remarks/>
        public event set_relationshipsCompletedEventHandler set_relationshipsCompleted;
        
        /// <remarks/>
        public event get_relationshipsCompletedEventHandler get_relationshipsCompleted;
        
        /// <remarks/>
        public event set_entryCompletedEventHandler set_entryCompleted;
        
        /// <remarks/>
        public event set_entriesCompletedEventHandler set_entriesCompleted;
        
        /// <remarks/>
        public event get_server_infoCompletedEventHandler get_server_infoCompleted;
        
        /// <remarks/>
        public event get_user_idCompletedEventHandler get_user_idCompleted;
        
        /// <remarks/>
        public event get_module_fieldsCompletedEventHandler get_module_fieldsCompleted;
        
        /// <remarks/>
        public event seamless_loginCompletedEventHandler seamless_loginCompleted;
        
        /// <remarks/>
        public event set_note_attachmentCompletedEventHandler set_note_attachmentCompleted;
        
        /// <remarks/>
        public event get_note_attachmentCompletedEventHandler get_note_attachmentCompleted;
        
        /// <remarks/>
        public event set_document_revisionCompletedEventHandler set_document_revisionCompleted;
        
        /// <remarks/>
        public event get_document_revisionCompletedEventHandler get_document_revisionCompleted;
        
        /// <remarks/>
        public event search_by_moduleCompletedEventHandler search_by_moduleCompleted;
        
        /// <remarks/>
        public event get_available_modulesCompletedEventHandler get_available_modulesCompleted;
        
        /// <remarks/>
        public event get_user_team_idCompletedEventHandler get_user_team_idCompleted;
        
        /// <remarks/>
        public event set_campaign_mergeCompletedEventHandler set_campaign_mergeCompleted;
        
        /// <remarks/>
        public event get_entries_countCompletedEventHandler get_entries_countCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/login", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public entry_value login(user_auth user_auth, string application_name, name_value[] name_value_list) {
            object[] results = this.Invoke("login", new object[] {
                        user_auth,
                        application_name,
                        name_value_list});
            return ((entry_value)(results[0]));
        }
        
        /// <remarks/>
        public void loginAsync(user_auth user_auth, string application_name, name_value[] name_value_list) {
            this.loginAsync(user_auth, application_name, name_value_list, null);
        }
        
        /// <remarks/>
        public void loginAsync(user_auth user_auth, string application_name, name_value[] name_value_list, object userState) {
            if ((this.loginOperationCompleted == null)) {
                this.loginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnloginOperationCompleted);
            }
            this.InvokeAsync("login", new object[] {
                        user_auth,
                        application_name,
                        name_value_list}, this.loginOperationCompleted, userState);
        }
        
        private void OnloginOperationCompleted(object arg) {
            if ((this.loginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.loginCompleted(this, new loginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/logout", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        public void logout(string session) {
            this.Invoke("logout", new object[] {
                        session});
        }
        
        /// <remarks/>
        public void logoutAsync(string session) {
            this.logoutAsync(session, null);
        }
        
        /// <remarks/>
        public void logoutAsync(string session, object userState) {
            if ((this.logoutOperationCompleted == null)) {
                this.logoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnlogoutOperationCompleted);
            }
            this.InvokeAsync("logout", new object[] {
                        session}, this.logoutOperationCompleted, userState);
        }
        
        private void OnlogoutOperationCompleted(object arg) {
            if ((this.logoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.logoutCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_entry", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_entry_result_version2 get_entry(string session, string module_name, string id, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array) {
            object[] results = this.Invoke("get_entry", new object[] {
                        session,
                        module_name,
                        id,
                        select_fields,
                        link_name_to_fields_array});
            return ((get_entry_result_version2)(results[0]));
        }
        
        /// <remarks/>
        public void get_entryAsync(string session, string module_name, string id, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array) {
            this.get_entryAsync(session, module_name, id, select_fields, link_name_to_fields_array, null);
        }
        
        /// <remarks/>
        public void get_entryAsync(string session, string module_name, string id, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array, object userState) {
            if ((this.get_entryOperationCompleted == null)) {
                this.get_entryOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_entryOperationCompleted);
            }
            this.InvokeAsync("get_entry", new object[] {
                        session,
                        module_name,
                        id,
                        select_fields,
                        link_name_to_fields_array}, this.get_entryOperationCompleted, userState);
        }
        
        private void Onget_entryOperationCompleted(object arg) {
            if ((this.get_entryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_entryCompleted(this, new get_entryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_entries", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_entry_result_version2 get_entries(string session, string module_name, string[] ids, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array) {
            object[] results = this.Invoke("get_entries", new object[] {
                        session,
                        module_name,
                        ids,
                        select_fields,
                        link_name_to_fields_array});
            return ((get_entry_result_version2)(results[0]));
        }
        
        /// <remarks/>
        public void get_entriesAsync(string session, string module_name, string[] ids, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array) {
            this.get_entriesAsync(session, module_name, ids, select_fields, link_name_to_fields_array, null);
        }
        
        /// <remarks/>
        public void get_entriesAsync(string session, string module_name, string[] ids, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array, object userState) {
            if ((this.get_entriesOperationCompleted == null)) {
                this.get_entriesOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_entriesOperationCompleted);
            }
            this.InvokeAsync("get_entries", new object[] {
                        session,
                        module_name,
                        ids,
                        select_fields,
                        link_name_to_fields_array}, this.get_entriesOperationCompleted, userState);
        }
        
        private void Onget_entriesOperationCompleted(object arg) {
            if ((this.get_entriesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_entriesCompleted(this, new get_entriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_entry_list", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_entry_list_result_version2 get_entry_list(string session, string module_name, string query, string order_by, int offset, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array, int max_results, int deleted) {
            object[] results = this.Invoke("get_entry_list", new object[] {
                        session,
                        module_name,
                        query,
                        order_by,
                        offset,
                        select_fields,
                        link_name_to_fields_array,
                        max_results,
                        deleted});
            return ((get_entry_list_result_version2)(results[0]));
        }
        
        /// <remarks/>
        public void get_entry_listAsync(string session, string module_name, string query, string order_by, int offset, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array, int max_results, int deleted) {
            this.get_entry_listAsync(session, module_name, query, order_by, offset, select_fields, link_name_to_fields_array, max_results, deleted, null);
        }
        
        /// <remarks/>
        public void get_entry_listAsync(string session, string module_name, string query, string order_by, int offset, string[] select_fields, link_name_to_fields_array[] link_name_to_fields_array, int max_results, int deleted, object userState) {
            if ((this.get_entry_listOperationCompleted == null)) {
                this.get_entry_listOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_entry_listOperationCompleted);
            }
            this.InvokeAsync("get_entry_list", new object[] {
                        session,
                        module_name,
                        query,
                        order_by,
                        offset,
                        select_fields,
                        link_name_to_fields_array,
                        max_results,
                        deleted}, this.get_entry_listOperationCompleted, userState);
        }
        
        private void Onget_entry_listOperationCompleted(object arg) {
            if ((this.get_entry_listCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_entry_listCompleted(this, new get_entry_listCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_relationship", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_relationship_list_result set_relationship(string session, string module_name, string module_id, string link_field_name, string[] related_ids, name_value[] name_value_list, int delete) {
            object[] results = this.Invoke("set_relationship", new object[] {
                        session,
                        module_name,
                        module_id,
                        link_field_name,
                        related_ids,
                        name_value_list,
                        delete});
            return ((new_set_relationship_list_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_relationshipAsync(string session, string module_name, string module_id, string link_field_name, string[] related_ids, name_value[] name_value_list, int delete) {
            this.set_relationshipAsync(session, module_name, module_id, link_field_name, related_ids, name_value_list, delete, null);
        }
        
        /// <remarks/>
        public void set_relationshipAsync(string session, string module_name, string module_id, string link_field_name, string[] related_ids, name_value[] name_value_list, int delete, object userState) {
            if ((this.set_relationshipOperationCompleted == null)) {
                this.set_relationshipOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_relationshipOperationCompleted);
            }
            this.InvokeAsync("set_relationship", new object[] {
                        session,
                        module_name,
                        module_id,
                        link_field_name,
                        related_ids,
                        name_value_list,
                        delete}, this.set_relationshipOperationCompleted, userState);
        }
        
        private void Onset_relationshipOperationCompleted(object arg) {
            if ((this.set_relationshipCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_relationshipCompleted(this, new set_relationshipCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_relationships", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_relationship_list_result set_relationships(string session, string[] module_names, string[] module_ids, string[] link_field_names, string[][] related_ids, name_value[][] name_value_lists, int[] delete_array) {
            object[] results = this.Invoke("set_relationships", new object[] {
                        session,
                        module_names,
                        module_ids,
                        link_field_names,
                        related_ids,
                        name_value_lists,
                        delete_array});
            return ((new_set_relationship_list_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_relationshipsAsync(string session, string[] module_names, string[] module_ids, string[] link_field_names, string[][] related_ids, name_value[][] name_value_lists, int[] delete_array) {
            this.set_relationshipsAsync(session, module_names, module_ids, link_field_names, related_ids, name_value_lists, delete_array, null);
        }
        
        /// <remarks/>
        public void set_relationshipsAsync(string session, string[] module_names, string[] module_ids, string[] link_field_names, string[][] related_ids, name_value[][] name_value_lists, int[] delete_array, object userState) {
            if ((this.set_relationshipsOperationCompleted == null)) {
                this.set_relationshipsOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_relationshipsOperationCompleted);
            }
            this.InvokeAsync("set_relationships", new object[] {
                        session,
                        module_names,
                        module_ids,
                        link_field_names,
                        related_ids,
                        name_value_lists,
                        delete_array}, this.set_relationshipsOperationCompleted, userState);
        }
        
        private void Onset_relationshipsOperationCompleted(object arg) {
            if ((this.set_relationshipsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_relationshipsCompleted(this, new set_relationshipsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_relationships", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_entry_result_version2 get_relationships(string session, string module_name, string module_id, string link_field_name, string related_module_query, string[] related_fields, link_name_to_fields_array[] related_module_link_name_to_fields_array, int deleted) {
            object[] results = this.Invoke("get_relationships", new object[] {
                        session,
                        module_name,
                        module_id,
                        link_field_name,
                        related_module_query,
                        related_fields,
                        related_module_link_name_to_fields_array,
                        deleted});
            return ((get_entry_result_version2)(results[0]));
        }
        
        /// <remarks/>
        public void get_relationshipsAsync(string session, string module_name, string module_id, string link_field_name, string related_module_query, string[] related_fields, link_name_to_fields_array[] related_module_link_name_to_fields_array, int deleted) {
            this.get_relationshipsAsync(session, module_name, module_id, link_field_name, related_module_query, related_fields, related_module_link_name_to_fields_array, deleted, null);
        }
        
        /// <remarks/>
        public void get_relationshipsAsync(string session, string module_name, string module_id, string link_field_name, string related_module_query, string[] related_fields, link_name_to_fields_array[] related_module_link_name_to_fields_array, int deleted, object userState) {
            if ((this.get_relationshipsOperationCompleted == null)) {
                this.get_relationshipsOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_relationshipsOperationCompleted);
            }
            this.InvokeAsync("get_relationships", new object[] {
                        session,
                        module_name,
                        module_id,
                        link_field_name,
                        related_module_query,
                        related_fields,
                        related_module_link_name_to_fields_array,
                        deleted}, this.get_relationshipsOperationCompleted, userState);
        }
        
        private void Onget_relationshipsOperationCompleted(object arg) {
            if ((this.get_relationshipsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_relationshipsCompleted(this, new get_relationshipsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_entry", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_entry_result set_entry(string session, string module_name, name_value[] name_value_list) {
            object[] results = this.Invoke("set_entry", new object[] {
                        session,
                        module_name,
                        name_value_list});
            return ((new_set_entry_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_entryAsync(string session, string module_name, name_value[] name_value_list) {
            this.set_entryAsync(session, module_name, name_value_list, null);
        }
        
        /// <remarks/>
        public void set_entryAsync(string session, string module_name, name_value[] name_value_list, object userState) {
            if ((this.set_entryOperationCompleted == null)) {
                this.set_entryOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_entryOperationCompleted);
            }
            this.InvokeAsync("set_entry", new object[] {
                        session,
                        module_name,
                        name_value_list}, this.set_entryOperationCompleted, userState);
        }
        
        private void Onset_entryOperationCompleted(object arg) {
            if ((this.set_entryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_entryCompleted(this, new set_entryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_entries", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_entries_result set_entries(string session, string module_name, name_value[][] name_value_lists) {
            object[] results = this.Invoke("set_entries", new object[] {
                        session,
                        module_name,
                        name_value_lists});
            return ((new_set_entries_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_entriesAsync(string session, string module_name, name_value[][] name_value_lists) {
            this.set_entriesAsync(session, module_name, name_value_lists, null);
        }
        
        /// <remarks/>
        public void set_entriesAsync(string session, string module_name, name_value[][] name_value_lists, object userState) {
            if ((this.set_entriesOperationCompleted == null)) {
                this.set_entriesOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_entriesOperationCompleted);
            }
            this.InvokeAsync("set_entries", new object[] {
                        session,
                        module_name,
                        name_value_lists}, this.set_entriesOperationCompleted, userState);
        }
        
        private void Onset_entriesOperationCompleted(object arg) {
            if ((this.set_entriesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_entriesCompleted(this, new set_entriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_server_info", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_server_info_result get_server_info() {
            object[] results = this.Invoke("get_server_info", new object[0]);
            return ((get_server_info_result)(results[0]));
        }
        
        /// <remarks/>
        public void get_server_infoAsync() {
            this.get_server_infoAsync(null);
        }
        
        /// <remarks/>
        public void get_server_infoAsync(object userState) {
            if ((this.get_server_infoOperationCompleted == null)) {
                this.get_server_infoOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_server_infoOperationCompleted);
            }
            this.InvokeAsync("get_server_info", new object[0], this.get_server_infoOperationCompleted, userState);
        }
        
        private void Onget_server_infoOperationCompleted(object arg) {
            if ((this.get_server_infoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_server_infoCompleted(this, new get_server_infoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_user_id", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string get_user_id(string session) {
            object[] results = this.Invoke("get_user_id", new object[] {
                        session});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void get_user_idAsync(string session) {
            this.get_user_idAsync(session, null);
        }
        
        /// <remarks/>
        public void get_user_idAsync(string session, object userState) {
            if ((this.get_user_idOperationCompleted == null)) {
                this.get_user_idOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_user_idOperationCompleted);
            }
            this.InvokeAsync("get_user_id", new object[] {
                        session}, this.get_user_idOperationCompleted, userState);
        }
        
        private void Onget_user_idOperationCompleted(object arg) {
            if ((this.get_user_idCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_user_idCompleted(this, new get_user_idCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_module_fields", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_module_fields get_module_fields(string session, string module_name, string[] fields) {
            object[] results = this.Invoke("get_module_fields", new object[] {
                        session,
                        module_name,
                        fields});
            return ((new_module_fields)(results[0]));
        }
        
        /// <remarks/>
        public void get_module_fieldsAsync(string session, string module_name, string[] fields) {
            this.get_module_fieldsAsync(session, module_name, fields, null);
        }
        
        /// <remarks/>
        public void get_module_fieldsAsync(string session, string module_name, string[] fields, object userState) {
            if ((this.get_module_fieldsOperationCompleted == null)) {
                this.get_module_fieldsOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_module_fieldsOperationCompleted);
            }
            this.InvokeAsync("get_module_fields", new object[] {
                        session,
                        module_name,
                        fields}, this.get_module_fieldsOperationCompleted, userState);
        }
        
        private void Onget_module_fieldsOperationCompleted(object arg) {
            if ((this.get_module_fieldsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_module_fieldsCompleted(this, new get_module_fieldsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/seamless_login", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int seamless_login(string session) {
            object[] results = this.Invoke("seamless_login", new object[] {
                        session});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void seamless_loginAsync(string session) {
            this.seamless_loginAsync(session, null);
        }
        
        /// <remarks/>
        public void seamless_loginAsync(string session, object userState) {
            if ((this.seamless_loginOperationCompleted == null)) {
                this.seamless_loginOperationCompleted = new System.Threading.SendOrPostCallback(this.Onseamless_loginOperationCompleted);
            }
            this.InvokeAsync("seamless_login", new object[] {
                        session}, this.seamless_loginOperationCompleted, userState);
        }
        
        private void Onseamless_loginOperationCompleted(object arg) {
            if ((this.seamless_loginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.seamless_loginCompleted(this, new seamless_loginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_note_attachment", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_entry_result set_note_attachment(string session, new_note_attachment note) {
            object[] results = this.Invoke("set_note_attachment", new object[] {
                        session,
                        note});
            return ((new_set_entry_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_note_attachmentAsync(string session, new_note_attachment note) {
            this.set_note_attachmentAsync(session, note, null);
        }
        
        /// <remarks/>
        public void set_note_attachmentAsync(string session, new_note_attachment note, object userState) {
            if ((this.set_note_attachmentOperationCompleted == null)) {
                this.set_note_attachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_note_attachmentOperationCompleted);
            }
            this.InvokeAsync("set_note_attachment", new object[] {
                        session,
                        note}, this.set_note_attachmentOperationCompleted, userState);
        }
        
        private void Onset_note_attachmentOperationCompleted(object arg) {
            if ((this.set_note_attachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_note_attachmentCompleted(this, new set_note_attachmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_note_attachment", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_return_note_attachment get_note_attachment(string session, string id) {
            object[] results = this.Invoke("get_note_attachment", new object[] {
                        session,
                        id});
            return ((new_return_note_attachment)(results[0]));
        }
        
        /// <remarks/>
        public void get_note_attachmentAsync(string session, string id) {
            this.get_note_attachmentAsync(session, id, null);
        }
        
        /// <remarks/>
        public void get_note_attachmentAsync(string session, string id, object userState) {
            if ((this.get_note_attachmentOperationCompleted == null)) {
                this.get_note_attachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_note_attachmentOperationCompleted);
            }
            this.InvokeAsync("get_note_attachment", new object[] {
                        session,
                        id}, this.get_note_attachmentOperationCompleted, userState);
        }
        
        private void Onget_note_attachmentOperationCompleted(object arg) {
            if ((this.get_note_attachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_note_attachmentCompleted(this, new get_note_attachmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_document_revision", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_set_entry_result set_document_revision(string session, document_revision note) {
            object[] results = this.Invoke("set_document_revision", new object[] {
                        session,
                        note});
            return ((new_set_entry_result)(results[0]));
        }
        
        /// <remarks/>
        public void set_document_revisionAsync(string session, document_revision note) {
            this.set_document_revisionAsync(session, note, null);
        }
        
        /// <remarks/>
        public void set_document_revisionAsync(string session, document_revision note, object userState) {
            if ((this.set_document_revisionOperationCompleted == null)) {
                this.set_document_revisionOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_document_revisionOperationCompleted);
            }
            this.InvokeAsync("set_document_revision", new object[] {
                        session,
                        note}, this.set_document_revisionOperationCompleted, userState);
        }
        
        private void Onset_document_revisionOperationCompleted(object arg) {
            if ((this.set_document_revisionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_document_revisionCompleted(this, new set_document_revisionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_document_revision", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public new_return_document_revision get_document_revision(string session, string i) {
            object[] results = this.Invoke("get_document_revision", new object[] {
                        session,
                        i});
            return ((new_return_document_revision)(results[0]));
        }
        
        /// <remarks/>
        public void get_document_revisionAsync(string session, string i) {
            this.get_document_revisionAsync(session, i, null);
        }
        
        /// <remarks/>
        public void get_document_revisionAsync(string session, string i, object userState) {
            if ((this.get_document_revisionOperationCompleted == null)) {
                this.get_document_revisionOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_document_revisionOperationCompleted);
            }
            this.InvokeAsync("get_document_revision", new object[] {
                        session,
                        i}, this.get_document_revisionOperationCompleted, userState);
        }
        
        private void Onget_document_revisionOperationCompleted(object arg) {
            if ((this.get_document_revisionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_document_revisionCompleted(this, new get_document_revisionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/search_by_module", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public return_search_result search_by_module(string session, string search_string, string[] modules, int offset, int max_results) {
            object[] results = this.Invoke("search_by_module", new object[] {
                        session,
                        search_string,
                        modules,
                        offset,
                        max_results});
            return ((return_search_result)(results[0]));
        }
        
        /// <remarks/>
        public void search_by_moduleAsync(string session, string search_string, string[] modules, int offset, int max_results) {
            this.search_by_moduleAsync(session, search_string, modules, offset, max_results, null);
        }
        
        /// <remarks/>
        public void search_by_moduleAsync(string session, string search_string, string[] modules, int offset, int max_results, object userState) {
            if ((this.search_by_moduleOperationCompleted == null)) {
                this.search_by_moduleOperationCompleted = new System.Threading.SendOrPostCallback(this.Onsearch_by_moduleOperationCompleted);
            }
            this.InvokeAsync("search_by_module", new object[] {
                        session,
                        search_string,
                        modules,
                        offset,
                        max_results}, this.search_by_moduleOperationCompleted, userState);
        }
        
        private void Onsearch_by_moduleOperationCompleted(object arg) {
            if ((this.search_by_moduleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.search_by_moduleCompleted(this, new search_by_moduleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_available_modules", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public module_list get_available_modules(string session) {
            object[] results = this.Invoke("get_available_modules", new object[] {
                        session});
            return ((module_list)(results[0]));
        }
        
        /// <remarks/>
        public void get_available_modulesAsync(string session) {
            this.get_available_modulesAsync(session, null);
        }
        
        /// <remarks/>
        public void get_available_modulesAsync(string session, object userState) {
            if ((this.get_available_modulesOperationCompleted == null)) {
                this.get_available_modulesOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_available_modulesOperationCompleted);
            }
            this.InvokeAsync("get_available_modules", new object[] {
                        session}, this.get_available_modulesOperationCompleted, userState);
        }
        
        private void Onget_available_modulesOperationCompleted(object arg) {
            if ((this.get_available_modulesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_available_modulesCompleted(this, new get_available_modulesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_user_team_id", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string get_user_team_id(string session) {
            object[] results = this.Invoke("get_user_team_id", new object[] {
                        session});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void get_user_team_idAsync(string session) {
            this.get_user_team_idAsync(session, null);
        }
        
        /// <remarks/>
        public void get_user_team_idAsync(string session, object userState) {
            if ((this.get_user_team_idOperationCompleted == null)) {
                this.get_user_team_idOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_user_team_idOperationCompleted);
            }
            this.InvokeAsync("get_user_team_id", new object[] {
                        session}, this.get_user_team_idOperationCompleted, userState);
        }
        
        private void Onget_user_team_idOperationCompleted(object arg) {
            if ((this.get_user_team_idCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_user_team_idCompleted(this, new get_user_team_idCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/set_campaign_merge", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        public void set_campaign_merge(string session, string[] targets, string campaign_id) {
            this.Invoke("set_campaign_merge", new object[] {
                        session,
                        targets,
                        campaign_id});
        }
        
        /// <remarks/>
        public void set_campaign_mergeAsync(string session, string[] targets, string campaign_id) {
            this.set_campaign_mergeAsync(session, targets, campaign_id, null);
        }
        
        /// <remarks/>
        public void set_campaign_mergeAsync(string session, string[] targets, string campaign_id, object userState) {
            if ((this.set_campaign_mergeOperationCompleted == null)) {
                this.set_campaign_mergeOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_campaign_mergeOperationCompleted);
            }
            this.InvokeAsync("set_campaign_merge", new object[] {
                        session,
                        targets,
                        campaign_id}, this.set_campaign_mergeOperationCompleted, userState);
        }
        
        private void Onset_campaign_mergeOperationCompleted(object arg) {
            if ((this.set_campaign_mergeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_campaign_mergeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/sugarcrm/service/v2_1/soap.php/get_entries_count", RequestNamespace="http://www.sugarcrm.com/sugarcrm", ResponseNamespace="http://www.sugarcrm.com/sugarcrm")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public get_entries_count_result get_entries_count(string session, string module_name, string query, int deleted) {
            object[] results = this.Invoke("get_entries_count", new object[] {
                        session,
                        module_name,
                        query,
                        deleted});
            return ((get_entries_count_result)(results[0]));
        }
        
        /// <remarks/>
        public void get_entries_countAsync(string session, string module_name, string query, int deleted) {
            this.get_entries_countAsync(session, module_name, query, deleted, null);
        }
        
        /// <remarks/>
        public void get_entries_countAsync(string session, string module_name, string query, int deleted, object userState) {
            if ((this.get_entries_countOperationCompleted == null)) {
                this.get_entries_countOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_entries_countOperationCompleted);
            }
            this.InvokeAsync("get_entries_count", new object[] {
                        session,
                        module_name,
                        query,
                        deleted}, this.get_entries_countOperationCompleted, userState);
        }
        
        private void Onget_entries_countOperationCompleted(object arg) {
            if ((this.get_entries_countCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_entries_countCompleted(this, new get_entries_countCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
