namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="OAirServiceBinding", Namespace="http://namespaces.soaplite.com/perl")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBase))]
    public partial class OpenAirService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private SessionHeader sessionHeaderValueField;
        
        /// <remarks/>
        public OpenAirService() {
        }
        
        public SessionHeader SessionHeaderValue {
            get {
                return this.sessionHeaderValueField;
            }
            set {
                this.sessionHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#login", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public LoginResult login(LoginParams login) {
            object[] results = this.Invoke("login", new object[] {
                        login});
            return ((LoginResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#logout", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        public void logout() {
            this.Invoke("logout", new object[0]);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#read", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public ReadResult[] read(ReadRequest[] method) {
            object[] results = this.Invoke("read", new object[] {
                        method});
            return ((ReadResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#add", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public UpdateResult[] add(oaBase[] objects) {
            object[] results = this.Invoke("add", new object[] {
                        objects});
            return ((UpdateResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#modify", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public UpdateResult[] modify(Attribute[] attributes, oaBase[] objects) {
            object[] results = this.Invoke("modify", new object[] {
                        attributes,
                        objects});
            return ((UpdateResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#delete", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public UpdateResult[] delete(oaBase[] objects) {
            object[] results = this.Invoke("delete", new object[] {
                        objects});
            return ((UpdateResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#upsert", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public UpdateResult[] upsert(Attribute[] attributes, oaBase[] objects) {
            object[] results = this.Invoke("upsert", new object[] {
                        attributes,
                        objects});
            return ((UpdateResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://namespaces.soaplite.com/perl#createUser", RequestNamespace="http://namespaces.soaplite.com/perl", ResponseNamespace="http://namespaces.soaplite.com/perl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public UpdateResult createUser(oaUser user, oaCompany company) {
            object[] results = this.Invoke("createUser", new object[] {
                        user,
                        company});
            return ((UpdateResult)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class SessionHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string sessionIdField;
        
        /// <remarks/>
        public string sessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
    }
}
