#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCompanyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Company GetCompanyByKey(CompanyKey key, Context context) {
            object[] results = this.Invoke("GetCompanyByKey", new object[] {
                        key,
                        context});
            return ((Company)(results[0]));
        }
        
        public void GetCompanyByKeyAsync(CompanyKey key, Context context) {
            this.GetCompanyByKeyAsync(key, context, null);
        }
        
        public void GetCompanyByKeyAsync(CompanyKey key, Context context, object userState) {
            if ((this.GetCompanyByKeyOperationCompleted == null)) {
                this.GetCompanyByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompanyByKeyOperationCompleted);
            }
            this.InvokeAsync("GetCompanyByKey", new object[] {
                        key,
                        context}, this.GetCompanyByKeyOperationCompleted, userState);
        }
        
        private void OnGetCompanyByKeyOperationCompleted(object arg) {
            if ((this.getCompanyByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCompanyByKeyCompleted(this, new GetCompanyByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCompanyAddressByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CompanyAddress GetCompanyAddressByKey(CompanyAddressKey key, Context context) {
            object[] results = this.Invoke("GetCompanyAddressByKey", new object[] {
                        key,
                        context});
            return ((CompanyAddress)(results[0]));
        }
        
        public void GetCompanyAddressByKeyAsync(CompanyAddressKey key, Context context) {
            this.GetCompanyAddressByKeyAsync(key, context, null);
        }
        
        public void GetCompanyAddressByKeyAsync(CompanyAddressKey key, Context context, object userState) {
            if ((this.GetCompanyAddressByKeyOperationCompleted == null)) {
                this.GetCompanyAddressByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompanyAddressByKeyOperationCompleted);
            }
            this.InvokeAsync("GetCompanyAddressByKey", new object[] {
                        key,
                        context}, this.GetCompanyAddressByKeyOperationCompleted, userState);
        }
        
        private void OnGetCompanyAddressByKeyOperationCompleted(object arg) {
            if ((this.getCompanyAddressByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCompanyAddressByKeyCompleted(this, new GetCompanyAddressByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCompanyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Company[] GetCompanyList(CompanyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCompanyList", new object[] {
                        criteria,
                        context});
            return ((Company[])(results[0]));
        }
        
        public void GetCompanyListAsync(CompanyCriteria criteria, Context context) {
            this.GetCompanyListAsync(criteria, context, null);
        }
        
        public void GetCompanyListAsync(CompanyCriteria criteria, Context context, object userState) {
            if ((this.GetCompanyListOperationCompleted == null)) {
                this.GetCompanyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompanyListOperationCompleted);
            }
            this.InvokeAsync("GetCompanyList", new object[] {
                        criteria,
                        context}, this.GetCompanyListOperationCompleted, userState);
        }
        
        private void OnGetCompanyListOperationCompleted(object arg) {
            if ((this.getCompanyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCompanyListCompleted(this, new GetCompanyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetWSEnabledCompanyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Company[] GetWSEnabledCompanyList(Context context) {
            object[] results = this.Invoke("GetWSEnabledCompanyList", new object[] {
                        context});
            return ((Company[])(results[0]));
        }
        
        public void GetWSEnabledCompanyListAsync(Context context) {
            this.GetWSEnabledCompanyListAsync(context, null);
        }
        
        public void GetWSEnabledCompanyListAsync(Context context, object userState) {
            if ((this.GetWSEnabledCompanyListOperationCompleted == null)) {
                this.GetWSEnabledCompanyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWSEnabledCompanyListOperationCompleted);
            }
            this.InvokeAsync("GetWSEnabledCompanyList", new object[] {
                        context}, this.GetWSEnabledCompanyListOperationCompleted, userState);
        }
        
        private void OnGetWSEnabledCompanyListOperationCompleted(object arg) {
            if ((this.GetWSEnabledCompanyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWSEnabledCompanyListCompleted(this, new GetWSEnabledCompanyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetWSEnabledCompanyForUserList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Company[] GetWSEnabledCompanyForUserList(Context context) {
            object[] results = this.Invoke("GetWSEnabledCompanyForUserList", new object[] {
                        context});
            return ((Company[])(results[0]));
        }
        
        public void GetWSEnabledCompanyForUserListAsync(Context context) {
            this.GetWSEnabledCompanyForUserListAsync(context, null);
        }
        
        public void GetWSEnabledCompanyForUserListAsync(Context context, object userState) {
            if ((this.GetWSEnabledCompanyForUserListOperationCompleted == null)) {
                this.GetWSEnabledCompanyForUserListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWSEnabledCompanyForUserListOperationCompleted);
            }
            this.InvokeAsync("GetWSEnabledCompanyForUserList", new object[] {
                        context}, this.GetWSEnabledCompanyForUserListOperationCompleted, userState);
        }
        
        private void OnGetWSEnabledCompanyForUserListOperationCompleted(object arg) {
            if ((this.GetWSEnabledCompanyForUserListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWSEnabledCompanyForUserListCompleted(this, new GetWSEnabledCompanyForUserListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCompanyAddressList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CompanyAddress[] GetCompanyAddressList(CompanyAddressCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCompanyAddressList", new object[] {
                        criteria,
                        context});
            return ((CompanyAddress[])(results[0]));
        }
        
        public void GetCompanyAddressListAsync(CompanyAddressCriteria criteria, Context context) {
            this.GetCompanyAddressListAsync(criteria, context, null);
        }
        
        public void GetCompanyAddressListAsync(CompanyAddressCriteria criteria, Context context, object userState) {
            if ((this.GetCompanyAddressListOperationCompleted == null)) {
                this.GetCompanyAddressListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompanyAddressListOperationCompleted);
            }
            this.InvokeAsync("GetCompanyAddressList", new object[] {
                        criteria,
                        context}, this.GetCompanyAddressListOperationCompleted, userState);
        }
        
        private void OnGetCompanyAddressListOperationCompleted(object arg) {
            if ((this.GetCompanyAddressListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCompanyAddressListCompleted(this, new GetCompanyAddressListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Currency GetCurrencyByKey(CurrencyKey key, Context context) {
            object[] results = this.Invoke("GetCurrencyByKey", new object[] {
                        key,
                        context});
            return ((Currency)(results[0]));
        }
        
        public void GetCurrencyByKeyAsync(CurrencyKey key, Context context) {
            this.GetCurrencyByKeyAsync(key, context, null);
        }
        
        public void GetCurrencyByKeyAsync(CurrencyKey key, Context context, object userState) {
            if ((this.GetCurrencyByKeyOperationCompleted == null)) {
                this.GetCurrencyByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyByKeyOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyByKey", new object[] {
                        key,
                        context}, this.GetCurrencyByKeyOperationCompleted, userState);
        }
        
        private void OnGetCurrencyByKeyOperationCompleted(object arg) {
            if ((this.GetCurrencyByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyByKeyCompleted(this, new GetCurrencyByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyPostingAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CurrencyPostingAccount GetCurrencyPostingAccountByKey(CurrencyPostingAccountKey key, Context context) {
            object[] results = this.Invoke("GetCurrencyPostingAccountByKey", new object[] {
                        key,
                        context});
            return ((CurrencyPostingAccount)(results[0]));
        }
        
        public void GetCurrencyPostingAccountByKeyAsync(CurrencyPostingAccountKey key, Context context) {
            this.GetCurrencyPostingAccountByKeyAsync(key, context, null);
        }
        
        public void GetCurrencyPostingAccountByKeyAsync(CurrencyPostingAccountKey key, Context context, object userState) {
            if ((this.GetCurrencyPostingAccountByKeyOperationCompleted == null)) {
                this.GetCurrencyPostingAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyPostingAccountByKeyOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyPostingAccountByKey", new object[] {
                        key,
                        context}, this.GetCurrencyPostingAccountByKeyOperationCompleted, userState);
        }
        
        private void OnGetCurrencyPostingAccountByKeyOperationCompleted(object arg) {
            if ((this.GetCurrencyPostingAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyPostingAccountByKeyCompleted(this, new GetCurrencyPostingAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyAccessByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CurrencyAccess GetCurrencyAccessByKey(CurrencyAccessKey key, Context context) {
            object[] results = this.Invoke("GetCurrencyAccessByKey", new object[] {
                        key,
                        context});
            return ((CurrencyAccess)(results[0]));
        }
        
        public void GetCurrencyAccessByKeyAsync(CurrencyAccessKey key, Context context) {
            this.GetCurrencyAccessByKeyAsync(key, context, null);
        }
        
        public void GetCurrencyAccessByKeyAsync(CurrencyAccessKey key, Context context, object userState) {
            if ((this.GetCurrencyAccessByKeyOperationCompleted == null)) {
                this.GetCurrencyAccessByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyAccessByKeyOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyAccessByKey", new object[] {
                        key,
                        context}, this.GetCurrencyAccessByKeyOperationCompleted, userState);
        }
        
        private void OnGetCurrencyAccessByKeyOperationCompleted(object arg) {
            if ((this.GetCurrencyAccessByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyAccessByKeyCompleted(this, new GetCurrencyAccessByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetMulticurrencySetupByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MulticurrencySetup GetMulticurrencySetupByKey(MulticurrencySetupKey key, Context context) {
            object[] results = this.Invoke("GetMulticurrencySetupByKey", new object[] {
                        key,
                        context});
            return ((MulticurrencySetup)(results[0]));
        }
        
        public void GetMulticurrencySetupByKeyAsync(MulticurrencySetupKey key, Context context) {
            this.GetMulticurrencySetupByKeyAsync(key, context, null);
        }
        
        public void GetMulticurrencySetupByKeyAsync(MulticurrencySetupKey key, Context context, object userState) {
            if ((this.GetMulticurrencySetupByKeyOperationCompleted == null)) {
                this.GetMulticurrencySetupByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMulticurrencySetupByKeyOperationCompleted);
            }
            this.InvokeAsync("GetMulticurrencySetupByKey", new object[] {
                        key,
                        context}, this.GetMulticurrencySetupByKeyOperationCompleted, userState);
        }
        
        private void OnGetMulticurrencySetupByKeyOperationCompleted(object arg) {
            if ((this.GetMulticurrencySetupByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMulticurrencySetupByKeyCompleted(this, new GetMulticurrencySetupByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Currency[] GetCurrencyList(CurrencyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCurrencyList", new object[] {
                        criteria,
                        context});
            return ((Currency[])(results[0]));
        }
        
        public void GetCurrencyListAsync(CurrencyCriteria criteria, Context context) {
            this.GetCurrencyListAsync(criteria, context, null);
        }
        
        public void GetCurrencyListAsync(CurrencyCriteria criteria, Context context, object userState) {
            if ((this.GetCurrencyListOperationCompleted == null)) {
                this.GetCurrencyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyListOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyList", new object[] {
                        criteria,
                        context}, this.GetCurrencyListOperationCompleted, userState);
        }
        
        private void OnGetCurrencyListOperationCompleted(object arg) {
            if ((this.GetCurrencyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyListCompleted(this, new GetCurrencyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyAccessList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CurrencyAccess[] GetCurrencyAccessList(CurrencyAccessCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCurrencyAccessList", new object[] {
                        criteria,
                        context});
            return ((CurrencyAccess[])(results[0]));
        }
        
        public void GetCurrencyAccessListAsync(CurrencyAccessCriteria criteria, Context context) {
            this.GetCurrencyAccessListAsync(criteria, context, null);
        }
        
        public void GetCurrencyAccessListAsync(CurrencyAccessCriteria criteria, Context context, object userState) {
            if ((this.GetCurrencyAccessListOperationCompleted == null)) {
                this.GetCurrencyAccessListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyAccessListOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyAccessList", new object[] {
                        criteria,
                        context}, this.GetCurrencyAccessListOperationCompleted, userState);
        }
        
        private void OnGetCurrencyAccessListOperationCompleted(object arg) {
            if ((this.GetCurrencyAccessListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyAccessListCompleted(this, new GetCurrencyAccessListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCurrencyPostingAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CurrencyPostingAccount[] GetCurrencyPostingAccountList(CurrencyPostingAccountCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCurrencyPostingAccountList", new object[] {
                        criteria,
                        context});
            return ((CurrencyPostingAccount[])(results[0]));
        }
        
        public void GetCurrencyPostingAccountListAsync(CurrencyPostingAccountCriteria criteria, Context context) {
            this.GetCurrencyPostingAccountListAsync(criteria, context, null);
        }
        
        public void GetCurrencyPostingAccountListAsync(CurrencyPostingAccountCriteria criteria, Context context, object userState) {
            if ((this.GetCurrencyPostingAccountListOperationCompleted == null)) {
                this.GetCurrencyPostingAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrencyPostingAccountListOperationCompleted);
            }
            this.InvokeAsync("GetCurrencyPostingAccountList", new object[] {
                        criteria,
                        context}, this.GetCurrencyPostingAccountListOperationCompleted, userState);
        }
        
        private void OnGetCurrencyPostingAccountListOperationCompleted(object arg) {
            if ((this.GetCurrencyPostingAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrencyPostingAccountListCompleted(this, new GetCurrencyPostingAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetMulticurrencySetupList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MulticurrencySetup[] GetMulticurrencySetupList(MulticurrencySetupCriteria criteria, Context context) {
            object[] results = this.Invoke("GetMulticurrencySetupList", new object[] {
                        criteria,
                        context});
            return ((MulticurrencySetup[])(results[0]));
        }
        
        public void GetMulticurrencySetupListAsync(MulticurrencySetupCriteria criteria, Context context) {
            this.GetMulticurrencySetupListAsync(criteria, context, null);
        }
        
        public void GetMulticurrencySetupListAsync(MulticurrencySetupCriteria criteria, Context context, object userState) {
            if ((this.GetMulticurrencySetupListOperationCompleted == null)) {
                this.GetMulticurrencySetupListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMulticurrencySetupListOperationCompleted);
            }
            this.InvokeAsync("GetMulticurrencySetupList", new object[] {
                        criteria,
                        context}, this.GetMulticurrencySetupListOperationCompleted, userState);
        }
        
        private void OnGetMulticurrencySetupListOperationCompleted(object arg) {
            if ((this.GetMulticurrencySetupListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMulticurrencySetupListCompleted(this, new GetMulticurrencySetupListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetLoggedExceptionDataList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LoggedExceptionDataSummary[] GetLoggedExceptionDataList(System.DateTime beginDate, System.DateTime endDate, Context context) {
            object[] results = this.Invoke("GetLoggedExceptionDataList", new object[] {
                        beginDate,
                        endDate,
                        context});
            return ((LoggedExceptionDataSummary[])(results[0]));
        }
        
        public void GetLoggedExceptionDataListAsync(System.DateTime beginDate, System.DateTime endDate, Context context) {
            this.GetLoggedExceptionDataListAsync(beginDate, endDate, context, null);
        }
        
        public void GetLoggedExceptionDataListAsync(System.DateTime beginDate, System.DateTime endDate, Context context, object userState) {
            if ((this.GetLoggedExceptionDataListOperationCompleted == null)) {
                this.GetLoggedExceptionDataListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLoggedExceptionDataListOperationCompleted);
            }
            this.InvokeAsync("GetLoggedExceptionDataList", new object[] {
                        beginDate,
                        endDate,
                        context}, this.GetLoggedExceptionDataListOperationCompleted, userState);
        }
        
        private void OnGetLoggedExceptionDataListOperationCompleted(object arg) {
            if ((this.GetLoggedExceptionDataListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLoggedExceptionDataListCompleted(this, new GetLoggedExceptionDataListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetLoggedExceptionDataByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LoggedExceptionData GetLoggedExceptionDataByKey(System.Guid logId, Context context) {
            object[] results = this.Invoke("GetLoggedExceptionDataByKey", new object[] {
                        logId,
                        context});
            return ((LoggedExceptionData)(results[0]));
        }
        
        public void GetLoggedExceptionDataByKeyAsync(System.Guid logId, Context context) {
            this.GetLoggedExceptionDataByKeyAsync(logId, context, null);
        }
        
        public void GetLoggedExceptionDataByKeyAsync(System.Guid logId, Context context, object userState) {
            if ((this.GetLoggedExceptionDataByKeyOperationCompleted == null)) {
                this.GetLoggedExceptionDataByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLoggedExceptionDataByKeyOperationCompleted);
            }
            this.InvokeAsync("GetLoggedExceptionDataByKey", new object[] {
                        logId,
                        context}, this.GetLoggedExceptionDataByKeyOperationCompleted, userState);
        }
        
        private void OnGetLoggedExceptionDataByKeyOperationCompleted(object arg) {
            if ((this.GetLoggedExceptionDataByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLoggedExceptionDataByKeyCompleted(this, new GetLoggedExceptionDataByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetLoggedValidationResultByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ValidationResult GetLoggedValidationResultByKey(System.Guid logId, Context context) {
            object[] results = this.Invoke("GetLoggedValidationResultByKey", new object[] {
                        logId,
                        context});
            return ((ValidationResult)(results[0]));
        }
        
        public void GetLoggedValidationResultByKeyAsync(System.Guid logId, Context context) {
            this.GetLoggedValidationResultByKeyAsync(logId, context, null);
        }
        
        public void GetLoggedValidationResultByKeyAsync(System.Guid logId, Context context, object userState) {
            if ((this.GetLoggedValidationResultByKeyOperationCompleted == null)) {
                this.GetLoggedValidationResultByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLoggedValidationResultByKeyOperationCompleted);
            }
            this.InvokeAsync("GetLoggedValidationResultByKey", new object[] {
                        logId,
                        context}, this.GetLoggedValidationResultByKeyOperationCompleted, userState);
        }
        
        private void OnGetLoggedValidationResultByKeyOperationCompleted(object arg) {
            if ((this.GetLoggedValidationResultByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLoggedValidationResultByKeyCompleted(this, new GetLoggedValidationResultByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteLoggedExceptionDataByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteLoggedExceptionDataByKey(System.Guid logId, Context context) {
            this.Invoke("DeleteLoggedExceptionDataByKey", new object[] {
                        logId,
                        context});
        }
        
        public void DeleteLoggedExceptionDataByKeyAsync(System.Guid logId, Context context) {
            this.DeleteLoggedExceptionDataByKeyAsync(logId, context, null);
        }
        
        public void DeleteLoggedExceptionDataByKeyAsync(System.Guid logId, Context context, object userState) {
            if ((this.DeleteLoggedExceptionDataByKeyOperationCompleted == null)) {
                this.DeleteLoggedExceptionDataByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteLoggedExceptionDataByKeyOperationCompleted);
            }
            this.InvokeAsync("DeleteLoggedExceptionDataByKey", new object[] {
                        logId,
                        context}, this.DeleteLoggedExceptionDataByKeyOperationCompleted, userState);
        }
    }
}
#pragma warning restore 1591
